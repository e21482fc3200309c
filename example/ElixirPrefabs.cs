using DG.Tweening;
using UnityEngine;

// The elixirs' prefabs: the sheep each elixir makes, what those sheep make (pou tree, propulsor, blast, fist)
// and the power-ups a sheep carries. Sizes follow GameManager.GetSheepSize (1.21 x 0.99, pivot at the centre);
// a sheep's body is as narrow as the walking sheep's (Prefabs.WalkingBodyWidth).
public static class ElixirPrefabs {
    const float Width = Prefabs.SheepWidth, Height = Prefabs.SheepHeight;

    public static void Fill(GameManager gm, Transform holder) {
        gm.bubbleSheepPrefab = Bubble(holder);
        gm.explosionSheepPrefab = Explosion("explosionSheep", holder);
        gm.explosion2SheepPrefab = Explosion("explosion2Sheep", holder);
        gm.explosion4SheepPrefab = Explosion("explosion4Sheep", holder);
        gm.explosion5SheepPrefab = Explosion("explosion5Sheep", holder);
        gm.explosion6SheepPrefab = Explosion("explosion6Sheep", holder);
        gm.explosion7SheepPrefab = Explosion("explosion7Sheep", holder);
        gm.stoneSheepPrefab = Block("stoneSheep", holder, Width, Height - 0.2f, 0);
        gm.bigcandySheepPrefab = Block("bigcandySheep", holder, 1.4f, 1.6f, 0.3f);
        gm.smallJumpingSheepPrefab = SmallJumping(holder);
        gm.throwingSheepPrefab = Throwing(holder);
        gm.happyAngelSheepPrefab = HappyAngel(holder);
        var propulsor = Propulsor(holder);
        gm.AirFlowTopSheepPrefab = AirFlow("airFlowTopSheep", holder, propulsor, -90);
        gm.AirFlowHorizontalSheepPrefab = AirFlow("airFlowHorizontalSheep", holder, propulsor, 180);
        gm.PouSheepPrefab = Pou(holder, PouTree(holder));
        gm.PunchingSheepPrefab = Punching(holder);
        gm.electricityPowerUpPrefab = Electricity(holder);
        gm.healthUpPowerUpPrefab = HealthUp(holder);
    }

    // A real sheep: tag Sheep on layer Sheeps (the throwing sheep's raycasts find it and read its SheepAI),
    // a body, its box, its direction, a walker when it walks (before its AI, as in the live sheep) and its AI;
    // lost when it leaves the level.
    static GameObject Sheep(string name, Transform holder, bool sprite = true, float bodyWidth = Prefabs.WalkingBodyWidth, float walkSpeed = -1) {
        var sheep = Make.Object(name, holder, 0, 0, "Sheep", "Sheeps");
        if (sprite) {
            Make.Sprite(sheep, Width, Height);
        }
        Make.Body(sheep);
        Make.Box(sheep, bodyWidth, Height);
        Make.Add<FlippableCharacter>(sheep);
        if (walkSpeed >= 0) {
            Make.Add<WalkingCharacter>(sheep, w => w.moveSpeed = walkSpeed);
        }
        Make.Add<SheepAI>(sheep);
        Make.Add<DestroyOnOutsideLevel>(sheep);
        return sheep;
    }

    // Floats up (negative gravity) until it bumps into something, then falls.
    static GameObject Bubble(Transform holder) {
        var bubble = Make.Object("bubbleSheep", holder, 0, 0, "Sheep", "Sheeps");
        Make.Sprite(bubble, 1.3f, 1.3f);
        Make.Body(bubble, -0.15f);
        Make.Circle(bubble, 0.45f);
        Make.Add<FlippableCharacter>(bubble);
        Make.Add<SheepAI>(bubble);
        Make.Add<BubbleSheepController>(bubble);
        Make.Add<DestroyOnOutsideLevel>(bubble);
        return bubble;
    }

    // The sheep blows up: its blast pushes the bodies around it away for a moment, its animation then removes it.
    static GameObject Explosion(string name, Transform holder) {
        var explosion = Make.Object(name, holder, 0, 0, "Untagged", "Effects");
        Make.Sprite(explosion, 2, 2);
        Make.Add<DestroyGameObject>(explosion);
        Make.Clip(explosion, "Explode", 0.8f, false, Make.Event(0.75f, "DestroyNow"));
        var blast = Make.Object("Blast", explosion.transform, 0, 0, "Untagged", "Effects");
        Make.Circle(blast, 2.5f, true);
        Make.Add<PointEffector2D>(blast, e => e.forceMagnitude = 20);
        Make.Add<ExplositionEffectController>(blast);
        return explosion;
    }

    // Stone and big candy: still blocks of terrain; the sheep walking into them turn back, they walk on their top.
    static GameObject Block(string name, Transform holder, float width, float height, float offsetY) {
        var block = Make.Object(name, holder, 0, 0, "Untagged", "Terrain");
        Make.Sprite(block, width, height);
        Make.Box(block, width, height, false, 0, offsetY);
        Make.Add<FlippableCharacter>(block);
        return block;
    }

    // Climbs onto the throwing sheep: its child's animation ends on ChangeStateToWaitingSheep, a falling sheep on top.
    static GameObject SmallJumping(Transform holder) {
        var sheep = Sheep("smallJumpingSheep", holder, false);
        sheep.GetComponent<Rigidbody2D>().isKinematic = true;
        var jump = Make.Object("Jump", sheep.transform);
        Make.Sprite(jump, Width, Height);
        Make.Add<SmallJumpingSheepController>(jump);
        Make.Clip(jump, "SmallJump", 0.5f, false, Make.Event(0.45f, "ChangeStateToWaitingSheep"));
        return sheep;
    }

    // Stands still (a walker with no speed): the sheep coming behind climb on it and are thrown forward. Its body
    // width puts the sheep that climbs (SmallJumpingSheepController moves it 1.175 forward) right on its top.
    static GameObject Throwing(Transform holder) {
        var sheep = Sheep("throwingSheep", holder, true, 1.075f, 0);
        Make.Add<ThrowingSheepController>(sheep);
        return sheep;
    }

    static GameObject HappyAngel(Transform holder) {
        var angel = Make.Object("happyAngelSheep", holder);
        Make.Sprite(angel, Width, Height);
        Make.Add<FlippableCharacter>(angel);
        Make.Add<HappyAngelSheepController>(angel);
        return angel;
    }

    // The propulsor follows its sheep; its wind (child 0) blows from behind the sheep, pushing it the other way.
    static GameObject Propulsor(Transform holder) {
        var propulsor = Make.Object("propulsor", holder);
        Make.Add<FollowTransform>(propulsor, f => f.destroyWhenTargetDestroyed = true);
        var wind = Make.Object("Wind", propulsor.transform, 0, 0, "Untagged", "Effects");
        Make.Sprite(wind, 1, 0.6f);
        Make.Circle(wind, 1, true);
        Make.Add<PointEffector2D>(wind, e => e.forceMagnitude = 3);
        return propulsor;
    }

    static GameObject AirFlow(string name, Transform holder, GameObject propulsor, float angle) {
        var sheep = Sheep(name, holder);
        sheep.GetComponent<Rigidbody2D>().gravityScale = 0;
        Make.Add<AirFlowSheepController>(sheep, a => {
            a.PropulsorPrefab = propulsor;
            a.PropulsorRelativeAngle = angle;
        });
        return sheep;
    }

    // Stops, drops a pou tree behind itself half-way through its animation, and walks again at the end.
    static GameObject Pou(Transform holder, GameObject tree) {
        var sheep = Sheep("pouSheep", holder);
        Make.Add<PouSheepController>(sheep, p => {
            p.PouPrefab = tree;
            p.RelativePosition = new Vector3(0.9f, 0.1f, 0);
            p.ReleasePouForce = new Vector2(0, 2);
        });
        Make.Clip(sheep, "ReleasePou", 1, false, Make.Event(0.5f, "ReleasePou"), Make.Event(0.95f, "Walk"));
        return sheep;
    }

    // Falls, then freezes where it lands as a tree of terrain, squashed by its tween.
    static GameObject PouTree(Transform holder) {
        var tree = Make.Object("pouTree", holder, 0, 0, "Untagged", "Terrain");
        Make.Sprite(tree, 0.6f, 1.2f);
        Make.Body(tree);
        Make.Box(tree, 0.5f, 1.2f);
        Make.Add<PouTreeController>(tree);
        Make.Add<DOTweenAnimation>(tree, d => {
            d.duration = 0.3f;
            d.autoPlay = false;
        });
        return tree;
    }

    // Walks with its fist in front (the sprite faces local -x): an enemy the fist touches dies.
    static GameObject Punching(Transform holder) {
        var sheep = Sheep("punchingSheep", holder, true, Prefabs.WalkingBodyWidth, 0.5f);
        var punch = Make.Object("Punch", sheep.transform, -0.75f, 0, "Untagged", "Effects");
        Make.Sprite(punch, 0.4f, 0.4f);
        Make.Box(punch, 0.5f, 0.5f, true);
        Make.Add<PunchController>(punch);
        return sheep;
    }

    // Power-ups ride on their sheep (tag PowerUp: they move to the sheep's next states); their trigger acts.
    static GameObject Electricity(Transform holder) {
        var powerUp = Make.Object("electricityPowerUp", holder, 0, 0, "PowerUp", "PowerUp");
        Make.Circle(powerUp, 0.8f, true);
        Make.Add<ElectricityController>(powerUp);
        Make.Sprite(Make.Object("Sparks", powerUp.transform), 0.5f, 0.5f);
        return powerUp;
    }

    static GameObject HealthUp(Transform holder) {
        var powerUp = Make.Object("healthUpPowerUp", holder, 0, 0, "PowerUp", "PowerUp");
        Make.Sprite(powerUp, 0.6f, 0.2f);
        Make.Circle(powerUp, 1, true);
        Make.Add<HealthUpController>(powerUp);
        return powerUp;
    }
}

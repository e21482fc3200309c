using UnityEngine;

// The enemies' prefabs: the wolf in each of its states, the bat in each of its states and the bad guy's four
// states. A character's sprite is drawn facing left (FlippableCharacter.spriteDirection -1): its front is local -x.
public static class EnemyPrefabs {
    public const float WolfWidth = 1.6f, WolfHeight = 1f, WolfBodyWidth = 0.8f, SightLength = 4;
    public const float BadGuyHeight = 1.8f;

    public static void Fill(GameManager gm, Transform holder) {
        gm.waitingWolfPrefab = Wolf("WaitingWolf", holder, "waiting", 0, "Waiting", true);
        gm.walkingWolfPrefab = Wolf("WalkingWolf", holder, "walking", 0.8f, "Walking", true);
        gm.runningWolfPrefab = Wolf("RunningWolf", holder, "running", 4, "Running", true);
        gm.fallingWolfPrefab = Wolf("FallingWolf", holder, "falling", 0, "Falling", true);
        gm.killingSheepWolfPrefab = Wolf("KillingWolf", holder, "killing", 0, "Killing", true);
        gm.dyingWolfPrefab = Wolf("DyingWolf", holder, "dying", 0, "Dying", false);

        // A waiting wolf walks a round after a while; it sees the sheep (tag Sheep) in front of it and runs at them.
        Make.Add<WaitingWolfController>(gm.waitingWolfPrefab, w => { w.secondsBeforeWalking = 4; w.distanceToWalkAfter = 2; });
        Make.Add<WolfFieldOfVision>(Sight(gm.waitingWolfPrefab), f => {
            f.runningWolfPrefab = gm.runningWolfPrefab;
            f.waitingWolfPrefab = gm.waitingWolfPrefab;
        });
        // A walking wolf waits again after its distance; what it sees in front with no wall between makes it run.
        Make.Add<WalkingWolfController>(gm.walkingWolfPrefab, w => { w.distanceToWalk = 2; w.waitingWolfPrefab = gm.waitingWolfPrefab; });
        Make.Add<EnemyFieldOfViewController>(Sight(gm.walkingWolfPrefab));
        // A running wolf kills the sheep it meets (its ray ahead, on the Sheeps layer), off an edge it falls.
        Make.Add<RunningWolfController>(gm.runningWolfPrefab, r => {
            r.bloodlyDeadSheepPrefab = gm.bloodlyDeadSheepPrefab;
            r.waitingWolfPrefab = gm.waitingWolfPrefab;
        });
        Make.Add<FallingWolfController>(gm.fallingWolfPrefab);
        Make.Add<KillingWolfController>(gm.killingSheepWolfPrefab);
        Make.Add<DestroyGameObject>(gm.dyingWolfPrefab);
        Make.Clip(gm.dyingWolfPrefab, "Dying", 1, false, Make.Event(1, "DestroyNow"));

        gm.flyingBatPrefab = FlyingBat(holder);
        gm.hittingBatPrefab = Bat("HittingBat", holder, "hitting");
        Make.Clip(gm.hittingBatPrefab, "Hit", 0.5f, false, Make.Event(0.5f, "FlyOutOfScreen"));
        gm.flyingoutBatPrefab = Bat("FlyingoutBat", holder, "flyingout");
        Make.Add<BatFlyingoutController>(gm.flyingoutBatPrefab, b => b.Speed = 4);
        Make.Clip(gm.flyingoutBatPrefab, "Flying", 0.3f, true);

        gm.WalkingArmsInFrontBadGuyPrefab = BadGuy("WalkingArmsInFrontBadGuy", holder, "WalkingArmsInFront", true);
        gm.DancingBadGuyPrefab = BadGuy("DancingBadGuy", holder, "Dancing", false);
        gm.TalkingBadGuyPrefab = BadGuy("TalkingBadGuy", holder, "Talking", false);
        gm.AcknowledgingBadGuyPrefab = BadGuy("AcknowledgingBadGuy", holder, "Acknowledging", false);
    }

    // A wolf: its body stands on the Terrain (the sheep go through it: bodies do not push each other; a falling one
    // is thin, as a falling sheep, to drop off an edge) and, while it is a threat (tag Enemy), a trigger a little
    // larger than the body where a sheep facing it sees it.
    static GameObject Wolf(string name, Transform holder, string state, float moveSpeed, string clip, bool threat) {
        var wolf = Make.Object(name, holder, 0, 0, threat ? "Enemy" : "Untagged", "Enemies");
        Make.Sprite(wolf, WolfWidth, WolfHeight, 10);
        Make.Body(wolf);
        Make.Box(wolf, state == "falling" ? Prefabs.FallingBodyWidth : WolfBodyWidth, WolfHeight);
        if (threat) {
            Make.Box(wolf, 2 * WolfBodyWidth, WolfHeight + 0.2f, true);
        }
        Make.Add<FlippableCharacter>(wolf);
        Make.Add<WalkingCharacter>(wolf, w => w.moveSpeed = moveSpeed);
        if (threat) {
            Make.Add<WolfAI>(wolf, w => w.State = state);
        }
        Make.Add<DestroyOnOutsideLevel>(wolf);
        if (clip != "Dying") {
            Make.Clip(wolf, clip, state == "killing" ? 1 : 0.6f, state != "killing");
        }
        return wolf;
    }

    // The wolf's field of view: a trigger in front of it, at its height, on the layer that meets the sheep only.
    static GameObject Sight(GameObject wolf) {
        var sight = Make.Object("FieldOfView", wolf.transform, -SightLength / 2, 0, "Untagged", "Ignore Raycast");
        Make.Box(sight, SightLength, WolfHeight, true);
        return sight;
    }

    static GameObject Bat(string name, Transform holder, string state) {
        var bat = Make.Object(name, holder, 0, 0, "BatEnemy", "Enemies");
        Make.Sprite(bat, 1.2f, 0.6f, 20);
        Make.Add<FlippableCharacter>(bat);
        Make.Add<BatAI>(bat, b => b.State = state);
        Make.Add<DestroyOnOutsideLevel>(bat);
        return bat;
    }

    // A flying bat roams around where it started, holding a sheep under it: child 0 "SheepRoom" and its sheep
    // (tag Sheep, registered by the scene's SheepSceneRegistrationController; no body, it hangs on).
    static GameObject FlyingBat(Transform holder) {
        var bat = Bat("FlyingBat", holder, "flying");
        var room = Make.Object("SheepRoom", bat.transform, 0, -0.6f);
        var sheep = Make.Object("HeldSheep", room.transform, 0, 0, "Sheep", "Sheeps");
        Make.Sprite(sheep, Prefabs.SheepWidth, Prefabs.SheepHeight);
        Make.Add<FlippableCharacter>(sheep);
        Make.Add<SheepAI>(sheep);
        Make.Add<BatFlyingController>(bat, b => {
            b.ReleaseSheepRelativePosition = new Vector3(0, -0.7f, 0);
            b.RoamRadius = 2;
        });
        Make.Clip(bat, "Flying", 0.3f, true);
        return bat;
    }

    // The bad guy: walking with his arms in front (a walker on the Terrain), or standing still in one of his poses.
    static GameObject BadGuy(string name, Transform holder, string clip, bool walking) {
        var guy = Make.Object(name, holder);
        Make.Sprite(guy, 1, BadGuyHeight, 10);
        Make.Add<FlippableCharacter>(guy);
        if (walking) {
            Make.Body(guy);
            Make.Box(guy, 0.6f, BadGuyHeight);
            Make.Add<WalkingCharacter>(guy, w => { w.moveSpeed = 0.5f; w.floorDetectionOffset = BadGuyHeight / 2 + 0.2f; });
        }
        Make.Clip(guy, clip, 1, clip != "Acknowledging");
        return guy;
    }
}

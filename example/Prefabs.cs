using System;
using UnityEngine;

// The GameManager's prefabs (the sheep's basic states, the effects, the loading screen, sound and debug objects,
// the flowers), shaped as their scripts expect. They are active children of the inactive holder: a clone is active.
public static class Prefabs {
    public const float SheepWidth = 1.21f, SheepHeight = 0.99f;
    // A walking sheep's body is narrower than its picture; a falling one is thin, so that it drops as soon as its
    // foot ray (0.04 behind its centre) leaves the floor's edge.
    public const float WalkingBodyWidth = 0.5f, FallingBodyWidth = 0.06f;

    public static void Fill(GameManager gm, Transform holder) {
        gm.LavaSplashColor = new Color(1f, 0.35f, 0f);
        gm.loadingPrefab = Loading(holder);
        gm.reporterPrefab = Make.Object("Reporter", holder);
        Make.Add<Reporter>(gm.reporterPrefab);
        gm.AudioControllerPrefab = Make.Object("AudioController", holder);
        Make.Add<AudioController>(gm.AudioControllerPrefab);
        gm.sheepAudioSourcePrefab = Make.Object("SheepAudioSource", holder);
        Make.Add<AudioSource>(gm.sheepAudioSourcePrefab);

        gm.waitingSheepPrefab = LiveSheep("WaitingSheep", holder, 0, "Waiting", true, s => Make.Add<WaitingSheepController>(s));
        gm.walkingSheepPrefab = LiveSheep("WalkingSheep", holder, 0.5f, "Walking", true, s => Make.Add<WalkingSheepController>(s));
        gm.runningSheepPrefab = LiveSheep("RunningSheep", holder, 1.5f, "Running", true, null);
        gm.runningToEndSheepPrefab = LiveSheep("RunningToEndSheep", holder, 2f, "Running", true, null);
        gm.fallingSheepPrefab = LiveSheep("FallingSheep", holder, 0, "Falling", false, s => Make.Add<FallingSheepController>(s));
        // A happy sheep jumps from the floor: it must not land before it has left it.
        gm.fallingHappySheepPrefab = LiveSheep("FallingHappySheep", holder, 0, "FallingHappy", false,
            s => Make.Add<FallingSheepController>(s, f => f.CheckFloorAfterSeconds = 0.3f));

        gm.deadSheepPrefab = DeadSheep("DeadSheep", holder);
        gm.deadBackSheepPrefab = DeadSheep("DeadBackSheep", holder);
        gm.bloodlyDeadSheepPrefab = BloodlyDeadSheep("BloodlyDeadSheep", holder);
        gm.bloodlyDeadSheep2Prefab = BloodlyDeadSheep("BloodlyDeadSheep2", holder);
        gm.burnedDeadSheepPrefab = BurnedDeadSheep(holder);
        gm.angelSheepPrefab = AngelSheep(holder);
        gm.exitingSheepPrefab = ExitingSheep(holder);

        gm.SmokeFloorPrefab = Effect("SmokeFloor", holder, 1.5f, 0.5f, 0.6f);
        gm.SmokeCollapsePrefab = Effect("SmokeCollapse", holder, 1.5f, 1.5f, 0.8f);
        gm.puffEffectPrefab = Effect("Puff", holder, 1.5f, 1.5f, 0.5f);
        gm.puffBrightEffectPrefab = Effect("PuffBright", holder, 1.5f, 1.5f, 0.5f);
        gm.waterSplashEffectPrefab = Effect("WaterSplash", holder, 1.5f, 1.5f, 0.7f);
        gm.burnedSmokeEffectPrefab = Effect("BurnedSmoke", holder, 1f, 2f, 1.5f);
        gm.ashesExplosionEffectPrefab = Effect("AshesExplosion", holder, 2f, 2f, 0.8f);
        gm.electricityExplosionEffectPrefab = Effect("ElectricityExplosion", holder, 2f, 2f, 0.8f);
        gm.greenHealthUpEffectPrefab = Effect("GreenHealthUp", holder, 1.5f, 1.5f, 1f);
        gm.goUndergroundSmokeEffectPrefab = Effect("GoUndergroundSmoke", holder, 1.5f, 0.8f, 1f);
        gm.puffFireworksEffectPrefab = Effect("PuffFireworks", holder, 2f, 2f, 0.8f);

        gm.FlowersPrefab = new[] { Flower("Flower1", holder), Flower("Flower2", holder), Flower("Flower3", holder) };

        ElixirPrefabs.Fill(gm, holder);
        EnemyPrefabs.Fill(gm, holder);
    }

    // The loading screen put under the Canvas before a scene changes.
    static GameObject Loading(Transform holder) {
        var loading = new GameObject("Loading", typeof(RectTransform));
        loading.transform.SetParent(holder, false);
        Make.Add<UnityEngine.UI.Image>(loading, image => image.color = Color.black);
        Make.Text("Text", loading.transform, "Loading...");
        return loading;
    }

    // A sheep that lives: registered by the GameManager, walks (moveSpeed > 0) or waits on the Terrain under it,
    // falls when the floor ends, is lost when it leaves the level.
    static GameObject LiveSheep(string name, Transform holder, float moveSpeed, string clip, bool standing, Action<GameObject> controller) {
        var sheep = Make.Object(name, holder, 0, 0, "Sheep", "Sheeps");
        Make.Sprite(sheep, SheepWidth, SheepHeight);
        Make.Body(sheep);
        Make.Box(sheep, standing ? WalkingBodyWidth : FallingBodyWidth, SheepHeight);
        Make.Add<FlippableCharacter>(sheep);
        Make.Add<WalkingCharacter>(sheep, w => w.moveSpeed = moveSpeed);
        Make.Add<SheepAI>(sheep);
        if (controller != null) {
            controller(sheep);
        }
        Make.Add<DestroyOnOutsideLevel>(sheep);
        Make.Clip(sheep, clip, 1, true);
        return sheep;
    }

    // What is left of a sheep: a body that rests where it fell (layer Default: the sheep's rays do not see it).
    static GameObject Remains(string name, Transform holder, string tag, string clip, float clipLength) {
        var remains = Make.Object(name, holder, 0, 0, tag);
        Make.Sprite(remains, SheepWidth, SheepHeight);
        Make.Body(remains);
        Make.Box(remains, FallingBodyWidth, SheepHeight);
        Make.Add<FlippableCharacter>(remains);
        Make.Add<DestroyOnOutsideLevel>(remains);
        Make.Clip(remains, clip, clipLength, false);
        return remains;
    }

    // Dead: an angel rises from it; a HealthUp sheep touching it brings it back ("DeadSheep").
    static GameObject DeadSheep(string name, Transform holder) {
        var sheep = Remains(name, holder, "DeadSheep", "Dead", 0.5f);
        Make.Add<DeadSheepController>(sheep);
        return sheep;
    }

    static GameObject BloodlyDeadSheep(string name, Transform holder) {
        var sheep = Remains(name, holder, "Untagged", "BloodlyDead", 1f);
        Make.Add<BloodlyDeadSheepController>(sheep);
        return sheep;
    }

    static GameObject BurnedDeadSheep(Transform holder) {
        var sheep = Remains("BurnedDeadSheep", holder, "Untagged", "Burning", 1f);
        Make.Add<BurnedDeadSheepController>(sheep);
        return sheep;
    }

    static GameObject AngelSheep(Transform holder) {
        var angel = Make.Object("AngelSheep", holder);
        Make.Sprite(angel, SheepWidth, SheepHeight + 0.4f);
        Make.Add<FlippableCharacter>(angel);
        Make.Add<AngelSheepController>(angel);
        Make.Add<DestroyOnOutsideLevel>(angel);
        Make.Clip(angel, "Flying", 1, true);
        return angel;
    }

    // The sheep going through the door: a room whose picture child plays the exit and then removes the room.
    static GameObject ExitingSheep(Transform holder) {
        var room = Make.Object("ExitingSheep", holder);
        Make.Add<FlippableCharacter>(room);
        var picture = Make.Object("Sheep", room.transform);
        Make.Sprite(picture, SheepWidth, SheepHeight);
        Make.Add<SheepExitController>(picture);
        Make.Clip(picture, "Exiting", 1, false, Make.Event(0.1f, "BeginEnterExit"), Make.Event(1, "ExtingSheepAnimationDone"));
        return room;
    }

    // An effect plays once, then its animation's last event removes it.
    static GameObject Effect(string name, Transform holder, float width, float height, float length) {
        var effect = Make.Object(name, holder, 0, 0, "Untagged", "Effects");
        Make.Sprite(effect, width, height, 50);
        Make.Add<DestroyGameObject>(effect);
        Make.Clip(effect, name, length, false, Make.Event(length, "DestroyNow"));
        return effect;
    }

    // A flower thrown by the Maytang flower: it falls, lies a while and fades away.
    static GameObject Flower(string name, Transform holder) {
        var flower = Make.Object(name, holder, 0, 0, "Untagged", "Effects");
        Make.Sprite(flower, 0.3f, 0.3f, 40);
        Make.Body(flower, 0.5f);
        Make.Box(flower, 0.2f, 0.2f);
        Make.Add<DestroyGameObject>(flower);
        Make.Add<DestroyOnOutsideLevel>(flower);
        Make.Clip(flower, "Fade", 6, false, Make.Event(6, "DestroyNow"));
        return flower;
    }
}

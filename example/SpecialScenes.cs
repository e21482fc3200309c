using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandardAssets.ImageEffects;

// The story's scenes: the intro (Anim1, Anim2), Level1 and its sequel Level1-Anim1, and Level13 with the bad guy.
public static class SpecialScenes {
    // Level1 is the night sky: its bounds, where the bats fly, and the camera's start (the controller pans it left).
    public const float SkyX = -8, SkyWidth = 64, SkyHeight = 24, CameraY = 3;
    public const int NbBats = 24;
    public const float FenceX = 0, BadGuyStartX = 3.1f, BadGuyStopX = 1;

    public static void Build(string sceneName) {
        switch (sceneName) {
            case "Level1": Level1(); break;
            case "Level1-Anim1": Level1Anim1(); break;
            case "Anim1": Anim1(); break;
            case "Anim2": Anim2(); break;
            case "Level13": Level13(); break;
        }
    }

    static ParticleSystem[] Clouds() {
        var clouds = new ParticleSystem[4];
        for (var i = 0; i < clouds.Length; i++) {
            var cloud = Make.Object(i == 0 ? "Clouds" : "Clouds" + (i + 1), null, SkyX - 24 + 16 * i, 9);
            clouds[i] = Make.Add<ParticleSystem>(cloud, p => p.maxParticles = 40);
        }
        return clouds;
    }

    // Level1: bats roam the night sky holding the sheep; a tap on a bat frees its sheep (saved). When the time is up
    // the bats drop the sheep they still hold and fly away; the sheep fall out of the sky.
    static void Level1() {
        var gm = GameManager.FindGameManagerObject();
        var prefabs = Make.PrefabHolder("LevelPrefabs");
        Make.Add<LevelProperties>(Make.Object("LevelProperties"), p => {
            p.timeLimitInSeconds = 60;
            p.nbSheepToSave = 15;
            p.nbSheepSavable = 20;
            foreach (var field in typeof(LevelProperties).GetFields()) {
                if (field.Name.EndsWith("Elixir")) {
                    field.SetValue(p, 0);
                }
            }
        });
        var gui = LevelScene.Gui(prefabs);
        Make.Add<Level>(Make.Object("Level", null, SkyX), l => { l.width = SkyWidth; l.height = SkyHeight; });

        var camera = GameObject.Find("Main Camera");
        camera.transform.position = new Vector3(0, CameraY, -10);
        camera.GetComponent<Camera>().orthographicSize = CameraRig.MiddleZoom;
        var touchCamera = CameraRig.Add(camera);
        Make.Add<CameraLimiter>(Make.Object("CameraLimiter"), c => {
            c.Camera = touchCamera;
            c.Position = new Vector2(SkyX, 0);
            c.Width = SkyWidth;
            c.Height = SkyHeight;
            c.SetAtStart = true;
        });

        // Most bats flock where the camera rests (x -32..-15), enough for the "more bats" sign's 14 taps; the
        // others are further right.
        for (var i = 0; i < NbBats; i++) {
            var bat = Object.Instantiate(gm.flyingBatPrefab);
            bat.name = "Bat" + (i + 1);
            bat.transform.position = new Vector3(i < 18 ? SkyX - 24 + i : SkyX - 4 + (i - 18) * 2.4f, 1.5f + i * 7 % 5 * 1.2f, 0);
            bat.GetComponent<FlippableCharacter>().SetDirection(i % 2 == 0 ? 1 : -1);
        }
        Make.Add<SheepSceneRegistrationController>(Make.Object("SheepSceneRegistration"), r => r.SheepColor = Color.white);

        var clouds = Clouds();
        var mainLight = Make.Add<Light>(Make.Object("MainLight", null, 0, 12));
        var sign = Make.Object("ShowMoreBatSign", Scenes.Canvas());
        Make.Text("Text", sign.transform, "More bats this way!");
        sign.SetActive(false);
        var poof = Make.Object("Poof", prefabs, 0, 0, "Untagged", "Effects");
        Make.Sprite(poof, 1.5f, 1.5f, 50);
        Make.Add<DestroyGameObject>(poof);
        Make.Clip(poof, "Poof", 0.5f, false, Make.Event(0.5f, "DestroyNow"));

        Make.Add<Level1InputController>(Make.Object("Level1Controller"), c => {
            c.InGameGUICtrl = gui;
            c.poofEffectPrefab = poof;
            c.MainLight = mainLight;
            c.SkyStartColor = new Color(0.45f, 0.7f, 0.95f);
            c.SkyEndColor = new Color(0.05f, 0.05f, 0.2f);
            c.CloudStartColor = Color.white;
            c.CloudEndColor = new Color(0.3f, 0.3f, 0.4f);
            c.LightStartColor = Color.white;
            c.LightEndColor = new Color(0.35f, 0.35f, 0.7f);
            c.Clouds = clouds[0];
            c.Clouds2 = clouds[1];
            c.Clouds3 = clouds[2];
            c.Clouds4 = clouds[3];
            c.TouchCameraCtrl = touchCamera;
            c.ShowMoreBatSign = sign;
        });
    }

    // Level1-Anim1: the generic level, without its enclosure's and placed sheep; the sheep the bats dropped fall
    // from the sky onto it, the goal and counts carried over from Level1 (Tmp.LevelState settings).
    static void Level1Anim1() {
        LevelScene.Build("Level1-Anim1");
        GameObject.Find("SheepEnclosure").GetComponent<SheepEnclosureController>().numberOfSheep = 0;
        Object.DestroyImmediate(GameObject.Find("PlacedSheep"));
        var clouds = Clouds();
        Make.Add<Level1Anim1Controller>(Make.Object("Level1Anim1Controller"), c => {
            c.SheepCenter = new Vector3(-9, 2, 0);
            c.SheepCreationHorizontalRange = 2;
            c.SheepCreationVerticalRange = 0.4f;
            c.MaxReleaseDelay = 3;
            c.NbSheep = 5;
            c.Clouds = clouds[0];
            c.Clouds2 = clouds[1];
            c.Clouds3 = clouds[2];
            c.Clouds4 = clouds[3];
        });
    }

    // The intro's meadow: bounds, a floor (top y = -2) and an enclosure of sheep; the camera sees it in grey.
    static GameObject Meadow(float enclosureX, bool autoStart) {
        Make.Add<Level>(Make.Object("Level"), l => { l.width = 30; l.height = 16; });
        var floor = Make.Object("Floor", null, 0, -2.5f, "Untagged", "Terrain");
        Make.Sprite(floor, 28, 1, -10);
        Make.Box(floor, 28, 1);
        var enclosure = Make.Object("SheepEnclosure", null, enclosureX, -2);
        Make.Sprite(Make.Object("Fence", enclosure.transform, 0.95f, 0.5f), 1.9f, 1);
        Make.Add<SheepEnclosureController>(enclosure, e => {
            e.numberOfSheep = 5;
            e.RegularRepartition = true;
            e.autoStartSheep = autoStart;
            e.firstSheepReleaseIntervalSecond = 0.5f;
            e.SheepColor = Color.white;
        });
        var camera = GameObject.Find("Main Camera");
        Make.Add<GrayscaleCustom>(camera, g => { g.shader = Shader.Find("Custom/GrayscaleCustom"); g.turnIntoGrayscale = 1; });
        return enclosure;
    }

    // Anim1: the sheep leave the enclosure one after the other and jump the fence, which counts them; the camera
    // zooms in; the animation ends by loading Anim2.
    static void Anim1() {
        Meadow(-5, true);
        GameObject.Find("Main Camera").GetComponent<Camera>().orthographic = false; // the perspective that zooms
        Make.Add<SheepCoordination>(Make.Object("SheepCoordination"));
        var prefabs = Make.PrefabHolder("AnimPrefabs");
        var count = new GameObject("SheepCount", typeof(RectTransform));
        count.transform.SetParent(prefabs, false);
        Make.Text("Text", count.transform);
        Make.Add<DestroyGameObject>(count);
        Make.Clip(count, "FadeOut", 1, false, Make.Event(1, "DestroyNow"));
        var counter = Make.Object("SheepCounter", Scenes.Canvas());

        var fence = Make.Object("CountingFence", null, FenceX, -1.5f);
        Make.Sprite(fence, 0.3f, 1, -3);
        Make.Box(fence, 0.4f, 1, true, -0.8f);
        Make.Add<FenceController>(fence, f => { f.TextFadeoutPrefab = count; f.TextFadeoutTargetCanvas = counter; });

        var director = Make.Object("Anim1");
        Make.Add<Anim1Controller>(director);
        Make.Add<FieldOfViewAnimation>(director, f => { f.duration = 2; f.toPerspective = 40; });
        Make.Clip(director, "Anim1", 16, false, Make.Event(0.5f, "StartAnim"), Make.Event(16, "NextScene"));
    }

    // Anim2: Gwen wakes; the sheep and their enclosure fade out while the grey turns to colour; then Level1.
    static void Anim2() {
        var enclosure = Meadow(-5, false);
        var gwen = Make.Object("Gwen", null, 3, -1.1f);
        Make.Sprite(gwen, 0.8f, 1.8f, 5);
        Make.Clip(gwen, "WakingUp", 8, false);
        var director = Make.Object("Anim2");
        Make.Add<Anim2Controller>(director, a => { a.Gwen = gwen; a.GrayScaleToColorTime = 3; a.SheepEnclosureToAlpha = enclosure; });
        Make.Clip(director, "Anim2", 8, false, Make.Event(2, "GrayScaleToColor"), Make.Event(8, "NextScene"));
    }

    // Level13: the generic level with sheep placed in the scene instead of the enclosure's; the bad guy walks in
    // from the exit with his arms in front, stops at a zone, acknowledges and talks in a speech bubble.
    static void Level13() {
        LevelScene.Build("Level13");
        var gm = GameManager.FindGameManagerObject();
        GameObject.Find("SheepEnclosure").GetComponent<SheepEnclosureController>().numberOfSheep = 0;
        GameObject.Find("LevelProperties").GetComponent<LevelProperties>().nbSheepToSave = 2;
        for (var i = 0; i < 2; i++) {
            var sheep = Object.Instantiate(gm.waitingSheepPrefab);
            sheep.name = "SceneSheep" + (i + 1);
            sheep.transform.position = new Vector3(-12 + 1.5f * i, -2 + Prefabs.SheepHeight / 2, 0);
            sheep.GetComponent<WaitingSheepController>().TimeBeforeWalk = 4 - 2 * i;
        }

        var badGuy = Object.Instantiate(gm.WalkingArmsInFrontBadGuyPrefab);
        badGuy.name = "BadGuy";
        badGuy.transform.position = new Vector3(BadGuyStartX, -2 + EnemyPrefabs.BadGuyHeight / 2, 0);
        badGuy.GetComponent<FlippableCharacter>().SetDirection(-1);
        var controller = Make.Add<Level13Controller>(Make.Object("Level13Controller"), c => {
            c.BadGuy = badGuy;
            c.StandingBadGuyPrefab = gm.TalkingBadGuyPrefab;
            c.BubbleSpeech = Bubble(gm);
        });
        var stop = Make.Object("BadGuyStop", null, BadGuyStopX, -1.1f);
        Make.Box(stop, 0.6f, 1.8f, true);
        var zone = Make.Add<UnknownZoneController>(stop, u => u.OnTriggerEnter = new[] { new EventTrigger.TriggerEvent() });
        zone.OnTriggerEnter[0].AddListener(data => {
            if (data.selectedObject == controller.BadGuy) {
                controller.StopBadGuy();
            }
        });
    }

    // The bad guy's speech: typed letter by letter; NextMessage (the bubble's button) ends a text or goes on.
    // The last text makes him dance.
    static GameObject Bubble(GameManager gm) {
        var bubble = Make.Object("BubbleSpeech", Scenes.Canvas());
        Make.Image("Background", bubble.transform);
        var text = Make.Text("Text", bubble.transform);
        var next = Make.Image("NextIndicator", bubble.transform).gameObject;
        next.SetActive(false);
        var typer = Make.Add<TextTyper>(bubble, t => t.TextMeshProText = text);
        var callbacks = new EventTrigger.TriggerEvent[4];
        for (var i = 0; i < callbacks.Length; i++) {
            callbacks[i] = new EventTrigger.TriggerEvent();
        }
        callbacks[3].AddListener(data => {
            var guy = GameObject.Find("AcknowledgingBadGuy(Clone)");
            if (guy != null) {
                gm.ChangeBadGuyState("Dancing", guy);
            }
        });
        Make.Add<BubbleSpeechController>(bubble, b => {
            b.TextTyper = typer;
            b.NextIndicator = next;
            b.ShowNextIndicatorDelayAfterTextEnd = 0.3f;
            b.TalkingClipName = "Talking";
            b.WaitingClipName = "Waiting";
            b.Texts = new[] { "Hum? Who goes there?", "||1", "#Temps écoulé", "Your sheep will never sleep again!", "||loop" };
            b.customCallback = callbacks;
        });
        bubble.SetActive(false);
        return bubble;
    }
}

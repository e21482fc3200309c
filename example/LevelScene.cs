using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// A playable "LevelN": the in-game GUI and its menus, the level's properties and bounds, the camera's input, and the
// ground with its enclosure, exit and hazards. The main floor (top at y = -2) runs from the enclosure (x -12) past
// the exit (x 4), so that sheep left alone are saved (5 from the enclosure, 1 placed in the scene). The hazards are
// where the player sends sheep with a Jump (about 7 units forward, 2.6 high):
//   - a ledge above the floor (x -6..-1, top -0.2), reached by a jump given before x -7.8: the Maytang flower (x -4)
//     eats those landing before it, the burn zone (x -2.5..-1.5) burns the others; sheep walk under it, and a jump
//     given under it bumps its underside;
//   - past the exit, a jump given from x -0.7 lands in the water (x 6..9) below the floor's far end (x 6), one given
//     from x 1.2 in the lava (x 9.7..14) beyond; a slow-down zone (x 5..5.4) before the far end; walls at both ends.
public static class LevelScene {
    /// <summary>
    /// Ground, the placed sheep and the exit build on these. Moving FloorTop moves the floor, the
    /// slow-down zone, the enclosure, the exit and the placed sheep. The ledge follows LedgeTop
    /// instead, and the pool past the far end follows LowTop.
    /// </summary>
    public const float FloorTop = -2, ExitX = 4, FloorEnd = 6, LedgeTop = -0.2f, LowTop = -4.5f;

    public static void Build(string sceneName) {
        var prefabs = Make.PrefabHolder("LevelPrefabs");
        Properties(prefabs);
        Gui(prefabs);
        // The camera below is centred on the same point, (0, -1.5).
        Make.Add<Level>(Make.Object("Level", null, 0, -1.5f), l => { l.width = 34; l.height = 17; });
        var camera = GameObject.Find("Main Camera");
        // At z -10 the camera stays in front of the level, which is built at z 0.
        camera.transform.position = new Vector3(0, -1.5f, -10);
        // An orthographic size is half the view's height: 8 shows y -9.5..6.5, enough for the pool
        // bed's bottom at -6.5.
        camera.GetComponent<Camera>().orthographicSize = 8;
        CameraRig.Add(camera);
        // Ground copies the GameManager's waitingSheepPrefab, so a GameManager object must already
        // be in the scene.
        Ground(prefabs);
        Make.Add<SheepCoordination>(Make.Object("SheepCoordination"));
        Music();
        LevelExtras.Add();
    }

    // A generic level: 3 sheep to save out of 6, ten of each elixir, no time limit, a help screen.
    static LevelProperties Properties(Transform prefabs) {
        // A RectTransform from the start, as a UI object. SetParent with false keeps its local
        // layout instead of its world position.
        var help = new GameObject("Help", typeof(RectTransform));
        help.transform.SetParent(prefabs, false);
        Make.Add<HelpScreenController>(help);
        Make.Add<AdjustWidthHeightToScreenSize>(help);
        Make.Text("Text", help.transform, "Tap an elixir, then a sheep. Bring enough sheep to the door.");
        return Make.Add<LevelProperties>(Make.Object("LevelProperties"), p => {
            // 6 savable = 5 from the enclosure + 1 placed sheep (see Ground). Change these
            // together with Ground.
            p.nbSheepToSave = 3;
            p.nbSheepSavable = 6;
            p.timeLimitInSeconds = 0;
            p.helpPrefab = help;
        });
    }

    // "InGameGUI" under the Canvas: rules, HUD (gauge, timer), elixir menu, pause / fast forward / help toggles, and
    // the pause, failed and success menus (prefabs kept in the level's prefab holder) with their placeholders.
    public static InGameGUIController Gui(Transform prefabs) {
        var gui = Make.Object("InGameGUI", Scenes.Canvas());
        var rules = Make.Add<GameRulesController>(gui);
        var controller = gui.AddComponent<InGameGUIController>();
        rules._inGameGUIController = controller;

        controller.HUD = Make.Object("HUD", gui.transform);
        controller.gaugeController = Gauge(controller.HUD.transform);
        controller.timerHUD = Make.Object("Timer", controller.HUD.transform);
        var timerText = Make.Text("TimerText", controller.timerHUD.transform, "00:00");
        Make.Add<TimerCountdownController>(controller.timerHUD, t => { t.Text = timerText; t.EndTimerText = "Temps écoulé"; });

        controller.ElixirMenu = Make.Object("ElixirMenu", gui.transform);
        Make.Add<DOTweenAnimation>(controller.ElixirMenu, a => { a.autoPlay = false; a.duration = 0.5f; });
        // The group must be on ElixirMenu before the first Elixir call, which fetches it with
        // GetComponent. Added later, the toggles would get a null group and not exclude each
        // other.
        Make.Add<ToggleGroup>(controller.ElixirMenu);
        var menu = controller.ElixirMenu.transform;
        controller.toggleStoneElixir = Elixir(menu, "Stone");
        controller.toggleBubbleElixir = Elixir(menu, "Bubble");
        controller.toggleBigCandyElixir = Elixir(menu, "BigCandy");
        controller.toggleExplosionElixir = Elixir(menu, "Explosion");
        controller.toggleThrowElixir = Elixir(menu, "Throw");
        controller.toggleHealthUpElixir = Elixir(menu, "HealthUp");
        controller.toggleElectricityElixir = Elixir(menu, "Electricity");
        controller.toggleJumpElixir = Elixir(menu, "Jump");
        controller.toggleAirFlowTopElixir = Elixir(menu, "AirFlowTop");
        controller.toggleAirFlowHorizontalElixir = Elixir(menu, "AirFlowHorizontal");
        controller.togglePouElixir = Elixir(menu, "Pou");
        // This elixir's name is "Punching", unlike its field. The string must match the game's
        // name for it.
        controller.togglePunchElixir = Elixir(menu, "Punching");

        controller.togglePause = Make.Toggle("PauseToggle", gui.transform);
        // The toggle's new value is dropped, and each handler is called with no argument.
        controller.togglePause.onValueChanged.AddListener(on => controller.TogglePauseChanged());
        var pause = controller.togglePause;
        Make.Add<ToggleHideOnCheck>(pause.gameObject, h => { h.Toggle = pause; h.ObjectToAlpha = pause.transform.GetChild(0).gameObject; });
        controller.toggleFastforward = Make.Toggle("FastForwardToggle", gui.transform);
        controller.toggleFastforward.onValueChanged.AddListener(on => controller.ToggleFastForwardChanged());
        controller.toggleHelp = Make.Toggle("HelpToggle", gui.transform);
        controller.toggleHelp.onValueChanged.AddListener(on => controller.ToggleHelpChanged());

        controller.FastForwardIndicator = Inactive(Make.Image("FastForwardIndicator", gui.transform).gameObject);
        controller.TargetIndicator = Make.Image("TargetIndicator", gui.transform).gameObject;
        controller.pauseMenuPlaceholder = Inactive(Make.Object("PauseMenuPlaceholder", gui.transform));
        controller.failedMenuPlaceholder = Inactive(Make.Object("FailedMenuPlaceholder", gui.transform));
        controller.successMenuPlaceholder = Inactive(Make.Object("SuccessMenuPlaceholder", gui.transform));
        controller.helpMenu = Inactive(Make.Object("HelpMenu", gui.transform));
        Make.Image("Background", controller.helpMenu.transform);
        controller.pauseMenuPrefab = PauseMenu(prefabs);
        controller.failedMenuPrefab = FailedMenu(prefabs);
        controller.successMenuPrefab = SuccessMenu(prefabs);
        return controller;
    }

    static GameObject Inactive(GameObject go) {
        go.SetActive(false);
        return go;
    }

    // An elixir's toggle in the menu's group (one elixir chosen at a time): its name as
    // GameManager.GiveElixirToSheepNoCheck knows it, its count text, and its picture that moves up while it is chosen.
    static Toggle Elixir(Transform menu, string elixirName) {
        var toggle = Make.Toggle(elixirName + "Elixir", menu);
        // Joining the menu's group makes choosing one elixir switch the others off.
        toggle.group = menu.GetComponent<ToggleGroup>();
        Make.Text("Count", toggle.transform, "x0");
        Make.Add<ElixirToggleController>(toggle.gameObject, e => e.elixirName = elixirName);
        Make.Add<ToggleMoveObject>(toggle.gameObject, m => {
            m.Toggle = toggle;
            m.ObjectToMove = toggle.transform.GetChild(0).gameObject;
            m.RelativePosition = new Vector2(0, -0.2f);
        });
        return toggle;
    }

    static GaugeController Gauge(Transform hud) {
        var gauge = Make.Add<GaugeController>(Make.Object("Gauge", hud));
        gauge.Arrow = Make.Image("Arrow", gauge.transform).gameObject;
        gauge.IntermediaireSection = Make.Image("IntermediaireSection", gauge.transform).gameObject;
        gauge.IntermediaireEndSection = Make.Image("IntermediaireEndSection", gauge.transform).gameObject;
        Make.Add<DOTweenAnimation>(gauge.IntermediaireEndSection, a => { a.autoPlay = false; a.duration = 0.3f; });
        gauge.MaxValueText = Make.Text("MaxValue", gauge.transform, "0");
        gauge.MaxValueText.transform.localPosition = new Vector3(1, 0, 0);
        gauge.IntermediaireValueText = Make.Text("IntermediaireValue", gauge.transform, "0");
        gauge.CurrentValueText = Make.Text("CurrentValue", gauge.transform, "0");
        gauge.CurrentValueText.transform.localPosition = new Vector3(0, -0.5f, 0);
        Make.Add<DOTweenAnimation>(gauge.CurrentValueText.gameObject, a => { a.autoPlay = false; a.duration = 0.3f; });
        return gauge;
    }

    static GameObject PauseMenu(Transform prefabs) {
        var menu = Make.Object("PauseMenu", prefabs);
        Make.Text("Resume", menu.transform, "Resume");
        var killAll = Make.Text("KillAll", menu.transform, "Kill all").gameObject;
        var restart = Make.Text("Restart", menu.transform, "Restart").gameObject;
        Make.Text("Quit", menu.transform, "Quit");
        Make.Add<PauseMenuController>(menu, c => { c.KillAllButton = killAll; c.RestartButton = restart; });
        return menu;
    }

    static GameObject FailedMenu(Transform prefabs) {
        var menu = Make.Object("FailedMenu", prefabs);
        Make.Add<FailedMenuController>(menu, c => {
            c.LostCountText = Make.Text("LostCount", menu.transform);
            c.SavedCountText = Make.Text("SavedCount", menu.transform);
            c.AdviceText = Make.Text("Advice", menu.transform);
        });
        Make.Text("Restart", menu.transform, "Restart");
        Make.Text("MainMenu", menu.transform, "Main menu");
        return menu;
    }

    // Its show animation ends by starting the counter animation (StartSucccessAnimation(0.5)).
    static GameObject SuccessMenu(Transform prefabs) {
        var menu = Make.Object("SuccessMenu", prefabs);
        var c = Make.Add<SuccessMenuController>(menu);
        c.BackgroundImage = Make.Image("Background", menu.transform);
        c.SavedCountText = Make.Text("SavedCount", menu.transform);
        c.ExtraSavedCountText = Make.Text("ExtraSavedCount", menu.transform);
        c.NoSacrifiedText = Make.Text("NoSacrified", menu.transform, "Aucun sacrifié !");
        c.SacrifiedCountText = Make.Text("SacrifiedCount", menu.transform);
        Inactive(c.ExtraSavedCountText.gameObject);
        Inactive(c.NoSacrifiedText.gameObject);
        Inactive(c.SacrifiedCountText.gameObject);
        c.YellowStar1 = Star(menu.transform, 1);
        c.YellowStar2 = Star(menu.transform, 2);
        c.YellowStar3 = Star(menu.transform, 3);
        c.FinishAnimationButton = Inactive(Make.Image("FinishAnimationButton", menu.transform).gameObject);
        // Left empty, not null: no handler is set for the end of the animation.
        c.OnAnimationFinished = new UnityEngine.EventSystems.EventTrigger.TriggerEvent[0];
        Make.Text("Next", menu.transform, "Next");
        Make.Text("Restart", menu.transform, "Restart");
        Make.Text("MainMenu", menu.transform, "Main menu");
        // The event names StartSucccessAnimation by string, so it must keep that method's spelling
        // as it stands.
        Make.Clip(menu, "Show", 1, false, Make.Event(1, "StartSucccessAnimation", null, 0.5f));
        return menu;
    }

    static Image Star(Transform menu, int number) {
        var star = Make.Image("YellowStar" + number, menu);
        var puff = Make.Image("Puff", star.transform);
        // The star and its puff both start inactive.
        Inactive(puff.gameObject);
        Make.Add<YellowStarController>(star.gameObject, y => y.PuffToActivate = puff);
        Inactive(star.gameObject);
        return star;
    }

    // A box of Terrain from (x0, y0) to (x1, y1).
    static GameObject Terrain(string name, float x0, float y0, float x1, float y1) {
        // Centred between the corners and sized by their difference. Floor (-14, -3)-(6, -2) is
        // centred at (-4, -2.5), 20 x 1. The corners need x0 < x1 and y0 < y1.
        var go = Make.Object(name, null, (x0 + x1) / 2, (y0 + y1) / 2, "Untagged", "Terrain");
        Make.Sprite(go, x1 - x0, y1 - y0, -10);
        Make.Box(go, x1 - x0, y1 - y0);
        return go;
    }

    // A trigger zone from (x0, y0) to (x1, y1).
    static GameObject Zone(string name, string tag, string layer, float x0, float y0, float x1, float y1) {
        var go = Make.Object(name, null, (x0 + x1) / 2, (y0 + y1) / 2, tag, layer);
        Make.Sprite(go, x1 - x0, y1 - y0, -5);
        // A trigger, so sheep pass through it and are detected rather than stopped.
        Make.Box(go, x1 - x0, y1 - y0, true);
        return go;
    }

    static void Ground(Transform prefabs) {
        Terrain("LeftWall", -15, FloorTop - 1, -14, FloorTop + 4);
        Terrain("Floor", -14, FloorTop - 1, FloorEnd, FloorTop);
        Terrain("Ledge", -6, LedgeTop - 0.3f, -1, LedgeTop);
        // The pool bed (y -6.5..-6) lies under both the water and the lava. The divider (x 9..9.7,
        // y -6..-4.5) parts them.
        Terrain("PoolBed", FloorEnd, LowTop - 2, 14, LowTop - 1.5f);
        Terrain("Divider", 9, LowTop - 1.5f, 9.7f, LowTop);
        // Right wall from the pool bed's bottom (-6.5) up to y 1, above the floor.
        Terrain("RightWall", 14, LowTop - 2, 15, FloorTop + 3);

        var enclosure = Make.Object("SheepEnclosure", null, -12, FloorTop);
        // At local (0.95, 0.5) and 1.9 x 1, the fence spans x 0..1.9 from the enclosure and y 0..1
        // above the floor top.
        Make.Sprite(Make.Object("Fence", enclosure.transform, 0.95f, 0.5f), 1.9f, 1);
        Make.Add<SheepEnclosureController>(enclosure, e => {
            e.numberOfSheep = 5;
            // 1 is towards +x, where the exit is.
            e.sheepDirection = 1;
            e.RegularRepartition = true;
            e.autoStartSheep = true;
            e.SheepColor = Color.white;
        });

        // A sheep placed in the scene, registered by the SheepSceneRegistrationController.
        var placed = UnityEngine.Object.Instantiate(GameManager.FindGameManagerObject().waitingSheepPrefab);
        placed.name = "PlacedSheep";
        // Half its height above the floor top, so it stands on the floor rather than in it.
        placed.transform.position = new Vector3(-8, FloorTop + Prefabs.SheepHeight / 2, 0);
        placed.GetComponent<WaitingSheepController>().TimeBeforeWalk = 3;
        Make.Add<SheepSceneRegistrationController>(Make.Object("SheepSceneRegistration"), r => r.SheepColor = Color.white);

        Zone("SlowDownZone", "SlowDownZone", "Default", 5, FloorTop, 5.4f, FloorTop + 1.2f);
        Exit();

        // A trigger of 3 x 1.5 around (7.5, -5.25), which is x 6..9 and y -6..-4.5, between the
        // floor's far end and the divider.
        var water = Make.Object("Water", null, 7.5f, LowTop - 0.75f, "Water", "Water");
        Make.Box(water, 3, 1.5f, true);
        Make.Add<WaterTilesController>(water, w => w._2dxFX_WaterColor = new Color(0.3f, 0.5f, 1f, 0.8f));
        // Three 1-wide tiles at local x -1, 0 and 1 cover the water's 3 units.
        for (var x = -1; x <= 1; x++) {
            Make.Sprite(Make.Object("WaterTile", water.transform, x, 0), 1, 1.5f, 5).color = new Color(0.2f, 0.4f, 1f);
        }
        // The lava's top is LowTop - 0.1 = -4.6, just under the divider's top at -4.5. It is
        // tagged Lava but on the Water layer.
        Zone("Lava", "Lava", "Water", 9.7f, LowTop - 1.5f, 14, LowTop - 0.1f).GetComponent<SpriteRenderer>().color = new Color(1f, 0.3f, 0f);
        Zone("BurnZone", "BurnZone", "Default", -2.5f, LedgeTop, -1.5f, LedgeTop + 1.2f);
        Maytang(prefabs);
    }

    // The door: a sheep that passes its point while on the floor exits; its desintegration plays as the level starts.
    static void Exit() {
        // The centre is 0.7 above the floor at x 4. The trigger circle of radius 0.5 then spans y
        // -1.8..-0.8, within reach of sheep on the floor.
        var exit = Make.Object("LevelExit", null, ExitX, FloorTop + 0.7f, "LevelExit");
        Make.Sprite(exit, 1.2f, 1.4f, -4);
        Make.Circle(exit, 0.5f, true);
        Make.Add<_2dxFX_DesintegrationFX>(exit, d => d.Desintegration = 1);
        var door = Make.Object("InsideDoor", exit.transform);
        Make.Sprite(door, 1, 1.2f, -3);
        Make.Add<_2dxFX_DesintegrationFX>(door, d => d.Desintegration = 1);
        Make.Add<LevelExitDeamonController>(exit, c => c.InsideDoor = door);
        Make.Add<PlayAudioBelbevio>(exit, a => {
            // Rings when any collider enters this object's trigger circle.
            a.triggerEvent = AudioTriggerBase.EventType.OnTriggerEnter2D;
            a.audioID = "LevelExitBell";
            a.position = PlayAudioBelbevio.PlayPosition.ChildObject;
        });
    }

    // The Maytang flower on the ledge, and its prefabs: the waiting flower eats a sheep that reaches its centre and
    // becomes the eating one, which throws flowers and grows back into a waiting one.
    static void Maytang(Transform prefabs) {
        // The waiting prefab, the eating prefab and the link back are made in this order because
        // each refers to the other.
        var waitingPrefab = MaytangWaiting(prefabs, 0, 0);
        var eating = Make.Object("MaytangFlowerEating", prefabs);
        Make.Sprite(eating, 1, 1.5f, -2);
        Make.Add<MaytangFlowerEatingController>(eating, c => { c.MaytangFlowerWaitingPrefab = waitingPrefab; c.EatingTime = 3; });
        // The prefab needs the link too, since an eating flower grows back into a copy of it.
        waitingPrefab.GetComponent<MaytangFlowerWaitingController>().MaytangFlowerEatingPrefab = eating;
        // The flower in the scene is a separate object, so it gets its own link to the eating
        // prefab.
        MaytangWaiting(null, -4, LedgeTop).GetComponent<MaytangFlowerWaitingController>().MaytangFlowerEatingPrefab = eating;
    }

    static GameObject MaytangWaiting(Transform parent, float x, float y) {
        var flower = Make.Object("MaytangFlower", parent, x, y);
        Make.Sprite(flower, 1, 1, -2);
        // This 0.6 x 0.2 trigger at the flower's centre is what a sheep must reach to be eaten.
        Make.Box(flower, 0.6f, 0.2f, true);
        Make.Add<MaytangFlowerWaitingController>(flower, c => c.OnCharacterDetected = new UnityEngine.EventSystems.EventTrigger.TriggerEvent[0]);
        return flower;
    }

    // The level's music and ambience, played as the level starts (the music goes on if it already plays).
    static void Music() {
        var music = Make.Object("LevelMusic");
        Make.Add<PlayAudioBelbevio>(music, a => {
            a.audioID = "Music.Level";
            a.soundType = PlayAudioBelbevio.SoundType.Music;
            a.DoNotPlayIfAudioIsPlaying = "Music.Level";
        });
        Make.Add<PlayAudioBelbevio>(Make.Object("LevelAmbience"), a => {
            a.audioID = "Ambience.Meadow";
            a.soundType = PlayAudioBelbevio.SoundType.AmbienceSound;
            a.StopAmbient = true;
            a.StopFadeOut = 0.5f;
        });
    }
}

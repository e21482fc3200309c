using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Builds each scene by the name the game loads: the common part, the menus, and the dispatch to the other builders.
public static class Scenes {
    // What Unity's project settings hold, set once: the Physics 2D layer collision matrix. Sheep pass through each
    // other (and a bubble); a wolf's sight (layer Ignore Raycast) meets the sheep only.
    static Scenes() {
        var sheeps = LayerMask.NameToLayer("Sheeps");
        var sight = LayerMask.NameToLayer("Ignore Raycast");
        Physics2D.IgnoreLayerCollision(sheeps, sheeps);
        for (var layer = 0; layer < 32; layer++) {
            Physics2D.IgnoreLayerCollision(sight, layer, layer != sheeps);
        }
    }

    public static void Build(string sceneName) {
        Common(sceneName);
        switch (sceneName) {
            case "MainMenu": MainMenu(sceneName); break;
            case "PresentationMenu": PresentationMenu(); break;
            case "LanguageMenu": LanguageMenu(); break;
            case "SettingsMenu": SettingsMenu(); break;
            case "LevelSelectionMenu": LevelSelectionMenu(); break;
            case "JumpingAbilityMenu":
            case "ThrowingAbilityMenu":
            case "PouTreeAbilityMenu": AbilityMenuScene.Build(sceneName); break;
            case "Level1":
            case "Level1-Anim1":
            case "Anim1":
            case "Anim2":
            case "Level13": SpecialScenes.Build(sceneName); break;
            default:
                if (Regex.IsMatch(sceneName, @"^Level\d+$")) {
                    LevelScene.Build(sceneName);
                }
                else {
                    Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not built by the example");
                }
                break;
        }
    }

    // The scenes in the build: those named above and every "LevelN".
    public static bool Exists(string sceneName) {
        return Regex.IsMatch(sceneName, @"^(MainMenu|PresentationMenu|LanguageMenu|SettingsMenu|LevelSelectionMenu"
            + @"|JumpingAbilityMenu|ThrowingAbilityMenu|PouTreeAbilityMenu|Level1-Anim1|Anim1|Anim2|Level\d+)$");
    }

    // The AudioMixer asset: one mixer that every scene's GameManager points at, as in Unity.
    static readonly AudioMixer Mixer = new AudioMixer();

    // What every scene has: the GameManager with its prefabs, the Canvas, the main camera and the event system.
    public static void Common(string sceneName) {
        var gm = Make.Add<GameManager>(Make.Object("GameManager"));
        gm.AudioMixer = Mixer;
        Prefabs.Fill(gm, Make.PrefabHolder("Prefabs"));
        Make.Add<Canvas>(Make.Object("Canvas"));
        var camera = Make.Add<Camera>(Make.Object("Main Camera", tag: "MainCamera"));
        camera.transform.position = new Vector3(0, 0, -10);
        camera.orthographic = true;
        camera.orthographicSize = 5;
        Make.Add<EventSystem>(Make.Object("EventSystem"));
    }

    public static Transform Canvas() {
        return GameObject.Find("Canvas").transform;
    }

    static Sprite NamedSprite(string name) {
        var sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    static GameObject MainMenu(string menuName) {
        var menu = Make.Object(menuName, Canvas());
        Make.Add<MainMenuController>(menu);
        Make.Text("Title", menu.transform, "Hungry Sheeps");
        return menu;
    }

    // The presentation: a teaser whose animation ends by removing every sheep and showing its last screen.
    static void PresentationMenu() {
        var menu = MainMenu("PresentationMenu");
        var theEnd = Make.Text("TheEnd", menu.transform, "Save Counting Sheep").gameObject;
        theEnd.SetActive(false);
        var teaser = Make.Object("Teaser");
        Make.Add<teaserController>(teaser, t => {
            t.GameObjectToDisable = new[] { menu.transform.Find("Title").gameObject };
            t.GameObjectToEnable = new[] { theEnd };
        });
        Make.Clip(teaser, "Teaser", 5, false, Make.Event(5, "RemoveAllSheep"));
        for (var i = 0; i < 3; i++) {
            Make.Sprite(Make.Object("Sheep" + (i + 1), null, -2 + 2 * i, -1, "Sheep", "Sheeps"), 1.21f, 0.99f);
        }
    }

    static void LanguageMenu() {
        var menu = Make.Object("LanguageMenu", Canvas());
        Make.Add<LanguageMenuController>(menu);
        Make.Text("French", menu.transform, "Français");
        Make.Text("English", menu.transform, "English");
    }

    static void SettingsMenu() {
        var menu = Make.Object("SettingsMenu", Canvas());
        var controller = Make.Add<SettingsMenuController>(menu, c => {
            c.CheckedImage = NamedSprite("Checked");
            c.NotCheckedImage = NamedSprite("NotChecked");
            c.CheckedColor = Color.green;
            c.NotCheckedColor = Color.gray;
        });
        var item = Make.Object("UseAsyncLevelLoading", menu.transform);
        Make.Text("Label", item.transform, "Asynchronous level loading");
        var check = Make.Image("Check", item.transform);
        Make.Add<SettingsBoolItem>(item, s => {
            s.settingKey = "Settings.UseAsyncLevelLoading";
            s.CheckImagePlaceholder = check;
            s.SettingsMenuCtrl = controller;
        });
        var music = Make.Object("MusicVolume", menu.transform);
        Make.Add<Slider>(music);
        Make.Add<VolumeMusicSliderController>(music);
    }

    // The level grid: locked items Level1..Level15; Start replaces the unlocked ones by clones of the template.
    static void LevelSelectionMenu() {
        var menu = Make.Object("LevelSelectionMenu", Canvas());
        var grid = Make.Add<GridLayoutGroup>(Make.Object("LevelGrid", menu.transform));
        for (var i = 1; i <= 15; i++) {
            Make.Image("Lock", Make.Object("Level" + i, grid.transform).transform);
        }
        var template = Make.Object("EnabledLevelTemplate", grid.transform);
        Make.Add<LevelItemController>(template);
        Make.Clip(template, "Idle", 1, true);
        Make.Clip(template, "Selected", 0.5f, false, Make.Event(0.5f, "AnnimationCompleted"));
        Make.Text("Number", template.transform);
        Make.Image("Stars", template.transform);
        Make.Add<LevelSelectionMenuController>(menu, c => {
            c.LevelGrid = grid;
            c.EnabledLevelTemplate = template;
            c.NoStar = NamedSprite("NoStar");
            c.OneStar = NamedSprite("OneStar");
            c.TwoStar = NamedSprite("TwoStar");
            c.ThreeStar = NamedSprite("ThreeStar");
        });
    }
}

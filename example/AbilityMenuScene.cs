using UnityEngine;
using UnityEngine.EventSystems;

// The ability menus LevelManager shows before Level3, Level4 and Level11: sheep leave an enclosure, and each one
// walking into the zone gets the menu's elixir (Jump over the wall, Throw the next ones over it, Pou a tree).
// Next and Restart are the controller's GoToNextLevel and RestartAbilityMenuAnimation.
public static class AbilityMenuScene {
    public const float FloorTop = -2.5f, ZoneX = -1.5f, WallX = 1.5f;

    public static void Build(string sceneName) {
        string elixir = sceneName == "JumpingAbilityMenu" ? "Jump" : sceneName == "ThrowingAbilityMenu" ? "Throw" : "Pou";
        var menu = Make.Object(sceneName, Scenes.Canvas());
        var controller = Make.Add<CommonAbilityMenuController>(menu, c => {
            c.ElixirNameToApply = elixir;
            c.StandByTimeWhenMakeAction = 2;
        });
        Make.Text("Title", menu.transform, elixir + "!");
        Make.Text("Next", menu.transform, ">>");
        Make.Text("Restart", menu.transform, "<<");

        Make.Add<Level>(Make.Object("Level"), l => {
            l.width = 20;
            l.height = 12;
        });
        Make.Add<LevelProperties>(Make.Object("LevelProperties"));

        var floor = Make.Object("Floor", null, 0, FloorTop - 0.5f, "Untagged", "Terrain");
        Make.Sprite(floor, 19, 1);
        Make.Box(floor, 19, 1);
        if (elixir != "Pou") {
            var wall = Make.Object("Wall", null, WallX, FloorTop + 0.6f, "Untagged", "Terrain");
            Make.Sprite(wall, 0.4f, 1.2f);
            Make.Box(wall, 0.4f, 1.2f);
        }

        var enclosure = Make.Object("SheepEnclosure", null, -6, FloorTop);
        Make.Sprite(Make.Object("Fence", enclosure.transform, 0.95f, 0.4f), 1.9f, 0.8f);
        Make.Add<SheepEnclosureController>(enclosure, e => {
            e.ReleaseOneByOne = true;
            e.numberOfSheep = 4;
            e.firstSheepReleaseIntervalSecond = 0.5f;
            e.sheepReleaseIntervalSecond = 5;
            e.SheepColor = Color.white;
        });

        // Low on the floor, so that a sheep on top of the throwing sheep or jumping over the zone stays out of it.
        var zone = Make.Object("ElixirZone", null, ZoneX, FloorTop + 0.15f);
        Make.Box(zone, 0.4f, 0.3f, true);
        var onEnter = new EventTrigger.TriggerEvent();
        onEnter.AddListener(controller.MakeSheepAction);
        Make.Add<EventOnOnTriggerEnter2D>(zone, z => z.OnTriggerEnter = new[] { onEnter });
    }
}

using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Xunit;

// Elixirs (JOBS 4, 13, 14, 15): the ability menus, giving by tap and by long press, and what each elixir does.
public class ElixirTests : TestGame {
    GameManager GM => GameManager.FindGameManagerObject();
    InGameGUIController Gui => InGameGUIController.FindInGameGUIControllerObject();

    List<GameObject> Sheeps(string state = null) =>
        GM.GetSheeps().Where(s => state == null || s.GetComponent<SheepAI>().GetState() == state).ToList();
    /// <summary>
    /// Throws when no sheep is walking; the walking sheep with the greatest x comes first.
    /// </summary>
    GameObject Leading() => Sheeps("walking").OrderByDescending(s => s.transform.position.x).First();
    /// <summary>
    /// Squared distance orders the same as distance and needs no square root; throws when the level
    /// has no sheep.
    /// </summary>
    GameObject Nearest(Vector3 p) => GM.GetSheeps().OrderBy(s => (s.transform.position - p).sqrMagnitude).First();
    /// <summary>
    /// Matches Unity's "(Clone)" suffix on instantiated objects, so a renamed copy is not found.
    /// Inactive objects are not returned.
    /// </summary>
    List<GameObject> Made(string prefab) =>
        Object.FindObjectsOfType<Transform>().Where(t => t.name == prefab + "(Clone)").Select(t => t.gameObject).ToList();
    /// <summary>
    /// Invariant culture keeps '.' as the decimal separator whatever culture the machine runs in.
    /// </summary>
    static string At(string command, Vector3 p) => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, p.x, p.y);
    /// <summary>
    /// The exact label text, spaces included: " x9" and "x10" differ by a leading space, and a
    /// used-up elixir shows "  --".
    /// </summary>
    string Count(string elixir) => Find(elixir + "Elixir").GetComponentInChildren<TextMeshProUGUI>().text;
    bool Shaking => Gui.ElixirMenu.GetComponent<DOTweenAnimation>().tween.IsPlaying();

    /// <summary>
    /// Reads the position before tapping, because the tap can destroy the sheep.
    /// </summary>
    Vector3 Tap(GameObject sheep) {
        var position = sheep.transform.position;
        Do(At("tap", position));
        return position;
    }

    // Chooses the elixir and taps the sheep: the sheep then nearest to that place, or the object made there.
    GameObject Give(string elixir, GameObject sheep, string madePrefab = null) {
        Do("set " + elixir + "Elixir true");
        var position = Tap(sheep);
        // The nearest sheep is looked up again because the given elixir may replace the tapped
        // object with a new one.
        return madePrefab == null ? Nearest(position) : Made(madePrefab).Single();
    }

    // How high the watched object went meanwhile; `seen` gathers the objects' names and the sheep's states.
    float Highest(float seconds, System.Func<GameObject> watched, HashSet<string> seen = null) {
        // Stays float.MinValue if the watched object never exists, so a "greater than" check on
        // the result fails.
        var top = float.MinValue;
        // 0.02 s steps, about 50 samples per second; anything living between two samples is never
        // seen.
        for (var t = 0f; t < seconds; t += 0.02f) {
            Run(0.02f);
            // `watched` may return null once the object is destroyed; the height already reached
            // is kept.
            top = watched() == null ? top : Mathf.Max(top, watched().transform.position.y);
            seen?.UnionWith(Object.FindObjectsOfType<Transform>().Select(o => o.name).Concat(Sheeps().Select(o => o.GetComponent<SheepAI>().GetState())));
        }
        return top;
    }

    void RunUntil(System.Func<bool> done, float limit = 10) {
        // Checks before each step, so an already true condition runs nothing. The assert after the
        // loop turns a timeout into a failure.
        for (var t = 0f; t < limit && !done(); t += 0.02f) {
            Run(0.02f);
        }
        Assert.True(done());
    }

    // A level, the mouse pointer resting in the middle of the screen (not scrolling the camera).
    void Level() {
        Start("Level2");
        Do("mouse 640 360");
    }

    [Fact]
    public void AbilityMenuGivesItsElixirOnceInAWhileThenGoesToItsLevel() {
        // Unlocked first so the selection menu lets LoadLevel start it; the ability menu comes
        // before the level itself.
        PlaySettings.SetLevelUnlocked("Level11");
        Start("LevelSelectionMenu");
        Run(0.1f);
        Do("click Level11 LoadLevel");
        Assert.Equal("PouTreeAbilityMenu", Scene);
        Run(8);
        // The first sheep in the zone dropped one tree and walked on: walking again in the zone, no Pou again.
        var tree = Made("pouTree").Single();
        Assert.True(tree.transform.position.x < AbilityMenuScene.ZoneX - 0.5f);
        Assert.True(tree.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Contains(Sheeps("walking"), s => s.transform.position.x > AbilityMenuScene.ZoneX);

        Do("click PouTreeAbilityMenu RestartAbilityMenuAnimation");
        Assert.Equal("PouTreeAbilityMenu", Scene);
        Assert.Empty(Made("pouTree"));
        Do("click PouTreeAbilityMenu GoToNextLevel");
        Assert.Equal("Level11", Scene);
        // The temporary key pointing at the level after the menu is removed once it is used.
        Assert.False(PlaySettings.HasKey("Tmp.NextSceneAfterAbilityMenu"));
    }

    [Fact]
    public void TappingASheepGivesTheChosenElixirAndCountsIt() {
        Level();
        var properties = Find("LevelProperties").GetComponent<LevelProperties>();
        (properties.nbBubbleElixir, properties.nbBigCandyElixir) = (0, 1);
        Run(6);
        Assert.False(Find("BubbleElixir").activeSelf);
        Assert.Equal("x10", Count("Stone"));

        var sheep = Leading();
        // No elixir is chosen yet, so this tap shakes the menu and plays NoMoreElixir instead of
        // giving anything.
        Tap(sheep);
        Assert.True(Shaking);
        Assert.NotNull(Find("AudioObject NoMoreElixir"));
        Give("Stone", sheep, "stoneSheep");
        Assert.Equal(" x9", Count("Stone"));
        // Unity's == reports a destroyed object as null: the stone replaced the sheep.
        Assert.True(sheep == null);

        // Twice on the same sheep within TimeBetweenTwoElixir: one jump counted; once more later: counted again.
        var jumper = Give("Jump", Leading());
        // Choosing Jump turns the Stone toggle off; one elixir is chosen at a time.
        Assert.False(Gui.toggleStoneElixir.isOn);
        Tap(jumper);
        Assert.Equal(" x9", Count("Jump"));
        Run(1);
        // Looked up again near the jumper, since the jump may have replaced the object.
        Tap(Nearest(jumper.transform.position));
        Assert.Equal(" x8", Count("Jump"));

        Run(1.5f);
        Give("BigCandy", Leading(), "bigcandySheep");
        // With the only big candy used, the toggle turns off, becomes non-interactable and ignores
        // being set again.
        Assert.Equal("  --", Count("BigCandy"));
        Assert.False(Gui.toggleBigCandyElixir.isOn || Gui.toggleBigCandyElixir.interactable);
        Do("set BigCandyElixir true");
        Assert.False(Gui.toggleBigCandyElixir.isOn);
        Run(1);
        Tap(Leading());
        Assert.True(Shaking);
        // Skip(1) being empty means at most one big candy stone exists: the last tap made none.
        Assert.Empty(Made("bigcandySheep").Skip(1));
    }

    [Fact]
    public void ExplosionStoneBigCandyAndBubbleShowTheirEffects() {
        // The sheep explodes: gone, its neighbours pushed away, the camera shaken.
        Level();
        // Needs at least four walking sheep so that row[1] to row[3] exist.
        Run(19);
        var row = Sheeps("walking").OrderBy(s => s.transform.position.x).ToList();
        var (floorY, before, after) = (row[2].transform.position.y, row[1].transform.position.x, row[3].transform.position.x);
        var (count, rest) = (Sheeps().Count, Camera.main.transform.position);
        Give("Explosion", row[2], "explosion6Sheep");
        // The exploding sheep is removed and nothing replaces it.
        Assert.Equal(count - 1, Sheeps().Count);
        var shaken = 0f;
        for (var t = 0f; t < 1; t += 0.02f) {
            Run(0.02f);
            shaken = Mathf.Max(shaken, (Camera.main.transform.position - rest).magnitude);
        }
        Assert.True(shaken > 0.5f);
        // The shake has to end back within 0.05 of the rest position, not just start.
        Assert.True((Camera.main.transform.position - rest).magnitude < 0.05f);
        Assert.Empty(Made("explosion6Sheep"));
        // The neighbours are looked up near where they stood and must have moved more than 1 unit
        // outward.
        Assert.True(Nearest(new Vector3(before, floorY)).transform.position.x < before - 1);
        Assert.True(Nearest(new Vector3(after, floorY)).transform.position.x > after + 1);

        // Stone and big candy: blocks of terrain; the sheep behind turn back at the stone.
        Level();
        Run(6);
        var stone = Give("Stone", Leading(), "stoneSheep");
        Assert.Equal(LayerMask.NameToLayer("Terrain"), stone.layer);
        Run(8);
        // No sheep got past the stone: every one is at least 0.5 to its left.
        Assert.All(Sheeps(), s => Assert.True(s.transform.position.x < stone.transform.position.x - 0.5f));
        var candy = Give("BigCandy", Sheeps("walking").First(), "bigcandySheep");
        Assert.Equal(LayerMask.NameToLayer("Terrain"), candy.layer);

        // Under the ledge, a bubble floats up, bumps into it and pops: the sheep falls back to the floor and walks.
        Level();
        Run(20);
        var last = Sheeps("walking").OrderBy(s => s.transform.position.x).First();
        floorY = last.transform.position.y;
        // Give returns the sheep nearest the tap, which is the new bubble-state sheep.
        Assert.Equal("bubble", Give("Bubble", last).GetComponent<SheepAI>().GetState());
        // FirstOrDefault gives null once the bubble pops; Highest keeps the top already reached.
        Assert.True(Highest(1, () => Made("bubbleSheep").FirstOrDefault()) > floorY + 0.4f);
        Run(1.5f);
        Assert.Empty(Made("bubbleSheep"));
        var popped = Nearest(new Vector3(last.transform.position.x, floorY));
        Assert.Equal("walking", popped.GetComponent<SheepAI>().GetState());
        // Compared to one decimal place.
        Assert.Equal(floorY, popped.transform.position.y, 1);

        // In the open, a bubble rises past the sheep walking into it.
        Level();
        // floorY still holds the floor height measured in the previous part of this test.
        Run(18.4f);
        var bubble = Give("Bubble", Leading());
        // The extra sheep starts 1 unit right of the bubble, facing left (-1), so it walks into
        // it.
        GM.CreateSheep("walking", bubble.transform.position + Vector3.right, -1, Quaternion.identity);
        Assert.True(Highest(2, () => Made("bubbleSheep").FirstOrDefault()) > floorY + 2);

        // Given Throw in mid-air, it becomes one falling sheep.
        Give("Throw", Made("bubbleSheep").Single());
        Run(0.1f);
        Assert.Single(Sheeps("falling"));
        // Turning a bubble sheep in mid-air into a thrown one must not log an exception.
        Assert.DoesNotContain(Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void ThrowingAndJumpingSheepInTheirAbilityMenus() {
        // The first sheep in the zone throws the next one: it climbs on it, falls on its top, flies over the wall.
        Start("ThrowingAbilityMenu");
        Run(5.5f);
        var thrower = Sheeps("throwing").Single();
        var seen = new HashSet<string>();
        // A watched object that is always null makes Highest only step time and fill `seen`; its
        // result is ignored.
        Highest(5, () => null, seen);
        Assert.Contains("smalljumping", seen);
        Run(2);
        Assert.Contains(Sheeps(), s => s.transform.position.x > AbilityMenuScene.WallX + 1);
        // The same thrower is still throwing, so throwing did not replace it.
        Assert.Equal(thrower, Sheeps("throwing").Single());

        // Jump: smoke on the floor, then a jump forward over the wall.
        Start("JumpingAbilityMenu");
        Run(4.5f);
        Assert.Single(Sheeps());
        seen.Clear();
        var top = Highest(2, () => Sheeps().OrderByDescending(s => s.transform.position.x).First(), seen);
        Assert.Contains("SmokeFloor(Clone)", seen);
        Assert.True(top > AbilityMenuScene.FloorTop + 2);
        Assert.True(Sheeps().Max(s => s.transform.position.x) > AbilityMenuScene.WallX + 1);
    }

    [Fact]
    public void HealthUpRevivesAndAirFlowsCarryTheirSheep() {
        Level();
        Run(6);
        // HealthUp: a dead sheep on its way brings a happy angel down to it, and it walks again.
        var row = Sheeps("walking").OrderByDescending(s => s.transform.position.x).ToList();
        var healer = Give("HealthUp", row[1]);
        Assert.Equal(healer.transform, Made("healthUpPowerUp").Single().transform.parent);
        // ChangeSheepState returns the new dead object; the old reference no longer stands for the
        // sheep.
        var dead = GM.ChangeSheepState("dead", row[0]);
        var count = Sheeps().Count;
        Run(3);
        Assert.Equal("DeadSheepWillRaiseUp", dead.tag);
        Assert.NotEmpty(Made("happyAngelSheep"));
        Run(6);
        Assert.True(dead == null);
        Assert.Empty(Made("happyAngelSheep"));
        // The count taken after the death goes up by one when the angel brings the sheep back.
        Assert.Equal(count + 1, Sheeps().Count);

        // Air flows: the propulsor follows its sheep, which its wind carries up or forward.
        Level();
        Run(6);
        var flying = Give("AirFlowTop", Leading());
        var y = flying.transform.position.y;
        Run(1);
        var propulsor = Made("propulsor").Single();
        // Vector3.Equals compares components exactly, so the propulsor sits exactly on its sheep.
        Assert.Equal(flying.transform.position, propulsor.transform.position);
        Assert.True(flying.transform.position.y > y + 1);
        Run(4);
        Assert.True(flying == null && propulsor == null);
        var horizontal = Give("AirFlowHorizontal", Leading());
        var x = horizontal.transform.position.x;
        Run(1);
        // `y` is the first flying sheep's starting height; the horizontal flight must not drop
        // more than 0.1 below it.
        Assert.True(horizontal.transform.position.x > x + 1 && horizontal.transform.position.y > y - 0.1f);
        Assert.Equal(horizontal.transform.position, Made("propulsor").Single().transform.position);
    }

    [Fact]
    public void LongPressStopsTimeToPickASheepAndGivesItOnLift() {
        Level();
        Run(19);
        var row = Sheeps("walking").OrderBy(s => s.transform.position.x).ToList();
        var (first, second) = (row[1], row[2]);
        // The three commands run in one Do: choose, press on the first sheep, then hold 1.5 s.
        Do("set StoneElixir true", At("down", first.transform.position), "wait 1.5");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("SelectionCamera").activeSelf);
        Assert.True(Gui.TargetIndicator.activeSelf);
        // The sheep under the pointer is fully opaque and the others dimmed to 0.25; the values
        // are compared exactly.
        Assert.Equal(1, GM.GetSpriteRenderer(first).color.a);
        Assert.Equal(0.25f, GM.GetSpriteRenderer(second).color.a);

        Do(At("move", second.transform.position));
        Assert.Equal(0.25f, GM.GetSpriteRenderer(first).color.a);
        Assert.Equal(1, GM.GetSpriteRenderer(second).color.a);
        Do(At("up", second.transform.position));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("SelectionCamera").activeSelf);
        // The elixir goes to the sheep under the pointer at release, not to the one first pressed.
        Assert.True(second == null);
        Assert.Single(Made("stoneSheep"));
        Assert.Equal(" x9", Count("Stone"));
    }

    [Fact]
    public void ElectricityAndPunchKillTheWolf() {
        // A sheep carrying electricity (kept from state to state) jumps onto the wolf's ledge: the wolf touching it dies.
        Level();
        Run(20);
        var sheep = Leading();
        // Unlike Stone, Electricity keeps the same sheep object, so its power-up can stay parented
        // across state changes.
        Assert.Equal(sheep, Give("Electricity", sheep));
        var electricity = Made("electricityPowerUp").Single();
        Assert.Equal(sheep.transform, electricity.transform.parent);
        Assert.Equal("PowerUp", electricity.tag);
        RunUntil(() => Leading().transform.position.x > 3.4f);
        var seen = new HashSet<string>();
        Give("Jump", Leading());
        Highest(7, () => null, seen);
        Assert.Contains("ElectricityExplosion(Clone)", seen);
        Assert.Contains("DyingWolf(Clone)", seen);
        Assert.True(electricity.transform.parent.position.y > LevelExtras.WolfLedgeTop);

        // A sheep jumping onto the wolf's ledge (the wolf far from its edge) punches as it lands: the wolf meets its fist.
        Level();
        Run(20);
        // The narrow x window needs the 0.02 s steps; up to 40 s is allowed for the wolf to be far
        // enough right at the same time.
        RunUntil(() => Leading().transform.position.x > 3.35f && Leading().transform.position.x < 3.45f
            && Object.FindObjectOfType<WolfAI>().transform.position.x > 11.5f, 40);
        Give("Jump", Leading());
        GameObject landed = null;
        // Assigned inside the condition so the sheep that met it is kept.
        RunUntil(() => (landed = Sheeps().FirstOrDefault(s => s.transform.position.y > LevelExtras.WolfLedgeTop
            && s.GetComponent<WalkingCharacter>().FloorUnderFoot)) != null);
        seen.Clear();
        var puncher = Give("Punching", landed);
        Assert.Equal("punching", puncher.GetComponent<SheepAI>().GetState());
        Highest(5, () => null, seen);
        Assert.Contains("DyingWolf(Clone)", seen);
    }
}

/*
 * Plays the generic level Level2 through the TestGame harness and checks the enclosure, walking
 * and falling rules, the killing zones, the maytang flower, the success and failed menus, pause,
 * kill-all, fast forward, help, the timer and the level's sounds. Most tests start the level, add
 * sheep with CreateSheep at chosen positions, advance simulated time and assert on sheep states,
 * positions, LevelState counts, GUI texts and stored PlaySettings. Sheep are followed by SheepID
 * through ById, which gives null once the sheep is gone. StartEmpty empties the enclosure, so the
 * only sheep are the placed one and those the test creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Playing a level (jobs 7-12) and its sound triggers (job 24), in the example's generic level "Level2".
public class LevelTests : TestGame {
    /// <summary>
    /// Calls FindGameManagerObject on every use, so it follows the scene Start loaded most
    /// recently.
    /// </summary>
    static GameManager GM { get { return GameManager.FindGameManagerObject(); } }
    InGameGUIController Gui { get { return Find("InGameGUI").GetComponent<InGameGUIController>(); } }
    LevelState State { get { return Find("InGameGUI").GetComponent<GameRulesController>().GetLevelState(); } }
    /// <summary>
    /// A new list on each call, holding the sheep that exist at that moment.
    /// </summary>
    static List<GameObject> Sheep() { return GM.GetSheeps().ToList(); }
    static string StateOf(GameObject sheep) { return sheep.GetComponent<SheepAI>().GetState(); }
    static int Id(GameObject sheep) { return sheep.GetComponent<SheepAI>().Properties.SheepID; }
    static GameObject ById(int id) { return Sheep().FirstOrDefault(s => Id(s) == id); }
    /// <summary>
    /// FindObjectOfType's result, or null when no such object exists; checks such as
    /// One&lt;SheepExitController&gt;() != null rely on that.
    /// </summary>
    static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    string Text(string name) { return Find(name).GetComponent<TextMeshProUGUI>().text; }

    /// <summary>
    /// Returns the object; callers wrap it in Id to follow the sheep by ID.
    /// </summary>
    static GameObject NewSheep(string state, float x, float y, int direction = 1) {
        return GM.CreateSheep(state, new Vector3(x, y, 0), direction, Quaternion.identity);
    }

    // The level without the enclosure's sheep (set before its first frame).
    void StartEmpty() {
        Start("Level2");
        Find("SheepEnclosure").GetComponent<SheepEnclosureController>().numberOfSheep = 0;
    }

    /// <summary>
    /// Advances 0.1 s per step until the condition holds or the seconds are used, then returns the
    /// condition's last value.
    /// </summary>
    bool RunUntil(Func<bool> condition, float seconds) {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) {
            Run(0.1f);
        }
        return condition();
    }

    // Job 7.
    [Fact]
    public void TheEnclosureReleasesItsSheepOneAfterTheOtherAndEachCountsInTheGauge() {
        Start("Level2");
        Run(0.1f);
        // Six sheep: PlacedSheep and the five penned left of x -10.
        Assert.Equal(6, Sheep().Count);
        Assert.Contains(Find("PlacedSheep"), Sheep());
        Assert.Equal(6, Gui.gaugeController.MaxValue);
        // Sorted by x from the highest, so the first is the rightmost, and only that one is
        // walking 1.3 s later.
        var penned = Sheep().Where(s => s.transform.position.x < -10).OrderByDescending(s => s.transform.position.x).ToList();
        Assert.Equal(5, penned.Count);
        Assert.All(penned, s => Assert.Equal("waiting", StateOf(s)));
        var ids = penned.Select(Id).ToList();
        Run(1.3f);
        Assert.Equal(new[] { "walking", "waiting", "waiting", "waiting", "waiting" }, ids.Select(i => StateOf(ById(i))));
        Run(10);
        Assert.All(ids, i => Assert.True(ById(i).transform.position.x > -10));
    }

    [Fact]
    public void EnclosuresReleaseOneByOneOrWaitForTheSheepAheadToGo() {
        Start("Level2");
        var enclosure = Find("SheepEnclosure").GetComponent<SheepEnclosureController>();
        // Releasing one by one with three sheep gives four after 8 s: the three and the placed
        // sheep.
        enclosure.ReleaseOneByOne = true;
        enclosure.numberOfSheep = 3;
        Run(8);
        Assert.Equal(4, Sheep().Count);
        Start("Level2");
        // Found again, since the new Start loaded a fresh scene with its own enclosure.
        enclosure = Find("SheepEnclosure").GetComponent<SheepEnclosureController>();
        enclosure.RegularRepartition = false;
        enclosure.autoStartSheep = false;
        Run(0.1f);
        var penned = Sheep().Where(s => s.transform.position.x < -10).ToList();
        // Without regular spacing, the penned sheep lie between x -11.4 and -10.1.
        Assert.All(penned, s => Assert.InRange(s.transform.position.x, -12 + 0.6f, -12 + 1.9f));
        // Even with autoStartSheep off, all the sheep pass x -9.5 within 30 s.
        Assert.True(RunUntil(() => Sheep().All(s => s.transform.position.x > -9.5f), 30));
    }

    // Job 8.
    [Fact]
    public void ASheepTurnsAtAWallFallsOffALedgeAndWalksWhereItLands() {
        StartEmpty();
        // The sheep placed at x -13.2 faces left toward the wall; the sheep at x -1.2 and height
        // 0.3 walks right off the ledge.
        var turning = Id(NewSheep("walking", -13.2f, -1.5f, -1));
        var falling = Id(NewSheep("walking", -1.2f, 0.3f));
        Run(0.7f);
        Assert.Equal("falling", StateOf(ById(falling)));
        Run(3.8f);
        Assert.Equal(1, ById(turning).GetComponent<FlippableCharacter>().direction);
        Assert.Equal("walking", StateOf(ById(falling)));
        Assert.InRange(ById(falling).transform.position.y, -1.6f, -1.4f);
        var x = ById(falling).transform.position.x;
        Run(1);
        // It keeps walking right after landing, more than 0.3 units in a second.
        Assert.True(ById(falling).transform.position.x > x + 0.3f);
    }

    [Fact]
    public void ASheepWaitsBehindAnotherAndSlowsDownInASlowDownZone() {
        StartEmpty();
        // Placed 0.6 units behind the first sheep, the second sheep must wait; the third starts in
        // the slow-down zone.
        var ahead = Id(NewSheep("walking", 0.3f, -1.5f));
        var behind = Id(NewSheep("walking", -0.3f, -1.5f));
        var slowed = Id(NewSheep("walking", 4.8f, -1.5f));
        Run(0.5f);
        Assert.Equal("waiting", StateOf(ById(behind)));
        Assert.Equal("walking", StateOf(ById(ahead)));
        var x = ById(ahead).transform.position.x;
        var slowedX = ById(slowed).transform.position.x;
        Run(2);
        // Compared to one decimal place, the free sheep moves about 1 unit in 2 s and the slowed
        // sheep about 0.2.
        Assert.Equal(1, ById(ahead).transform.position.x - x, 1);
        Assert.Equal(0.2f, ById(slowed).transform.position.x - slowedX, 1);
    }

    [Fact]
    public void AFallTooHighKillsAndLeavingTheLevelIsALoss() {
        StartEmpty();
        // Kept as an object: Unity's bool conversion makes Assert.False pass once the sheep is
        // destroyed after leaving the level.
        var lost = NewSheep("falling", 16.5f, 0);
        var high = Id(NewSheep("falling", 2.5f, 6.5f));
        Run(2.5f);
        Assert.False(lost);
        Assert.Null(ById(high));
        // Two deaths: the sheep that left the level and the sheep that fell from 6.5.
        Assert.Equal(2, State.NbSheepKilled);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("DeadSheep"));
        var angel = One<AngelSheepController>().transform;
        var y = angel.position.y;
        Run(1);
        Assert.True(angel.position.y > y);
    }

    // Job 9.
    [Fact]
    public void WaterLavaAndTheBurnZoneKill() {
        StartEmpty();
        // One sheep falls into water at x 7.5, one into lava at x 11, and one walks from x -3.3
        // into the burn zone.
        var drowning = Id(NewSheep("falling", 7.5f, -3));
        var burning = Id(NewSheep("falling", 11, -3));
        var burnt = Id(NewSheep("walking", -3.3f, 0.3f));
        Assert.True(RunUntil(() => ById(drowning) == null, 2));
        Assert.NotNull(Find("WaterSplash(Clone)"));
        Assert.Null(ById(burning));
        Assert.True(RunUntil(() => ById(burnt) == null, 4));
        // Two burned bodies remain; after 4 s one is left, and 7 s later there are none.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BurnedDeadSheepController>().Length);
        Run(4);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BurnedDeadSheepController>());
        Run(7);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BurnedDeadSheepController>());
        Assert.Equal(3, State.NbSheepKilled);
    }

    [Fact]
    public void TheMaytangFlowerEatsASheepThrowsFlowersAndGrowsBack() {
        StartEmpty();
        var eaten = Id(NewSheep("walking", -5, 0.3f));
        Assert.True(RunUntil(() => ById(eaten) == null, 4));
        Assert.Null(Find("MaytangFlower"));
        Assert.NotNull(Find("MaytangFlowerEating(Clone)"));
        Run(3.1f);
        Assert.NotNull(Find("MaytangFlower(Clone)"));
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.name.StartsWith("Flower")));
        Assert.Equal(1, State.NbSheepKilled);

        // More flowers than flower prefabs: each prefab may be thrown.
        GM.ThrowFlowers(Vector3.zero, Vector2.up, 12);
        var thrown = UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Select(b => b.name).Where(n => n.StartsWith("Flower"));
        Assert.Equal(3, thrown.Distinct().Count());
    }

    // Jobs 10 and 11: sheep left alone reach the door.
    [Fact]
    public void SheepLeftAloneExitAndTheSuccessMenuGivesTheirStars() {
        SL.SetLanguage("en");
        Start("Level2");
        // The exit controller shows that a sheep reached the door; at that moment the gauge reads
        // 1 and the door's desintegration is 0.
        Assert.True(RunUntil(() => One<SheepExitController>() != null, 60));
        Assert.Equal(1, Gui.gaugeController.CurrentValue);
        Assert.Equal(0, Find("LevelExit").GetComponent<_2dxFX_DesintegrationFX>().Desintegration, 2);
        Run(1.1f);
        Assert.Null(One<SheepExitController>());
        Assert.True(RunUntil(() => Find("SuccessMenu(Clone)") != null, 60));
        // All six sheep saved; three are needed and the other three count as extra, which the
        // success menu shows.
        Assert.Equal(6, State.NbSavedSheep);
        Run(3);
        Assert.True(Find("YellowStar3").activeSelf);
        Assert.Equal(3, PlaySettings.GetLevelStars("Level2"));
        Assert.True(PlaySettings.IsLevelUnlocked("Level3"));
        Assert.True(Find("NoSacrified").activeSelf);
        Assert.Equal("+3 extra sheep saved", Text("ExtraSavedCount"));
        Assert.Equal("3 sheep to save", Text("SavedCount"));
        // The next callback loads JumpingAbilityMenu.
        Do("click SuccessMenu(Clone) CallNextCallBack");
        Assert.Equal("JumpingAbilityMenu", Scene);
    }

    [Fact]
    public void SheepJumpingIntoTheWaterEndInTheFailedMenu() {
        SL.SetLanguage("en");
        Start("Level2");
        Run(0.1f);
        // The jump elixir is chosen once; each sheep is tapped a single time, tracked by ID in
        // jumped, when it is between x -0.5 and 0.4.
        Do("set JumpElixir true");
        var jumped = new HashSet<int>();
        RunUntil(() => {
            foreach (var sheep in Sheep().Where(s => !jumped.Contains(Id(s)) && s.transform.position.x > -0.5f && s.transform.position.x < 0.4f)) {
                jumped.Add(Id(sheep));
                var p = sheep.transform.position;
                Do(FormattableString.Invariant($"tap {p.x} {p.y}"));
            }
            return Find("FailedMenu(Clone)") != null;
        }, 90);
        Assert.Equal("x6", Text("LostCount"));
        Assert.Equal("x0", Text("SavedCount"));
        Assert.Equal("Save at least 3 sheep to pass the level!", Text("Advice"));
        Assert.Equal(" x4", Find("JumpElixir").GetComponentInChildren<TextMeshProUGUI>().text);
        Do("click FailedMenu(Clone) CallRestartCallBack");
        Assert.Equal("Level2", Scene);
        Assert.Null(Find("FailedMenu(Clone)"));
    }

    // Job 12.
    [Fact]
    public void PauseStopsTimeAndItsMenuResumesOrQuits() {
        Start("Level2");
        Run(2);
        Do("set PauseToggle true");
        Assert.Equal(0, Time.timeScale);
        // While paused, the toggle's first child image is fully transparent.
        Assert.Equal(0, Find("PauseToggle").transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color.a);
        // The frontmost sheep's x does not change over 2 s of play while time is stopped.
        var x = Sheep().Max(s => s.transform.position.x);
        Run(2);
        Assert.Equal(x, Sheep().Max(s => s.transform.position.x));
        Assert.True(Find("KillAll").activeSelf);
        Do("click PauseMenu(Clone) CallUnPauseCallBack");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("PauseMenuPlaceholder").activeSelf);
        // Quitting loads LanguageMenu, sets timeScale back to 1 and writes a log line containing
        // "Fail".
        Do("set PauseToggle true", "click PauseMenu(Clone) CallQuitCallBack");
        Assert.Equal("LanguageMenu", Scene); // the main menu, that asks first for a language
        Assert.Equal(1, Time.timeScale);
        Assert.Contains(Log, line => line.Contains("Fail"));
    }

    [Fact]
    public void KillAllExplodesEverySheep() {
        Start("Level2");
        Run(1);
        // Kill-all from the pause menu restores time and leads to the failed menu with all six
        // sheep killed.
        Do("set PauseToggle true", "click PauseMenu(Clone) CallKillAllCallBack");
        Assert.Equal(1, Time.timeScale);
        Assert.True(RunUntil(() => Find("FailedMenu(Clone)") != null, 5));
        Assert.Equal(6, State.NbSheepKilled);
    }

    [Fact]
    public void FastForwardRunsTheSheepToTheEndAndBack() {
        Start("Level2");
        Run(3);
        Do("set FastForwardToggle true");
        Run(0.2f);
        Assert.True(Find("FastForwardIndicator").activeSelf);
        Assert.All(Sheep(), s => Assert.Equal("runningtoend", StateOf(s)));
        Do("set FastForwardToggle false");
        Run(0.2f);
        Assert.False(Find("FastForwardIndicator").activeSelf);
        Assert.Contains(Sheep(), s => StateOf(s) == "walking");
        Assert.DoesNotContain(Sheep(), s => StateOf(s) == "runningtoend");
    }

    [Fact]
    public void HelpPausesTheGameAndTheTimerCountsDown() {
        Start("Level2");
        // A 65 s limit set before the first frame reads "01:03" after 1.5 s of play.
        Find("LevelProperties").GetComponent<LevelProperties>().timeLimitInSeconds = 65;
        var ended = false;
        Find("Timer").GetComponent<TimerCountdownController>().TimerEnded += () => ended = true;
        Run(1.5f);
        Assert.Equal("01:03", Text("TimerText"));
        Do("set HelpToggle true");
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(Find("Help(Clone)"));
        Do("click InGameGUI CloseHelp");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("HelpMenu").activeSelf);
        Do("set StoneElixir true");
        // With the stone elixir chosen, its button's first child sits at local y 0.2.
        Assert.Equal(0.2f, Find("StoneElixir").transform.GetChild(0).localPosition.y, 3);
        // Another 64 s runs the timer out; the event fires and the text shows the French message.
        Run(64);
        Assert.True(ended);
        Assert.Equal("Temps écoulé", Text("TimerText"));
    }

    // Job 24.
    [Fact]
    public void TheLevelsMusicAmbienceAndDoorSoundsPlay() {
        Start("Level2");
        Run(0.1f);
        Assert.True(AudioController.DoesInstanceExist());
        var music = AudioController.GetCurrentMusic();
        Assert.Equal("Music.Level", music.audioID);
        Assert.NotNull(Find("AudioObject Ambience.Meadow"));
        Assert.True(RunUntil(() => Find("AudioObject LevelExitBell") != null, 60));
        Do("set PauseToggle true", "click PauseMenu(Clone) CallRestartCallBack");
        Run(0.1f);
        // After a restart from the pause menu, the music object is the same one and it is still
        // playing.
        Assert.Same(music, AudioController.GetCurrentMusic());
        Assert.True(music.IsPlaying());
    }
}

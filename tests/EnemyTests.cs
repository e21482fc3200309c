/*
 * Starts scenes through the TestGame harness, sets up enemies, sheep and settings, then advances
 * simulated time in small steps and asserts on game state, found objects and stored PlaySettings
 * keys. The covered subjects are ledge wolves, bats in Level1, the carried-over counts of
 * Level1-Anim1, the Anim1 intro, the bad guy's speech bubble, the cage with the unknown zone, and
 * the water tiles' effect. Sheep are kept as SheepIDs and looked up again at each check, so a
 * check reads whichever sheep has that ID at that moment and gets null once none has it. Each test
 * or test section calls Start first, which gives it a fresh scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// Enemies and special levels (jobs 16-21) and the water tiles' effect (job 26).
public class EnemyTests : TestGame {
    /// <summary>
    /// Calls FindGameManagerObject on every use rather than keeping a result, so it follows the
    /// scene that Start loaded most recently.
    /// </summary>
    static GameManager GM => GameManager.FindGameManagerObject();
    /// <summary>
    /// Read through the InGameGUI object's GameRulesController on each use, so the counts come from
    /// the current scene.
    /// </summary>
    LevelState State => Find("InGameGUI").GetComponent<GameRulesController>().GetLevelState();
    static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();
    /// <summary>
    /// Returns null when no sheep has the ID, for example after it died. StateOf then yields null
    /// through ?., so a comparison such as == "waiting" is simply false.
    /// </summary>
    static GameObject ById(int id) => GM.GetSheeps().FirstOrDefault(s => s.GetComponent<SheepAI>().Properties.SheepID == id);
    static string StateOf(int id) => ById(id)?.GetComponent<SheepAI>().GetState();
    /// <summary>
    /// The wolf right of x 6. Single throws unless exactly one wolf matches, so each use also
    /// checks that there is one such wolf.
    /// </summary>
    static WolfAI LedgeWolf => All<WolfAI>().Single(w => w.transform.position.x > 6);
    string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Returns the new sheep's ID rather than its object, for use with ById and StateOf.
    /// </summary>
    static int NewSheep(string state, float x, float y, int direction = 1) {
        return GM.CreateSheep(state, new Vector3(x, y, 0), direction, Quaternion.identity).GetComponent<SheepAI>().Properties.SheepID;
    }

    void Tap(Vector3 p) {
        Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
    }

    /// <summary>
    /// Advances 0.1 s at a time and calls watch after each step. It stops as soon as the condition
    /// holds or the time is used up, so 6 seconds allows about 60 steps. It returns the condition's
    /// last value for the caller to assert.
    /// </summary>
    bool RunUntil(Func<bool> condition, float seconds, Action watch = null) {
        for (float t = 0; t < seconds && !condition(); t += 0.1f) {
            Run(0.1f);
            watch?.Invoke();
        }
        return condition();
    }

    // The generic level without its enclosure's sheep; the pointer in the middle of the screen (no edge scrolling).
    void StartLevel(string scene = "Level2") {
        Start(scene);
        Find("SheepEnclosure").GetComponent<SheepEnclosureController>().numberOfSheep = 0;
        Do("mouse 640 360");
    }

    // Job 16.
    [Fact]
    public void WolvesSeeSheepRunKillPatrolFallAndScareSheep() {
        // A sheep walking up behind the ledge's wolf sees it, runs back and waits on the ledge.
        StartLevel();
        // Placed 2.5 units left of the wolf, facing right, so it walks toward the wolf from
        // behind.
        var scared = NewSheep("walking", LevelExtras.WolfX - 2.5f, 0.5f);
        var seen = new List<string>();
        // Appends "state:direction" only when it differs from the last entry, so the list holds
        // the changes rather than every step: many "walking:1" steps give one entry.
        Action watch = () => {
            var now = StateOf(scared) + ":" + ById(scared).GetComponent<FlippableCharacter>().direction;
            if (seen.Count == 0 || seen[seen.Count - 1] != now) {
                seen.Add(now);
            }
        };
        Assert.True(RunUntil(() => StateOf(scared) == "waiting", 6, watch));
        // Exactly three phases: walking right, running back left, then waiting facing right again.
        Assert.Equal(new[] { "walking:1", "running:-1", "waiting:1" }, seen);
        Assert.True(ById(scared).transform.position.y > LevelExtras.WolfLedgeTop);

        // Turned, the waiting wolf sees the sheep walking away in front of it, runs and kills it.
        StartLevel();
        // Facing left, the wolf looks at the sheep placed 3 units to its left, which walks further
        // left, away from it.
        LedgeWolf.GetComponent<FlippableCharacter>().SetDirection(-1);
        var victim = NewSheep("walking", LevelExtras.WolfX - 3, 0.5f, -1);
        Assert.True(RunUntil(() => ById(victim) == null, 1.5f));
        Assert.Equal("killing", LedgeWolf.State);
        // The killed sheep leaves exactly one bloody body and is counted once.
        Assert.Single(All<BloodlyDeadSheepController>());
        Assert.Equal(1, State.NbSheepKilled);
        Run(0.02f);
        // The angel's height is taken now and must have grown by the time the wolf waits again, so
        // it rises.
        var angel = All<AngelSheepController>().Single().transform;
        var y = angel.position.y;
        Assert.True(RunUntil(() => LedgeWolf.State == "waiting", 1.2f));
        Assert.True(angel.position.y > y);

        // It walks a round after its seconds, and waits again after its distance.
        Assert.True(RunUntil(() => LedgeWolf.State == "walking", 4.5f));
        Assert.True(RunUntil(() => LedgeWolf.State == "waiting", 3.5f));

        // A running wolf off the ledge's edge falls, lands below and waits.
        LedgeWolf.GetComponent<FlippableCharacter>().SetDirection(-1);
        // Forced to run while facing left, toward the ledge's edge; the 0.02 s step lets the new
        // state begin.
        GM.ChangeEnemyState("running", LedgeWolf.gameObject);
        Run(0.02f);
        Assert.True(RunUntil(() => LedgeWolf.State == "falling", 2));
        Assert.True(RunUntil(() => LedgeWolf.State == "waiting", 3));
        // Below y -4 means it landed on the lower ground, not back on the ledge.
        Assert.True(LedgeWolf.transform.position.y < -4);

        // Walking its round in the water beside the divider, it sees no sheep: it stays one wolf.
        Assert.True(RunUntil(() => LedgeWolf.State == "walking", 5));
        Run(0.5f);
        Assert.Single(All<WolfAI>());

        // A hard hit kills it.
        LedgeWolf.transform.position += Vector3.up;
        LedgeWolf.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -20);
        Run(0.2f);
        Assert.NotNull(Find("DyingWolf(Clone)"));

        // Two sheep coming into a waiting, then a walking, wolf's sight in the same step make one running wolf.
        foreach (var state in new[] { "waiting", "walking" }) {
            // Each pass of the loop uses a fresh level, so the waiting case and the walking case
            // do not affect each other.
            StartLevel();
            LedgeWolf.GetComponent<FlippableCharacter>().SetDirection(-1);
            GM.ChangeEnemyState(state, LedgeWolf.gameObject);
            Run(0.02f);
            // Both sheep are created between the same two steps, 2 and 2.5 units from the wolf, so
            // they come into its sight in one update.
            NewSheep("waiting", LevelExtras.WolfX - 2, 0.5f);
            NewSheep("waiting", LevelExtras.WolfX - 2.5f, 0.5f);
            Run(0.02f);
            Assert.Equal("running", LedgeWolf.State);
        }
    }

    // Job 17.
    [Fact]
    public void TappedBatsFreeTheirSheepAndTheLevelEndsInLevel1Anim1() {
        Start("Level1");
        // The limit is set before the first Run, so it is used for this play. The later waits of 8
        // s and 12 s cover its running out and the change of scene.
        Find("LevelProperties").GetComponent<LevelProperties>().timeLimitInSeconds = 10;
        Do("mouse 640 360");
        Run(3.5f);
        var sky = Camera.main.backgroundColor;
        var centre = Camera.main.transform.position;
        // The bat nearest the camera's centre is on screen, where the tap lands.
        var bat = All<BatAI>().OrderBy(b => (b.transform.position - centre).sqrMagnitude).First();
        Tap(bat.transform.position);
        // Unity's == is true for a destroyed object, so this checks that the tap removed the bat.
        Assert.True(bat == null);
        Assert.NotNull(Find("HittingBat(Clone)"));
        Assert.NotNull(Find("Poof(Clone)"));
        // The freed sheep counts as saved and falls on its own.
        Assert.Equal(1, State.NbSavedSheep);
        Assert.Single(All<FallingSheepController>());
        Run(1);
        Assert.NotNull(Find("FlyingoutBat(Clone)"));
        Assert.NotEqual(sky, Camera.main.backgroundColor);

        // Time is up: the bats drop their sheep and fly out; short of the goal, Level1-Anim1 follows.
        Assert.True(RunUntil(() => All<FallingSheepController>().Length > 3, 8));
        Assert.True(Find("Clouds").GetComponent<ParticleSystem>().isPaused);
        Assert.True(RunUntil(() => Scene == "Level1-Anim1", 12));
        // The counts reach the next scene through the Tmp.LevelState keys: one saved sheep, and
        // SpecialScenes.NbBats sheep at the start.
        Assert.Equal(1, PlaySettings.GetInt("Tmp.LevelState.NbSavedSheep"));
        Assert.Equal(SpecialScenes.NbBats, PlaySettings.GetInt("Tmp.LevelState.NbSheepAtStart"));

        // Fourteen bats tapped on screen, the camera still on the left, bring up the "more bats" sign.
        Start("Level1");
        Do("mouse 640 360");
        Run(3.5f);
        centre = Camera.main.transform.position;
        // Each pass taps the flying bat nearest the camera centre after checking it is within 8.8
        // units of it horizontally, then waits 0.5 s; 14 passes give 14 saved sheep.
        for (var i = 0; i < 14; i++) {
            var flying = All<BatAI>().Where(b => b.State == "flying").OrderBy(b => (b.transform.position - centre).sqrMagnitude).First();
            Assert.InRange(flying.transform.position.x, centre.x - 8.8f, centre.x + 8.8f);
            Tap(flying.transform.position);
            Run(0.5f);
        }
        Run(0.1f);
        Assert.Equal(14, State.NbSavedSheep);
        Assert.True(Find("ShowMoreBatSign").activeSelf);
    }

    // Job 18.
    [Fact]
    public void Level1Anim1DropsTheRemainingSheepWithTheCountsCarriedOver() {
        // Set before Start so the scene reads them: 10 at the start, 4 saved and 6 to save.
        PlaySettings.SetInt("Tmp.LevelState.NbSheepAtStart", 10);
        PlaySettings.SetInt("Tmp.LevelState.NbSavedSheep", 4);
        PlaySettings.SetInt("Tmp.LevelState.NbSheepToSave", 6);
        Start("Level1-Anim1");
        Do("mouse 640 360");
        Run(0.1f);
        // Six sheep appear, all falling, and the three counts are restored unchanged.
        Assert.Equal(6, GM.GetSheeps().Count());
        Assert.All(GM.GetSheeps(), s => Assert.Equal("falling", s.GetComponent<SheepAI>().GetState()));
        Assert.Equal(10, State.NbSheepAtStart);
        Assert.Equal(4, State.NbSavedSheep);
        Assert.Equal(6, State.NbSheepToSave);
        Run(7);
        Assert.All(GM.GetSheeps(), s => Assert.Contains(s.GetComponent<SheepAI>().GetState(), new[] { "walking", "waiting" }));
        // After 7 s every sheep stands on the floor, with y between -1.6 and -1.4, and none died.
        Assert.All(GM.GetSheeps(), s => Assert.InRange(s.transform.position.y, -1.6f, -1.4f));
        Assert.Equal(0, State.NbSheepKilled);
    }

    // Job 19.
    [Fact]
    public void TheIntroCountsSheepThenTurnsToColourAndStartsLevel1() {
        Start("Anim1");
        // A turnIntoGrayscale of 1 means the intro starts fully grey.
        Assert.Equal(1, All<UnityStandardAssets.ImageEffects.ImageEffectBase>().OfType<GrayscaleCustom>().Single().turnIntoGrayscale);
        Run(3);
        Assert.False(Camera.main.orthographic);
        // The camera has become a perspective camera with a field of view of 40, compared to one
        // decimal place.
        Assert.Equal(40, Camera.main.fieldOfView, 1);
        var fence = Find("CountingFence").GetComponent<FenceController>();
        // Once the fence has counted more than three sheep, some text under SheepCounter reads "3"
        // after 0.7 s.
        Assert.True(RunUntil(() => fence.actualSheepCount > 3, 13));
        Run(0.7f);
        Assert.Contains(Find("SheepCounter").GetComponentsInChildren<TextMeshProUGUI>(), t => t.text == "3");
        Assert.True(RunUntil(() => Scene == "Anim2", 6));

        Run(3);
        var grey = All<GrayscaleCustom>().Single().turnIntoGrayscale;
        // Partway through the fade the grey amount lies strictly between the ends, and every
        // sheep's alpha equals it to two decimals, so the sheep fade in step with the colour.
        Assert.InRange(grey, 0.1f, 0.9f);
        Assert.All(GM.GetSheeps(), s => Assert.Equal(grey, s.GetComponent<SpriteRenderer>().color.a, 2));
        Run(2.5f);
        Assert.Equal(0, All<GrayscaleCustom>().Single().turnIntoGrayscale);
        Assert.Null(Find("SheepEnclosure"));
        Assert.Empty(GM.GetSheeps());
        Assert.True(RunUntil(() => Scene == "Level1", 3));
    }

    // Job 20.
    [Fact]
    public void TheBadGuyStopsAndTalksInHisBubble() {
        // English is needed for the exact texts below. The finally block sets French again even
        // when an assertion fails, so later tests see fr.
        SL.SetLanguage("en");
        try {
            StartLevel("Level13");
            var bubble = Find("BubbleSpeech").GetComponent<BubbleSpeechController>();
            var fired = new List<int>();
            for (var i = 0; i < bubble.customCallback.Length; i++) {
                // The loop's i is one variable shared by every pass, so each listener keeps its
                // own copy n and records its own index.
                var n = i;
                bubble.customCallback[i].AddListener(data => fired.Add(n));
            }
            Assert.True(RunUntil(() => Find("BubbleSpeech").activeSelf, 8));
            Assert.Null(Find("BadGuy"));
            Assert.NotNull(Find("AcknowledgingBadGuy(Clone)"));
            Run(0.45f);
            // After 0.45 s only part of the text is typed, between 2 and 10 characters.
            Assert.InRange(Text("Text").Length, 2, 10);
            Assert.NotNull(Find("AudioObject TalkingTick"));
            // A click while the text is being typed shows the whole text within 0.2 s.
            Do("click BubbleSpeech NextMessage");
            Run(0.2f);
            Assert.Equal("Hum? Who goes there?", Text("Text"));
            Run(0.3f);
            Assert.True(Find("NextIndicator").activeSelf);

            // "||1" pauses a second (the last text stays), then types the next one by itself.
            Do("click BubbleSpeech NextMessage");
            Run(0.8f);
            Assert.Equal("Hum? Who goes there?", Text("Text"));
            Run(0.4f);
            Assert.StartsWith("Ti", Text("Text"));
            Do("click BubbleSpeech NextMessage");
            Run(0.2f);
            Assert.Equal("Time's up", Text("Text"));
            Do("click BubbleSpeech NextMessage");
            Run(0.4f);
            Assert.StartsWith("You", Text("Text"));
            Assert.NotNull(Find("DancingBadGuy(Clone)"));

            // "||loop" starts again from the first text.
            Do("click BubbleSpeech NextMessage");
            Run(0.2f);
            Do("click BubbleSpeech NextMessage");
            Run(0.3f);
            Assert.StartsWith("Hu", Text("Text"));
            // The callbacks fired in the order 0, 2, 3, 0; the loop back to the first text fires
            // callback 0 again.
            Assert.Equal(new[] { 0, 2, 3, 0 }, fired);
        }
        finally {
            SL.SetLanguage("fr");
        }
    }

    // Job 21.
    [Fact]
    public void ACageBreaksAfterItsHitsAndTheUnknownZoneTellsWhatEnters() {
        StartLevel();
        var cage = Find("Cage").GetComponent<CageController>();
        int hits = 0, broke = 0;
        // The listeners count hits and breaks and keep the object reported by the unknown zone, so
        // the asserts can check the events rather than only the cage's state.
        cage.OnCageHit[0].AddListener(data => hits++);
        cage.OnCageBroke[0].AddListener(data => broke++);
        GameObject entered = null;
        Find("UnknownZone").GetComponent<UnknownZoneController>().OnTriggerEnter[0].AddListener(data => entered = data.selectedObject);
        // A walking sheep placed 1.5 units left of the zone, so it walks into the zone while the
        // cage is hit.
        NewSheep("walking", LevelExtras.ZoneX - 1.5f, -1.5f);
        // Each pass drops a sheep 1.2 units above the cage and waits 1.3 s. After pass i there are
        // i hits and 3 - i left, so pass 2 gives 2 hits and 1 left, and pass 3 breaks the cage
        // once.
        for (var i = 1; i <= 3; i++) {
            NewSheep("falling", LevelExtras.CageX, LevelExtras.CageY + 1.2f);
            Run(1.3f);
            Assert.Equal(i, hits);
            Assert.Equal(3 - i, cage.NbHitToBreak);
        }
        Assert.Equal(1, broke);
        Assert.Null(Find("Cage"));
        Assert.Equal("Sheep", entered.tag);
        Assert.NotNull(Find("UnknownZoneSign"));
    }

    // Job 26.
    [Fact]
    public void WaterTilesGetTheWaterEffectWhenTheSettingsAllowIt() {
        Start("Level2");
        Run(0.1f);
        var tiles = Find("Water").GetComponentsInChildren<SpriteRenderer>();
        Assert.Equal(3, tiles.Length);
        // Every one of the three tiles carries the effect with EValue 0.6.
        Assert.All(tiles, t => Assert.Equal(0.6f, t.GetComponent<_2dxFX_WaterAndBackground>().EValue));
        // With the setting at 0, the restarted level's tiles get no effect component.
        PlaySettings.SetInt("Settings.Use2dxFXForWater", 0);
        Start("Level2");
        Run(0.1f);
        Assert.All(Find("Water").GetComponentsInChildren<SpriteRenderer>(), t => Assert.Null(t.GetComponent<_2dxFX_WaterAndBackground>()));
    }
}

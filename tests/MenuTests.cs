/*
 * Drives the menu, level-selection, settings and level scenes. Each test starts a scene, issues
 * typed commands, then checks the active scene name and the values saved in PlaySettings. Every
 * test gets a fresh engine and save folder from the base class, so saved progress exists only when
 * the test writes it, usually through SavedPlayer. Run advances game time so that scene start-up
 * code takes effect before Find or the asserts look at objects. Analytics checks read the Unity
 * log lines that the base class captures.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Menus and progress (JOBS 1, 2, 3, 5, 6) and analytics (JOBS 25), played through the example's commands.
public class MenuTests : TestGame {
    /// <summary>
    /// Seeds a returning player: language chosen, LastLevel set to Level5 and Level5 unlocked.
    /// Tests call it again after a reset or language change has cleared those keys.
    /// </summary>
    void SavedPlayer() {
        PlaySettings.SetString("Language", "en");
        PlaySettings.SetString("LastLevel", "Level5");
        PlaySettings.SetLevelUnlocked("Level5");
    }

    [Fact]
    public void FirstStartAsksTheLanguageThenPlaysTheIntroOrGoesToTheMainMenu() {
        // With no saved language, the main menu sends the player to the language menu once 0.1 s
        // of game time has run.
        Start("MainMenu");
        Run(0.1f);
        Assert.Equal("LanguageMenu", Scene);
        // On a first start, choosing a language goes straight to Anim1, stores the language and
        // saves Anim1 as LastLevel.
        Do("click LanguageMenu ChangeLanguage fr");
        Assert.Equal("Anim1", Scene);
        Assert.Equal("fr", PlaySettings.GetString("Language"));
        Assert.Equal("Anim1", PlaySettings.GetString("LastLevel"));
        // Keeps the French text so the English text later in the test can be compared with it.
        var french = SL.Translate("menu.success.saved");

        // The language is saved now, so the main menu stays where it is instead of redirecting.
        Start("MainMenu");
        Run(0.1f);
        Assert.Equal("MainMenu", Scene);
        Do("click MainMenu ChangeLanguage", "click LanguageMenu ChangeLanguage en");
        Assert.Equal("MainMenu", Scene);
        Assert.Equal("en", PlaySettings.GetString("Language"));
        Assert.Equal("{0} sheep to save", SL.Translate("menu.success.saved"));
        Assert.NotEqual(french, SL.Translate("menu.success.saved"));
    }

    [Fact]
    public void MainMenuOpensEachScreenResetsAndQuits() {
        SavedPlayer();
        // Each pair is a main-menu button command and the scene it should open; an unknown
        // SwitchScreen target leaves the player on MainMenu.
        var buttons = new[] {
            ("ResumeGame", "Level5"), ("LevelSelection", "LevelSelectionMenu"), ("LoadSettingsMenu", "SettingsMenu"),
            ("LoadPresentationMenu", "PresentationMenu"), ("SwitchScreen SettingsMenu", "SettingsMenu"),
            ("SwitchScreen NoSuchMenu", "MainMenu"),
        };
        foreach (var (button, scene) in buttons) {
            // MainMenu is restarted before every click so each button starts from the same scene.
            Start("MainMenu");
            Do("click MainMenu " + button);
            Assert.Equal(scene, Scene);
        }
        Start("MainMenu");
        Do("click MainMenu ChangeLanguage");
        Assert.Equal("LanguageMenu", Scene);
        // ChangeLanguage removes the language key and redirects, but progress such as LastLevel is
        // kept.
        Assert.False(PlaySettings.HasKey("Language"));
        Assert.Equal("Level5", PlaySettings.GetString("LastLevel"));

        SavedPlayer();
        Start("MainMenu");
        // ResetGame wipes LastLevel and unlocks as well as the language, which is why the next
        // scene is the language menu.
        Do("click MainMenu ResetGame");
        Assert.Equal("LanguageMenu", Scene);
        Assert.False(PlaySettings.HasKey("LastLevel"));
        Assert.False(PlaySettings.IsLevelUnlocked("Level5"));

        Start("MainMenu");
        // The quit click is expected to make Execute return false, and the quit shows up only as a
        // request flag on the engine host.
        Assert.False(Commands.Execute("click MainMenu QuitApp"));
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void LevelSelectionShowsUnlockedLevelsWithTheirStarsAndLoadsThem() {
        SavedPlayer();
        // Level1 gets 3 stars, Level2 gets 0 and Level3 gets no star value at all; Level5 comes
        // from SavedPlayer and Level4 stays locked.
        PlaySettings.SetLevelUnlocked("Level1");
        PlaySettings.SetLevelStars("Level1", 3);
        PlaySettings.SetLevelUnlocked("Level2");
        PlaySettings.SetLevelStars("Level2", 0);
        PlaySettings.SetLevelUnlocked("Level3");
        Start("LevelSelectionMenu");
        Run(0.1f);
        var grid = Find("LevelGrid").transform;
        // The grid lists levels in order, so Level1 comes first.
        Assert.Equal("Level1", grid.GetChild(0).name);
        foreach (var (level, stars) in new[] { ("Level1", "ThreeStar"), ("Level2", "NoStar"), ("Level5", null) }) {
            var item = Find(level).transform;
            Assert.NotNull(item.GetComponent<LevelItemController>());
            // The label is the level name with its five-letter prefix cut off, so
            // "Level2".Substring(5) gives "2".
            Assert.Equal(level.Substring(5), item.GetChild(0).GetComponent<TextMeshProUGUI>().text);
            var image = item.GetChild(1).GetComponent<Image>();
            // The star image is active only where a star count was saved: 3 shows ThreeStar, 0
            // shows NoStar, and Level5 with no value has it hidden.
            Assert.Equal(stars != null, image.gameObject.activeSelf);
            Assert.Equal(stars, stars == null ? null : image.sprite.name);
        }
        // A locked level is still in the grid but carries no LevelItemController.
        Assert.Null(Find("Level4").GetComponent<LevelItemController>());

        Do("click Level2 LoadLevel");
        Assert.Equal("Level2", Scene);
        Assert.Equal("Level2", PlaySettings.GetString("LastLevel"));
        // Loading a level also writes a log line that mentions GameAnalytics and the level name.
        Assert.Contains(Log, line => line.Contains("GameAnalytics") && line.Contains("Level2"));

        Start("LevelSelectionMenu");
        Run(0.1f);
        // Play Selected takes a detour through the jumping-ability menu after 1 s and stores
        // Level3 under a temporary key as the scene to load afterwards.
        Do("click Level3 Play Selected", "wait 1");
        Assert.Equal("JumpingAbilityMenu", Scene);
        Assert.Equal("Level3", PlaySettings.GetString("LastLevel"));
        Assert.Equal("Level3", PlaySettings.GetString("Tmp.NextSceneAfterAbilityMenu"));
    }

    [Fact]
    public void SettingsFlipItemsSetTheMusicVolumeAndManageProgress() {
        SavedPlayer();
        Start("SettingsMenu");
        Run(0.1f);
        var check = Find("UseAsyncLevelLoading").transform.Find("Check").GetComponent<Image>();
        Assert.Equal("NotChecked", check.sprite.name);
        // Each toggle flips the saved bool and swaps the check sprite, tinting it green when
        // checked.
        Do("click UseAsyncLevelLoading Toggle");
        Assert.True(PlaySettings.GetBool("Settings.UseAsyncLevelLoading"));
        Assert.Equal("Checked", check.sprite.name);
        Assert.Equal(Color.green, check.color);
        Do("click UseAsyncLevelLoading Toggle");
        Assert.False(PlaySettings.GetBool("Settings.UseAsyncLevelLoading"));
        Assert.Equal("NotChecked", check.sprite.name);

        // Setting the slider saves the value and also pushes it to the shared audio mixer.
        Do("set MusicVolume -20");
        Assert.Equal(-20f, PlaySettings.GetMusicVolume());
        float volume;
        Assert.True(GameManager.FindGameManagerObject().AudioMixer.GetFloat("MusicVolume", out volume));
        Assert.Equal(-20f, volume);
        // At the next start the saved volume is applied to the mixer, which the following scenes share.
        GameManager.FindGameManagerObject().AudioMixer.SetFloat("MusicVolume", 0);
        Start("MainMenu");
        Run(0.1f);
        // The mixer was zeroed before this restart, so finding -20 in Level2 shows the value was
        // applied again from the save.
        Start("Level2");
        Assert.True(GameManager.FindGameManagerObject().AudioMixer.GetFloat("MusicVolume", out volume));
        Assert.Equal(-20f, volume);
        Start("SettingsMenu");
        Assert.Equal(-20f, Find("MusicVolume").GetComponent<Slider>().value);

        Do("click SettingsMenu GoBack");
        Assert.Equal("MainMenu", Scene);
        Start("SettingsMenu");
        Do("click SettingsMenu UnlockAllLevels");
        Assert.Equal("LevelSelectionMenu", Scene);
        // UnlockAllLevels unlocks Level1 to Level49, which is what Range(1, 49) covers, while
        // Level50 stays locked.
        Assert.True(Enumerable.Range(1, 49).All(i => PlaySettings.IsLevelUnlocked("Level" + i)));
        Assert.False(PlaySettings.IsLevelUnlocked("Level50"));
        Start("SettingsMenu");
        Do("click SettingsMenu ChangeLanguage");
        Assert.Equal("LanguageMenu", Scene);
        Assert.False(PlaySettings.HasKey("Language"));
        SavedPlayer();
        Start("SettingsMenu");
        Do("click SettingsMenu ResetGame");
        Assert.Equal("LanguageMenu", Scene);
        Assert.False(PlaySettings.HasKey("LastLevel"));
        // Level10 was unlocked only by UnlockAllLevels, so this shows ResetGame clears every
        // unlock and not just the seeded Level5.
        Assert.False(PlaySettings.IsLevelUnlocked("Level10"));
    }

    [Fact]
    public void LevelsLoadTheNextRestartTheirRootAndCanLoadAsynchronously() {
        SavedPlayer();
        Start("Level5");
        // The next level is the current number plus one: Level5 leads to Level6, which becomes
        // unlocked and saved as LastLevel.
        Do("click InGameGUI GoToNextLevel");
        Assert.Equal("Level6", Scene);
        Assert.Equal("Level6", PlaySettings.GetString("LastLevel"));
        Assert.True(PlaySettings.IsLevelUnlocked("Level6"));

        Start("SettingsMenu");
        // The async setting is saved, so the level list's LoadLevel now shows the loading overlay.
        Do("click UseAsyncLevelLoading Toggle");
        Start("LevelSelectionMenu");
        Run(0.1f);
        Find("Level5").GetComponent<LevelItemController>().LoadLevel();
        var canvas = Find("Canvas").transform;
        // The loading prefab instance is added as the canvas's last child; StartsWith allows for
        // the suffix Unity appends to instantiated names.
        Assert.StartsWith(GameManager.FindGameManagerObject().loadingPrefab.name, canvas.GetChild(canvas.childCount - 1).name);
        // The private static field is read by reflection to confirm that an async load is pending
        // before any game time passes.
        var loading = typeof(LevelManager).GetField("_loadingOperation", BindingFlags.NonPublic | BindingFlags.Static);
        Assert.NotNull(loading.GetValue(null));
        Run(0.5f);
        Assert.Equal("Level5", Scene);

        // What Level1 does when it ends short of its goal: a sub-level leaves LastLevel alone.
        LevelManager.LoadLevel("Level1-Anim1");
        Run(0.1f);
        Assert.Equal("Level1-Anim1", Scene);
        Assert.Equal("Level5", PlaySettings.GetString("LastLevel"));
        // Restart loads the sub-level's root, Level1, and only then is LastLevel updated.
        Do("click InGameGUI Restart");
        Assert.Equal("Level1", Scene);
        Assert.Equal("Level1", PlaySettings.GetString("LastLevel"));
        // The number is taken between "Level" and the dash, so Level5-Anim1 gives 5.
        Assert.Equal(5, LevelManager.ExtractLevelNumber("Level5-Anim1"));
    }

    [Fact]
    public void AnalyticsEventsReachGameAnalytics() {
        SavedPlayer();
        Start("MainMenu");
        // Opening a menu logs a design event and loading a level logs a progression start under
        // World1, and each is echoed by a GameAnalytics line.
        Do("click MainMenu LevelSelection", "click Level5 LoadLevel");
        Assert.Contains("######## NewDesignEvent - EventName: Menu:LevelSelectionMenu:Open", Log);
        Assert.Contains(Log, line => line.Contains("GameAnalytics") && line.Contains("Menu:LevelSelectionMenu:Open"));
        Assert.Contains("######## NewProgressionEvent - Status: Start - World1:Level5", Log);
        Assert.Contains(Log, line => line.Contains("GameAnalytics") && line.Contains("Level5"));

        // With DebugBuild set, the design events are still logged but nothing is sent on to
        // GameAnalytics.
        EngineHost.DebugBuild = true;
        Log.Clear();
        Do("click InGameGUI Exit");
        Assert.Contains("######## NewDesignEvent - EventName: Menu:MainMenu:Open", Log);
        Assert.DoesNotContain(Log, line => line.Contains("GameAnalytics"));
    }
}

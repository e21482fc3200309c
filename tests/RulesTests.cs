using UnityEngine;
using Xunit;

// The rules under the jobs: level loading, saved progress, translations, the elixir debounce.
public class RulesTests : TestGame {
    [Fact]
    public void LevelLoadsKeepProgressAndPassThroughTheAbilityMenus() {
        Start("LevelSelectionMenu");
        LevelManager.LoadLevel("Level7");
        Run(0.1f);
        Assert.Equal("Level7", Scene);
        Assert.Equal("Level7", PlaySettings.GetString("LastLevel"));
        Assert.True(PlaySettings.IsLevelUnlocked("Level7"));

        LevelManager.LoadLevel("Level1-Anim1");
        Run(0.1f);
        Assert.Equal("Level1-Anim1", Scene);
        Assert.Equal("Level7", PlaySettings.GetString("LastLevel"));
        Assert.False(PlaySettings.IsLevelUnlocked("Level1-Anim1"));

        foreach (var (level, menu) in new[] { ("Level3", "JumpingAbilityMenu"), ("Level4", "ThrowingAbilityMenu"), ("Level11", "PouTreeAbilityMenu") }) {
            LevelManager.LoadLevel(level);
            Run(0.1f);
            Assert.Equal(menu, Scene);
            LevelManager.LoadNextLevelAfterAbilityMenu();
            Run(0.1f);
            Assert.Equal(level, Scene);
            Assert.False(PlaySettings.HasKey("Tmp.NextSceneAfterAbilityMenu"));
        }

        LevelManager.LoadNextLevel();
        Run(0.1f);
        Assert.Equal("Level12", Scene);
        Assert.Equal(12, LevelManager.ExtractLevelNumber("Level12"));
    }

    [Fact]
    public void SettingsKeepStarsUnlocksAndFlags() {
        Assert.Equal(-1, PlaySettings.GetLevelStars("Level2"));
        PlaySettings.SetLevelStars("Level2", 0);
        Assert.Equal(0, PlaySettings.GetLevelStars("Level2"));
        Assert.False(PlaySettings.IsLevelUnlocked("Level2"));
        PlaySettings.SetLevelUnlocked("Level2");
        Assert.True(PlaySettings.IsLevelUnlocked("Level2"));
        Assert.False(PlaySettings.IsLevelUnlocked("Level20"));

        Assert.True(PlaySettings.ToggleBool("Settings.UseAsyncLevelLoading"));
        Assert.True(PlaySettings.GetBool("Settings.UseAsyncLevelLoading"));
        Assert.False(PlaySettings.ToggleBool("Settings.UseAsyncLevelLoading"));

        PlaySettings.DeleteAllKeys();
        Assert.False(PlaySettings.IsLevelUnlocked("Level2"));
        Assert.Equal(-1, PlaySettings.GetLevelStars("Level2"));
    }

    [Fact]
    public void TranslationsFollowTheLanguageAndKeepUnknownKeys() {
        SL.SetLanguage("fr");
        Assert.Equal("Temps écoulé", SL.Translate("Temps écoulé"));
        Assert.Equal("3 moutons sacrifiés", string.Format(SL.Translate("menu.success.sacrified.plural"), 3));
        Assert.Equal("1 mouton sacrifié", string.Format(SL.Translate("menu.success.sacrified"), 1));
        SL.SetLanguage("en");
        Assert.Equal("Time's up", SL.Translate("Temps écoulé"));
        Assert.Equal("no.such.key", SL.Translate("no.such.key"));
        SL.SetLanguage("de");
        Assert.Equal("menu.success.saved", SL.Translate("menu.success.saved"));
    }

    [Fact]
    public void ExpiryListForgetsItemsByGameTime() {
        Start("MainMenu");
        var list = new ExpiryList<int>();
        list.Add(4);
        Run(0.5f);
        list.Add(5);
        list.ClearExpired(1f);
        Assert.True(list.Contains(4));
        Run(0.6f);
        list.ClearExpired(1f);
        Assert.False(list.Contains(4));
        Assert.True(list.Contains(5));

        Time.timeScale = 0;
        Run(2f);
        list.ClearExpired(1f);
        Assert.True(list.Contains(5));
        Time.timeScale = 1;
    }
}

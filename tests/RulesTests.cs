/*
 * Checks that translations follow the current language and fall back to the key, and that
 * ExpiryList drops entries by elapsed game time.
 */
using UnityEngine;
using Xunit;

// The rules under the jobs: translations and the elixir debounce's game time.
public class RulesTests : TestGame {
    [Fact]
    public void TranslationsFollowTheLanguageAndKeepUnknownKeys() {
        SL.SetLanguage("fr");
        // A French-text key comes back unchanged in French, and plural keys take the count as {0}.
        Assert.Equal("Temps écoulé", SL.Translate("Temps écoulé"));
        Assert.Equal("3 moutons sacrifiés", string.Format(SL.Translate("menu.success.sacrified.plural"), 3));
        Assert.Equal("1 mouton sacrifié", string.Format(SL.Translate("menu.success.sacrified"), 1));
        SL.SetLanguage("en");
        Assert.Equal("Time's up", SL.Translate("Temps écoulé"));
        // An unknown key, or any key under an unsupported language such as de, comes back as the
        // key itself.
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
        // At this point 4 is 0.5 s old, under the 1 s limit; after another 0.6 s it is 1.1 s old
        // and goes, while 5 at 0.6 s stays.
        list.ClearExpired(1f);
        Assert.True(list.Contains(4));
        Run(0.6f);
        list.ClearExpired(1f);
        Assert.False(list.Contains(4));
        Assert.True(list.Contains(5));

        // With timeScale at 0, a 2 s run adds no game time, so 5 is not expired; timeScale is
        // restored at the end.
        Time.timeScale = 0;
        Run(2f);
        list.ClearExpired(1f);
        Assert.True(list.Contains(5));
        Time.timeScale = 1;
    }
}

/*
 * Keeps the current language code, which is "fr" until SetLanguage changes it, and looks texts up
 * in a fixed table of per-language dictionaries. Translate falls back to the key itself, so a key
 * written as French text still shows in French when no entry exists for it. The {0} in each text
 * is a format placeholder left for the caller to fill.
 */
using System.Collections.Generic;

// String localisation: the language in use and the translation of the game's texts.
public static class SL {
    /// <summary>
    /// Any code is accepted, and a code with no table makes every Translate return its key
    /// unchanged.
    /// </summary>
    static string _language = "fr";

    /// <summary>
    /// Plural forms are separate keys ending in ".plural". The English entries repeat the singular
    /// text, since "sheep" is the same in both.
    /// </summary>
    static readonly Dictionary<string, Dictionary<string, string>> Texts = new Dictionary<string, Dictionary<string, string>> {
        { "fr", new Dictionary<string, string> {
            { "menu.failed.advice", "Sauve au moins {0} mouton pour réussir le niveau !" },
            { "menu.failed.advice.plural", "Sauve au moins {0} moutons pour réussir le niveau !" },
            { "menu.success.saved", "{0} mouton à sauver" },
            { "menu.success.saved.plural", "{0} moutons à sauver" },
            { "menu.success.extrasaved", "+{0} mouton sauvé en plus" },
            { "menu.success.extrasaved.plural", "+{0} moutons sauvés en plus" },
            { "menu.success.sacrified", "{0} mouton sacrifié" },
            { "menu.success.sacrified.plural", "{0} moutons sacrifiés" },
        } },
        { "en", new Dictionary<string, string> {
            { "menu.failed.advice", "Save at least {0} sheep to pass the level!" },
            { "menu.failed.advice.plural", "Save at least {0} sheep to pass the level!" },
            { "menu.success.saved", "{0} sheep to save" },
            { "menu.success.saved.plural", "{0} sheep to save" },
            { "menu.success.extrasaved", "+{0} extra sheep saved" },
            { "menu.success.extrasaved.plural", "+{0} extra sheep saved" },
            { "menu.success.sacrified", "{0} sheep sacrificed" },
            { "menu.success.sacrified.plural", "{0} sheep sacrificed" },
            { "Temps écoulé", "Time's up" },
        } },
    };

    public static void SetLanguage(string languageCode) {
        _language = languageCode;
    }

    // A text with no translation in the language comes back as it is
    public static string Translate(string key) {
        Dictionary<string, string> texts;
        string text;
        // With language "en", the key "Temps écoulé" gives "Time's up". The "fr" table has no such
        // entry, so in French the key itself comes back.
        if (Texts.TryGetValue(_language, out texts) && texts.TryGetValue(key, out text)) {
            return text;
        }
        return key;
    }
}

/*
 * Applies a language choice and leaves the menu. On Awake, a stored language is re-applied
 * silently, which moves on at once; a button call does the same but plays a sound. After the code
 * is saved, a player with no LastLevel key goes to the "Anim1" intro and everyone else goes to the
 * main menu.
 */
using UnityEngine;

public class LanguageMenuController : MonoBehaviour {
    public void Awake() {
        if (PlaySettings.HasKey("Language")) {
            var languageCode = PlaySettings.GetString("Language");
            InternalChangeLanguage(languageCode, playSound: false);
        }
    }

    public void Start() {
        AudioController.StopMusic(speed: 1f);
    }

    public void ChangeLanguage(string languageCode) {
        InternalChangeLanguage(languageCode, playSound: true);
    }

    public void InternalChangeLanguage(string languageCode, bool playSound) {
        if (playSound) {
            AudioController.Play("UI.GoForward");
        }

        SL.SetLanguage(languageCode);
        PlaySettings.SetString("Language", languageCode);

        if (!PlaySettings.HasKey("LastLevel")) {
            LevelManager.LoadLevel("Anim1");
        }
        else {
            LevelManager.LoadMenu("MainMenu");
        }
    }
}

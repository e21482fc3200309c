/*
 * Handles the main menu buttons. Start calls PlaySettings.OnGameStart; with no stored language it
 * goes straight to the language menu, otherwise it applies the stored language. ResumeGame loads
 * the level stored under LastLevel and does nothing if none is stored. ResetGame deletes all saved
 * keys and then runs the language change, so a language must be picked again.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {
    public void Start() {
        PlaySettings.OnGameStart();

        if (!PlaySettings.HasKey("Language")) {
            this.ChangeLanguage();
            return;
        }

        var languageCode = PlaySettings.GetString("Language");
        SL.SetLanguage(languageCode);
    }

    public void PlaySoundGoForward() {
        AudioController.Play("UI.GoForward");
    }

    public void ChangeLanguage() {
        PlaySettings.DeleteKey("Language");
        AppAnalytics.NewDesignEvent("Menu:MainMenu:ChangeLanguage");
        LevelManager.LoadMenu("LanguageMenu");
    }

    public void ResumeGame() {
        AudioController.StopMusic(speed: 1f);

        if (PlaySettings.HasKey("LastLevel")) {
            var lastLevelName = PlaySettings.GetString("LastLevel");
            LevelManager.LoadLevel(lastLevelName);
        }
    }

    public void LevelSelection() {
        LevelManager.LoadMenu("LevelSelectionMenu");
    }

    public void LoadPresentationMenu() {
        LevelManager.LoadMenu("PresentationMenu");
    }

    public void ResetGame() {
        PlaySettings.DeleteAllKeys();
        ChangeLanguage();
    }

    public void LoadSettingsMenu() {
        LevelManager.LoadMenu("SettingsMenu");
    }

    public void QuitApp() {
        Application.Quit();
    }

    public void SwitchScreen(string sceneName) {
        LevelManager.LoadMenu(sceneName);
    }
}

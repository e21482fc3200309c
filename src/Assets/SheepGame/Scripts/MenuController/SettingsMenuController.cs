/*
 * Handles the settings screen buttons. Changing language deletes the stored language and opens the
 * language menu. ResetGame wipes all keys, logs an analytics event and then runs the language
 * change, which plays a second forward sound. UnlockAllLevels marks Level1 through Level49 as
 * unlocked and then opens level selection.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuController : MonoBehaviour {
    public Sprite CheckedImage;
    public Sprite NotCheckedImage;
    public Color CheckedColor;
    public Color NotCheckedColor;

    public void ChangeLanguage() {
        AudioController.Play("UI.GoForward");
        PlaySettings.DeleteKey("Language");
        AppAnalytics.NewDesignEvent("Menu:SettingsMenu:ChangeLanguage");
        LevelManager.LoadMenu("LanguageMenu");
    }

    public void GoBack() {
        AudioController.Play("UI.GoBack");
        LevelManager.LoadMenu("MainMenu");
    }

    public void ResetGame() {
        AudioController.Play("UI.GoForward");
        PlaySettings.DeleteAllKeys();
        AppAnalytics.NewDesignEvent("Menu:SettingsMenu:ResetGame");
        ChangeLanguage();
    }

    public void UnlockAllLevels() {
        for (var i = 1; i < 50; i++) {
            PlaySettings.SetLevelUnlocked("Level" + i.ToString());
        }

        LevelManager.LoadMenu("LevelSelectionMenu");
    }
}

/*
 * Shows a boolean setting as a check image. At start it reads the stored value. Toggle flips the
 * value in PlaySettings and uses the returned new state, so the image matches what was saved. The
 * sprites and colours for both states come from the shared SettingsMenuController.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingsBoolItem : MonoBehaviour {
    public string settingKey;
    public Image CheckImagePlaceholder;
    public SettingsMenuController SettingsMenuCtrl;

    void Start() {
        ChangeToChecked(CheckImagePlaceholder, PlaySettings.GetBool(settingKey));
    }

    public void Toggle() {
        AudioController.Play("UI.ToggleCheck");
        var state = PlaySettings.ToggleBool(settingKey);
        ChangeToChecked(CheckImagePlaceholder, state: state);
    }

    void ChangeToChecked(Image image, bool state) {
        if (state) {
            image.sprite = SettingsMenuCtrl.CheckedImage;
            image.color = SettingsMenuCtrl.CheckedColor;
        }
        else {
            image.sprite = SettingsMenuCtrl.NotCheckedImage;
            image.color = SettingsMenuCtrl.NotCheckedColor;
        }
    }
}

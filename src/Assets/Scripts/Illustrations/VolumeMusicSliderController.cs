/*
 * Binds this object's Slider to the stored music volume in a -80 to -3 range; the value is set
 * before the listener is added, so loading it writes nothing back.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeMusicSliderController : MonoBehaviour {
    private void OnEnable() {
        Slider slider = GetComponent<Slider>();
        slider.minValue = -80.0f;
        slider.maxValue = -3.0f;
        slider.value = PlaySettings.GetMusicVolume();

        slider.onValueChanged.AddListener(onValueChanged);
    }

    private void OnDisable() { GetComponent<Slider>().onValueChanged.RemoveListener(onValueChanged); }

    private void onValueChanged(float value) { PlaySettings.SetMusicVolume(value); }
}

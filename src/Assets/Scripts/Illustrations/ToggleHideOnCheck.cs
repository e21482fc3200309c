/*
 * Checking the toggle gives the target's Image the toggle's normal color at alpha 0, hiding it,
 * and unchecking restores alpha 1; nothing is applied until the first change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleHideOnCheck : MonoBehaviour {
    public Toggle Toggle;

    public GameObject ObjectToAlpha;

    private void Start() { Toggle.onValueChanged.AddListener(OnToggleValueChanged); }

    private void OnToggleValueChanged(bool value) {
        var alpha = 0f;
        if (value)
            alpha = 0;
        else
            alpha = 1f;
        Color newColor = new Color(Toggle.colors.normalColor.r, Toggle.colors.normalColor.g, Toggle.colors.normalColor.b, alpha);
        var img = ObjectToAlpha.GetComponent<Image>();
        img.color = newColor;
    }
}

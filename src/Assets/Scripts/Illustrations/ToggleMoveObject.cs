/*
 * Moves the target in world space by minus RelativePosition when the toggle turns on and by plus
 * RelativePosition when it turns off, so alternating changes return it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleMoveObject : MonoBehaviour {
    public Toggle Toggle;

    public GameObject ObjectToMove;

    public Vector2 RelativePosition;

    private void Start() { Toggle.onValueChanged.AddListener(OnToggleValueChanged); }

    private void OnToggleValueChanged(bool value) {
        Vector2 translation;
        if (value)
            translation = -RelativePosition;
        else
            translation = RelativePosition;

        ObjectToMove.transform.Translate(translation, Space.World);
    }
}

using UnityEngine;
using UnityEngine.UI;

public class ToggleMoveObject : MonoBehaviour {
    public Toggle Toggle;

    public GameObject ObjectToMove;

    public Vector2 RelativePosition;

    private void Start() { Toggle.onValueChanged.AddListener(OnToggleValueChanged); }

    private void OnToggleValueChanged(bool value) {
        Vector2 translatation;
        if (value)
            translatation = -RelativePosition;
        else
            translatation = RelativePosition;

        ObjectToMove.transform.Translate(translatation, Space.World);
    }
}

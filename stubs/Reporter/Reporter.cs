// Stand-in for the Unity Log Viewer's Reporter (in-game debug console): only whether one has been created.
using UnityEngine;

public class Reporter : MonoBehaviour {
    public static bool created;

    void Awake() {
        created = true;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy() {
        created = false;
    }
}

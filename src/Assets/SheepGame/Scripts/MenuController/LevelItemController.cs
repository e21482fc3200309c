/*
 * Loads the level named after this game object. The button path stops the music first;
 * AnnimationCompleted does not.
 */
using UnityEngine;

public class LevelItemController : MonoBehaviour {
    public void LoadLevel() {
        var name = gameObject.name;
        AudioController.StopMusic(speed: 1f);
        LevelManager.LoadLevel(name);
    }

    void AnnimationCompleted() {
        var name = gameObject.name;
        LevelManager.LoadLevel(name);
    }
}

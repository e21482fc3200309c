/*
 * Loads the "Anim2" level when NextScene is called.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class Anim1Controller : MonoBehaviour {
    public void NextScene() {
        LevelManager.LoadLevel("Anim2");
    }
}

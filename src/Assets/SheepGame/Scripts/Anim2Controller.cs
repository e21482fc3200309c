/*
 * Fades a scene from grayscale to colour while fading the sheep out. GrayScaleToColor, called from
 * an animation, arms the fade by setting the alpha to 1. Each Update then lerps the alpha from 1
 * to 0 over GrayScaleToColorTime seconds. It writes that value to every sheep sprite's alpha, the
 * enclosure's SheepColor alpha and each GrayscaleCustom's turnIntoGrayscale. When the alpha
 * reaches 0, the enclosure and the sheep are destroyed.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class Anim2Controller : MonoBehaviour {
    public GameObject Gwen;
    public float GrayScaleToColorTime;
    public GameObject SheepEnclosureToAlpha;

    GameManager _GM;
    float _alphaValue;
    float _elapsedTime;
    GrayscaleCustom[] _grayScaleObjects;


    public void NextScene() {
        LevelManager.LoadLevel("Level1");
    }

    void Start() {
        _alphaValue = -1; // Anim has not been started
    }

    // Called using animation
    public void GrayScaleToColor() {
        // The game manager is looked up here rather than in Start; Update touches it only after
        // this call has made the alpha positive.
        _GM = GameManager.FindGameManagerObject();
        _alphaValue = 1;
        _elapsedTime = 0;
        _grayScaleObjects = FindObjectsOfType<GrayscaleCustom>();
    }

    void Update() {
        // The fade runs only while the alpha is positive: it is -1 before the animation call and 0
        // after completion, so the fade and the clean-up each run once.
        if (_alphaValue > 0) {
            _elapsedTime += Time.deltaTime;
            // Example: with GrayScaleToColorTime 2, after 0.5 s the alpha is 0.75. Mathf.Lerp
            // clamps the fraction, so from 2 s on the alpha is 0.
            _alphaValue = Mathf.Lerp(1, 0, _elapsedTime / this.GrayScaleToColorTime);

            // Tiny values are snapped to exactly 0 so the equality test further down triggers the
            // clean-up.
            if (_alphaValue < 0.0000001) {
                _alphaValue = 0;
            }

            // Copies the sheep list so both loops below walk a fixed snapshot, even while sheep
            // are being destroyed in the second one.
            var curSheeps = new List<GameObject>(_GM.GetSheeps());

            foreach (var curSheep in curSheeps) {
                var sr = _GM.GetSpriteRenderer(curSheep);

                var curColor = sr.color;
                curColor = new Color(curColor.r, curColor.g, curColor.b, _alphaValue);
                sr.color = curColor;
            }

            var curSheepEnclosure = this.SheepEnclosureToAlpha.GetComponent<SheepEnclosureController>();
            curSheepEnclosure.SheepColor =
                new Color(curSheepEnclosure.SheepColor.r, curSheepEnclosure.SheepColor.g, curSheepEnclosure.SheepColor.b,
                    _alphaValue);

            foreach (var grayscale in _grayScaleObjects) {
                grayscale.turnIntoGrayscale = _alphaValue;
            }

            if (_alphaValue == 0) {
                Destroy(this.SheepEnclosureToAlpha);

                foreach (var curSheep in curSheeps) {
                    _GM.DestroyGameObject(curSheep, byKilling: false);
                }
            }
        }
    }
}

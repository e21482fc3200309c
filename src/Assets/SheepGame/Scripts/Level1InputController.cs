/*
 * Drives a timed level where bats carry sheep and the player taps them. Start wires the timer's
 * end and the rules' game-end events, marks killed sheep as ignored and tweens the camera to a
 * fixed x over three seconds. Each frame, the sky, clouds and light drift toward their end
 * colours, and once the camera tween has stopped a hint sign may be shown or hidden. A tap near a
 * flying bat frees its sheep, reports a sheep exit and switches the bat to "hitting". When time
 * runs out, the remaining bats drop their sheep at random delays and fly upward.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Level1InputController : MonoBehaviour {
    public InGameGUIController InGameGUICtrl;
    public GameObject poofEffectPrefab;
    public Light MainLight;
    public Color SkyStartColor, SkyEndColor;
    public Color CloudStartColor, CloudEndColor;
    public Color LightStartColor, LightEndColor;

    GameManager _GM;
    GameRulesController _gameRulesController;
    float _fadeTimeColor;
    float _timeColor;
    TimerCountdownController _timer;
    int _nbBatKilled;
    bool _showMoreBatSignDone;
    /// <summary>
    /// World-unit radius around a tap within which a bat can be picked; bats at or beyond it are
    /// ignored.
    /// </summary>
    public float distanceFromBatMargin = 1f;

    private float StartPositionXCamera = -23.32f;
    public ParticleSystem Clouds, Clouds2, Clouds3, Clouds4;
    public TouchCameraController TouchCameraCtrl;
    public GameObject ShowMoreBatSign;

    private ParticleSystem.Particle[] m_Particles;
    TweenerCore<float, float, FloatOptions> _startmovingTween;
    private bool _gameEnded;

    void Start() {
        this._GM = GameManager.FindGameManagerObject();
        this._gameRulesController = GameRulesController.FindGameRulesControllerObject();
        // Sheep losses are ignored while the timer runs; TimerEnded turns this back off.
        this._gameRulesController.IgnoreSheepKilled = true;

        this._timeColor = 0.000f;
        var levelPropertiesObject = GameObject.Find("LevelProperties");
        var levelProperties = levelPropertiesObject.GetComponent<LevelProperties>();
        // The colour fade lasts the time limit minus five seconds; for a 60 s level it completes
        // at 55 s.
        this._fadeTimeColor = levelProperties.timeLimitInSeconds - 5;

        _timer = this.InGameGUICtrl.timerHUD.GetComponent<TimerCountdownController>();
        _timer.TimerEnded += TimerEnded;
        this._gameRulesController.GameEnded += GameEnded;
        this._timer.EndTimerText = SL.Translate("Temps écoulé");

        // The getter reads the camera's current x, and the setter moves the camera through
        // TouchCameraCtrl while keeping y, so the camera slides to StartPositionXCamera in 3 s.
        // Update waits for this tween to stop before deciding on the hint sign.
        _startmovingTween = DOTween.To(() => TouchCameraCtrl.transform.position.x,
            x => { this.TouchCameraCtrl.SetPositionCamera(x, TouchCameraCtrl.transform.position.y); },
            StartPositionXCamera, 3f);

        _nbBatKilled = 0;
        _showMoreBatSignDone = false;
        _gameEnded = false;
    }

    void Update() {
        // Adjusts colours only until the fraction passes 1. The last step may overshoot 1
        // slightly, which Color.Lerp clamps.
        if (_timeColor <= 1.00f) {
            if (this.m_Particles == null) {
                this.m_Particles = new ParticleSystem.Particle[Clouds.maxParticles];
            }

            _timeColor += Time.deltaTime / this._fadeTimeColor;
            Camera.main.backgroundColor = Color.Lerp(this.SkyStartColor, this.SkyEndColor, _timeColor);
            Clouds.startColor = Color.Lerp(CloudStartColor, CloudEndColor, _timeColor);
            // All four cloud systems share the colour computed for the first.
            Clouds2.startColor = Clouds.startColor;
            Clouds3.startColor = Clouds.startColor;
            Clouds4.startColor = Clouds.startColor;
            MainLight.color = Color.Lerp(LightStartColor, LightEndColor, _timeColor);
        }

        if (!_startmovingTween.IsPlaying()) {
            // True while the camera's x is below the start x plus 6. With start -23.32, a camera
            // at -20 gives true and one at -15 gives false.
            var montrerPlusDeVampyre = StartPositionXCamera > this.TouchCameraCtrl.transform.position.x - 6;

            // The sign appears after 14 kills while the camera is near the start. Once the camera
            // moves beyond that range, the sign is hidden and the done flag keeps it from showing
            // again.
            if (_nbBatKilled >= 14 && montrerPlusDeVampyre && !_showMoreBatSignDone) {
                this.ShowMoreBatSign.SetActive(true);
                this._showMoreBatSignDone = true;
            }
            else if (!montrerPlusDeVampyre) {
                this.ShowMoreBatSign.SetActive(false);
                this._showMoreBatSignDone = true;
            }
        }
    }

    void TimerEnded() {
        // Does nothing once the rules have reported that the game ended.
        if (!this._gameEnded) {
            // Killed sheep count again from here, before the bats are made to let go.
            this._gameRulesController.IgnoreSheepKilled = false;
            AudioController.Play("ScareSound");
            this.Clouds.Pause();
            this.Clouds2.Pause();
            this.Clouds3.Pause();
            this.Clouds4.Pause();
            this.StopAllBats();
        }
    }

    /// <summary>
    /// Returns true when every sheep was saved. Otherwise it schedules a reload of "Level1-Anim1"
    /// after 0.5 s and returns false.
    /// </summary>
    private bool GameEnded(LevelState ls) {
        _gameEnded = true;
        if (this._gameRulesController.IsAllSheepSaved()) {
            return true;
        }

        StartCoroutine(LoadNextLevel());
        return false;
    }

    System.Collections.IEnumerator LoadNextLevel() {
        yield return new WaitForSeconds(0.5f);
        LevelManager.LoadLevel("Level1-Anim1");
    }

    void StopAllBats() {
        var bats = GameObject.FindGameObjectsWithTag("BatEnemy");

        // Only bats that still have a flying controller are stopped.
        foreach (var bat in bats) {
            var flyingBatCtrl = bat.GetComponent<BatFlyingController>();

            if (flyingBatCtrl != null) {
                // Each bat stops roaming and gets its own delay between 1 and 5 s, so the sheep
                // drop at staggered times.
                flyingBatCtrl.RoamRadius = 0;
                var delayTime = 1f + Random.Range(0f, 4f);
                StartCoroutine(ReleaseASheep(bat, delayTime));
            }
        }
    }

    System.Collections.IEnumerator ReleaseASheep(GameObject bat, float delayTime) {
        yield return new WaitForSeconds(delayTime);
        BatFlyingController ctrl = bat.GetComponent<BatFlyingController>();

        // The controller is checked again after the wait, since the bat may no longer have one.
        if (ctrl != null) {
            ctrl.ReleaseSheep();

            var batAI = bat.GetComponent<BatAI>();
            batAI.FlyOutOfScreen(Vector3.up, 0.4f);
        }
    }

    void OnEnable() {
        // The tap handler is attached to the main camera's TapGesture only while this component is
        // enabled.
        Camera.main.GetComponent<TapGesture>().Tapped += tappedHandler;
    }

    void OnDisable() {
        // Camera.main can be null at this point, so the detach is guarded.
        if (Camera.main != null) {
            Camera.main.GetComponent<TapGesture>().Tapped -= tappedHandler;
        }
    }

    void tappedHandler(object sender, System.EventArgs e) {
        // Taps are ignored once the countdown has reached zero.
        if (_timer.TimeLeft <= 0f) {
            return;
        }

        TapGesture gesture = sender as TapGesture;

        GameObject batObject = FindNearestBat(gesture.ScreenPosition, this.distanceFromBatMargin);

        if (batObject) {
            var ai = batObject.GetComponent<BatAI>();

            // Only a bat whose state is "flying" reacts to the tap.
            if (ai.State == "flying") {
                BatFlyingController batFlyCtrl = batObject.GetComponent<BatFlyingController>();
                batFlyCtrl.ReleaseSheep();
                _gameRulesController.SheepExited();

                this._GM.ChangeBatState("hitting", batObject);

                var explosionEffect = Instantiate(poofEffectPrefab,
                    batObject.transform.position,
                    Quaternion.identity);
                explosionEffect.SetActive(true);
                // Shakes the camera for 0.1 s with strength 1 and vibrato 100 as hit feedback.
                Camera.main.transform.DOShakePosition(0.1f, 1f, 100, 90, false);
                AudioController.Play("Punch");

                _nbBatKilled++;
            }
        }
    }

    /// <summary>
    /// Converts the tap to world space and returns the closest bat tagged "BatEnemy" that is
    /// strictly within ignoreDistanceOver, or null if there is none. Example: with margin 1, bats
    /// at 0.4 and 0.8 units yield the 0.4 one, and a lone bat at 1.2 yields null.
    /// </summary>
    GameObject FindNearestBat(Vector2 screenPosition, float ignoreDistanceOver) {
        Vector2 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
        var bats = GameObject.FindGameObjectsWithTag("BatEnemy");

        GameObject nearestBat = null;
        float nearestBatDistance = float.MaxValue;

        foreach (var bat in bats) {
            // The cast to Vector2 drops z, so only the 2D plane distance counts.
            var distance = Mathf.Abs((worldPosition - (Vector2) bat.transform.position).magnitude);

            if (distance < ignoreDistanceOver && distance < nearestBatDistance) {
                nearestBat = bat;
                nearestBatDistance = distance;
            }
        }

        return nearestBat;
    }
}

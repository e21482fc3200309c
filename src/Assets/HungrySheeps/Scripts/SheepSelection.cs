/*
 * Lets the player pick a sheep by touch to give it elixir. A single tap gives elixir to the
 * nearest sheep within distanceFromSheepMargin and stores in LastTapHasConsequence whether that
 * had an effect; TouchCameraController reads the flag to skip its double-tap zoom. A long press
 * near a sheep starts an advanced selection mode: game time pauses, the other sheep are dimmed, a
 * magnifying camera follows the highlighted sheep, and touch moves change the highlight. Releasing
 * ends the mode and gives elixir to the last highlighted sheep. TouchCameraController rewrites
 * both distance margins as the zoom changes.
 */
using UnityEngine;
using System.Collections;
using TouchScript.Gestures;
using TouchScript;
using System.Collections.Generic;

public class SheepSelection : MonoBehaviour
{
    public GameObject selectionCamera;
    public GameObject enableOnActivate;
    public float distanceFromSheepMargin = 0.5f;
    public float distanceFromSheepMarginLongPress = 2.0f;
    public float dimSheepAlpha = 0.25f;

    [HideInInspector]
    public bool LastTapHasConsequence;

    private float lastTimeElixirGift;

    private bool _advancedSelectionMode;
    private GameObject _highlitedSheep;
    private float _savedTimeScale;
    private float _savedFixedDeltaTime;
    private GameManager _GM;
    private GameObject _targetIndicator;

    void Start()
    {
        LastTapHasConsequence = false;
        _GM = GameManager.FindGameManagerObject();

        _advancedSelectionMode = false;
        // These starting values are replaced by PauseAction each time the mode starts.
        _savedTimeScale = Time.timeScale;
        _savedFixedDeltaTime = Time.fixedDeltaTime;

        enableOnActivate.SetActive(false);
        InGameGUIController gui = InGameGUIController.FindInGameGUIControllerObject();
        _targetIndicator = gui.TargetIndicator;
        _targetIndicator.SetActive(false);
    }

    void OnEnable()
    {
        // The same three handlers are added here and removed in OnDisable, so each enable is
        // matched by one removal.
        TapGesture tg = Utils.GetTapGestureByNumberOfTouch(gameObject, 1);
        tg.Tapped += tappedHandler;
        GetComponent<LongPressGesture>().LongPressed += longPressedHandler;
        GetComponent<ReleaseGesture>().Released += releasedHandler;
    }

    void OnDisable()
    {
        TapGesture tg = Utils.GetTapGestureByNumberOfTouch(gameObject, 1);
        tg.Tapped -= tappedHandler;
        GetComponent<LongPressGesture>().LongPressed -= longPressedHandler;
        GetComponent<ReleaseGesture>().Released -= releasedHandler;
    }

    private void tappedHandler(object sender, System.EventArgs e)
    {
        var gesture = sender as TapGesture;
        GameObject sheep = FindNearestSheep(gesture.ScreenPosition, distanceFromSheepMargin);
        // The flag is reset before the hit test, so a miss reports false.
        LastTapHasConsequence = false;
        if (sheep)
        { // we have hit a sheep
            LastTapHasConsequence = _GM.GiveElixirToSheep(sheep);
        }
    }

    private void releasedHandler(object sender, System.EventArgs e)
    {
        // The sheep is copied first because DisableAdvancedSelectionMode clears _highlitedSheep; a
        // release outside the mode finds it null and gives nothing.
        GameObject highlitSheep = _highlitedSheep;
        DisableAdvancedSelectionMode();
        if (highlitSheep)
        { // we select a sheep
            _GM.GiveElixirToSheep(highlitSheep);
        }
    }

    private void longPressedHandler(object sender, System.EventArgs e)
    {
        var gesture = sender as LongPressGesture;
        GameObject sheep = FindNearestSheep(gesture.ScreenPosition, distanceFromSheepMarginLongPress);
        if (sheep)
        { // we have hit a sheep
            ActivateAdvancedSelectionMode(sheep);
        }
    }

    /// <summary>
    /// This handler is only subscribed while the advanced mode is on, and it follows the first
    /// touch.
    /// </summary>
    private void touchesMovedHandler(object sender, System.EventArgs e)
    {
        var te = e as TouchEventArgs;
        UpdateHighlitedSheep(te.Touches[0].Position);
    }

    private GameObject FindNearestSheep(Vector2 screenPosition , float ignoreDistanceOver)
    {
        Vector2 worldMousePos = Camera.main.ScreenToWorldPoint(screenPosition);

        IEnumerable<GameObject> sheeps = _GM.GetSheeps();
        GameObject nearestSheep = null;
        float nearestSheepDistance = float.MaxValue;

        foreach (GameObject sheep in sheeps)
        {
            // The comparison is strict, so a sheep exactly at the margin is ignored, and on a tie
            // the sheep listed first wins. With no sheep in range the method returns null.
            float distance = Mathf.Abs((worldMousePos - (Vector2)sheep.transform.position).magnitude);
            if (distance < ignoreDistanceOver && distance < nearestSheepDistance)
            { // if there is a nearer sheep than the last
                nearestSheep = sheep;
                nearestSheepDistance = distance;
            }
        }
        return nearestSheep;
    }

    private void ActivateAdvancedSelectionMode(GameObject highlitSheep)
    {
        _advancedSelectionMode = true;
        // Time is paused first. The sheep must be set before MoveCameraToHighlitedSheep reads it,
        // and passing false snaps the magnifier onto the sheep at once.
        PauseAction();
        SetHighlitSheep(highlitSheep);
        DimAllSheeps(highlitSheep);
        ShowMagnify(true);
        MoveCameraToHighlitedSheep(false);

        TouchScript.TouchManager.Instance.TouchesMoved += touchesMovedHandler;

        enableOnActivate.SetActive(true);
    }

    private void SetHighlitSheep(GameObject highlitSheep)
    {
        _highlitedSheep = highlitSheep;
        _targetIndicator.SetActive(_highlitedSheep != null);
    }

    private void DisableAdvancedSelectionMode()
    {
        // This guard keeps a release outside the mode from restoring old time values or removing
        // the move handler twice.
        if (!_advancedSelectionMode)
        {
            return;
        }

        TouchScript.TouchManager.Instance.TouchesMoved -= touchesMovedHandler;
        
        UndimAllSheeps();
        enableOnActivate.SetActive(false);
        _targetIndicator.SetActive(false);
        ShowMagnify(false);

        _advancedSelectionMode = false;
        _highlitedSheep = null;

        RestartAction();
    }

    private void UpdateHighlitedSheep(Vector2 screenPosition)
    {
        GameObject newHighlitedSheep = FindNearestSheep(screenPosition, distanceFromSheepMarginLongPress);
        // On a change the new sheep is shown at full alpha and the previous one is dimmed. Moving
        // away from every sheep gives null, which dims the old sheep and hides the indicator.
        if (newHighlitedSheep != _highlitedSheep)
        {
            if (newHighlitedSheep)
            {
                UndimSheep(newHighlitedSheep);
            }
            if (_highlitedSheep)
            {
                DimSheep(_highlitedSheep);
            }
            SetHighlitSheep(newHighlitedSheep);
        }
    }

    private void DimAllSheeps(GameObject excludedSheep)
    {
        IEnumerable<GameObject> sheeps = _GM.GetSheeps();
        foreach (GameObject sheep in sheeps)
        {
            if (sheep != excludedSheep)
            {
                DimSheep(sheep);
            }
        }
    }

    private void UndimAllSheeps()
    {
        IEnumerable<GameObject> sheeps = _GM.GetSheeps();
        foreach (GameObject sheep in sheeps)
        {
            UndimSheep(sheep);
        }
    }

    private void DimSheep(GameObject sheep)
    {
        SpriteRenderer sr = _GM.GetSpriteRenderer(sheep);
        // Only alpha changes, so the sprite's tint is kept.
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, dimSheepAlpha);
    }

    private void UndimSheep(GameObject sheep)
    {
        SpriteRenderer sr = _GM.GetSpriteRenderer(sheep);
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1);
    }

    private void Update()
    {
        // This keeps following while time is paused, because the smooth move below uses unscaled
        // time.
        if (_advancedSelectionMode && _highlitedSheep)
        {
            MoveCameraToHighlitedSheep(true);
        }
    }

    private void MoveCameraToHighlitedSheep(bool smoothMove)
    {
        Vector3 newCameraPosition = _highlitedSheep.transform.position;
        newCameraPosition.z = selectionCamera.transform.position.z;

        if (!smoothMove)
        {
            selectionCamera.transform.position = newCameraPosition;
            return;
        }

        // The blend factor is unscaled delta times 5, so at 60 fps each frame covers about 8% of
        // the remaining distance.
        selectionCamera.transform.position = Vector3.Lerp(selectionCamera.transform.position, newCameraPosition, Time.unscaledDeltaTime * 5.0f);
    }

    private void ShowMagnify(bool show)
    {
        selectionCamera.SetActive(show);
    }

    private void PauseAction()
    {
        // Saving again here restores whatever time scale was active when the long press began, not
        // the value from Start.
        _savedTimeScale = Time.timeScale;
        _savedFixedDeltaTime = Time.fixedDeltaTime;
        Time.timeScale = 0;
        Time.fixedDeltaTime = 0;
    }

    private void RestartAction()
    {
        Time.timeScale = _savedTimeScale;
        Time.fixedDeltaTime = _savedFixedDeltaTime;
    }
}

/*
 * Drives the main orthographic camera from TouchScript gestures and from calls made by other
 * scripts. _desiredOrthographicSize and _desiredPosition are targets that Update eases toward
 * using unscaled time, so the easing also runs while the game is paused. Pans and some zooms move
 * the camera directly and then copy its state into the targets. After each size change,
 * CalculateLevelBounds recomputes the allowed range of the camera centre so the view stays on the
 * map, ClampCameraPosition applies that range to both the camera and the target, and
 * SheepSelection's tap margins are updated. When a pan ends, its speed is kept as inertia, which
 * Update fades over inertiaDuration.
 */
using System;
using TouchScript;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TouchCameraController : MonoBehaviour
{
    public float minZoom = 1;
    public float middleZoom = 10.0f;
    public float maxZoom = 20;

    /// <summary>
    /// When set, Start replaces maxZoom with the largest orthographic size whose view still fits
    /// inside the map.
    /// </summary>
    public bool computeMaxZoomFromMapSize = true;

    public bool invertMoveX;
    public bool invertMoveY;

    public float mapWidth = 60.0f;
    public float mapHeight = 40.0f;

    public float orthoZoomSpeed = 0.1f;
    public float inertiaDuration = 1.0f;
    public float inertiaSlowDownFactor = 0.005f;

    public bool getMapSizeFromLevelTag;
    public SheepSelection SheepSelection;
    public float _moveSpeedFactor = 15.0f;

    private Vector2 scrollDirection = Vector2.zero;
    private float _desiredOrthographicSize;
    private Vector3 _desiredPosition;
    /// <summary>
    /// SetPositionCameraSmooth sets this flag so that a target chosen before Start is not
    /// overwritten by the camera's starting position.
    /// </summary>
    private bool _desiredPositionInitialValue;

    private Camera _camera;

    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

    private Bounds levelSpriteBounds;

    private float scrollVelocity;
    private float timeTouchPhaseEnded;
    private bool _disablePanInertia;

    private void Start()
    {
        InitCamera();
        if (getMapSizeFromLevelTag)
        {
            levelSpriteBounds = Level.FindAndGetBounds();
            mapWidth = levelSpriteBounds.size.x;
            mapHeight = levelSpriteBounds.size.y;
        }
        if (computeMaxZoomFromMapSize)
        {
            // The view height is twice the size and its width is that times the aspect. For a 60
            // by 40 map at aspect 16/9, 60 / 1.78 ≈ 33.75 is not above 40, so maxZoom becomes
            // 16.875 and the view spans the map's width exactly.
            if (mapWidth / _camera.aspect > mapHeight)
            {
                maxZoom = 0.5f * mapHeight;
            } else
            {
                maxZoom = 0.5f * (mapWidth / _camera.aspect);
            }
        }
        if (_camera.orthographicSize > maxZoom)
        {
            _camera.orthographicSize = maxZoom;
        }
        _desiredOrthographicSize = _camera.orthographicSize;
        if (!_desiredPositionInitialValue)
        {
            _desiredPosition = _camera.transform.position;
        }
        // The size is settled before the bounds are computed, because the bounds depend on it.
        CalculateSheepSelectionMargin(_desiredOrthographicSize);
        CalculateLevelBounds();
        ClampCameraPosition();
    }

    private void InitCamera()
    {
        _camera = Camera.main;
    }

    private void CalculateSheepSelectionMargin(float orthographicSize)
    {
        // calcul linéaire en fonction de orthographicSize
        // vu empiriquement
        float lerpFac = Mathf.InverseLerp(3.6f, 9, orthographicSize);
        float margin = Mathf.Lerp(0.6f, 1.4f, lerpFac);
        SheepSelection.distanceFromSheepMargin = margin;
        margin = Mathf.Lerp(1.0f, 1.8f, lerpFac);
        SheepSelection.distanceFromSheepMarginLongPress = margin;
    }

    private void OnEnable()
    {
        EnableTouch();
    }
    
    /// <summary>
    /// Every call adds the handlers again, so calls must be paired with DisableTouch.
    /// </summary>
    public void EnableTouch()
    {
        TapGesture tg = Utils.GetTapGestureByNumberOfTouch(gameObject, 2);
        tg.Tapped += doubleTappedHandler;
        GetComponent<TransformGesture> ().TransformStarted += TransformStarted;
        GetComponent<TransformGesture> ().Transformed += Transformed;
        GetComponent<TransformGesture> ().TransformCompleted += TransformCompleted;
        GetComponent<PressGesture> ().Pressed += pressedHandler;
    }
    
    private void TransformStarted (object sender, EventArgs e)
    {
        TransformGesture gesture = sender as TransformGesture;
        panStartedHandler (gesture);
    }
    
    private void Transformed (object sender, EventArgs e)
    {
        TransformGesture gesture = sender as TransformGesture;
        
        pannedHandler (gesture);
        
        if (gesture.DeltaScale != 1)
            scaledHandler (gesture);
    }
    
    private void TransformCompleted (object sender, EventArgs e)
    {
        TransformGesture gesture = sender as TransformGesture;
        panCompletedHandler (gesture);
    }

    private void OnDisable()
    {
        DisableTouch();
    }

    public void DisableTouch()
    {
        // Setting the target to the camera's current position stops any smooth move that is still
        // running.
        _desiredPosition = _camera.transform.position;
        ClampCameraPosition();
        TapGesture tg = Utils.GetTapGestureByNumberOfTouch(gameObject, 2);
        tg.Tapped -= doubleTappedHandler;
        GetComponent<TransformGesture> ().TransformStarted -= TransformStarted;
        GetComponent<TransformGesture> ().Transformed -= Transformed;
        GetComponent<TransformGesture> ().TransformCompleted -= TransformCompleted;
        GetComponent<PressGesture> ().Pressed -= pressedHandler;
    }
    
    private void pressedHandler (object sender, EventArgs e)
    {
        // A new press after a pan has ended cancels the inertia; before any pan has ended, the end
        // time is 0 and nothing changes.
        if (timeTouchPhaseEnded != 0.0f)
        {
            scrollVelocity = 0.0f;
        }
    }
    
    private void doubleTappedHandler (object sender, System.EventArgs e)
    {
        // If the tap that began the double tap gave elixir to a sheep, no zoom happens.
        if (SheepSelection.LastTapHasConsequence)
        {
            return;
        }
        var gesture = sender as TapGesture;
        Vector3 p = _camera.ScreenToWorldPoint(gesture.ScreenPosition);
        ZoomAt(new Vector2(p.x, p.y));
    }


    private void panStartedHandler(TransformGesture tg)
    {
        scrollVelocity = 0.0f;
        timeTouchPhaseEnded = 0.0f;
        _disablePanInertia = false;
    }

    private void pannedHandler(TransformGesture tg)
    {
        Vector3 screenDeltaPosition = tg.DeltaPosition;
        float deltaX = screenDeltaPosition.x;
        // By default the delta is negated, so the camera moves against the finger and the world
        // appears to follow it. The delta is added to the position without scaling.
        deltaX = invertMoveX ? deltaX : deltaX * -1;
        float deltaY = screenDeltaPosition.y;
        deltaY = invertMoveY ? deltaY : deltaY * -1;
        _camera.transform.position += new Vector3(deltaX, deltaY, 0);
        _desiredPosition = _camera.transform.position;
        ClampCameraPosition();

        scrollDirection = screenDeltaPosition.normalized;
        // Time.deltaTime is 0 while paused, and this branch also avoids dividing by it.
        if (Time.deltaTime == 0 || _disablePanInertia)
        {
            scrollVelocity = 0.0f;
        } else
        {
            // Speed is distance per second, so a delta of 0.5 over 0.02 s gives 25.
            scrollVelocity = screenDeltaPosition.magnitude / Time.deltaTime;
        }
    }

    private void panCompletedHandler(TransformGesture tg)
    {
        // If the last delta has a squared length of 0.1 or less (about 0.32 in length), the finger
        // is taken as stopped and no inertia is left.
        if (Mathf.Abs(tg.DeltaPosition.sqrMagnitude) <= 0.1f)
        {
            scrollVelocity = 0.0f;
        }
        timeTouchPhaseEnded = Time.time;
    }

    private void scaledHandler(TransformGesture tg)
    {
        float lastScaleUpdatedFactor = 1;
        float newScale = tg.DeltaScale;
        if (newScale > 1)
        { // zoom out
            lastScaleUpdatedFactor = 1 - orthoZoomSpeed;
        }
        else if (newScale < 1)
        { // zoom in
            lastScaleUpdatedFactor = 1 + orthoZoomSpeed;
        }

        // The size is divided by DeltaScale times the damping factor and then clamped to the zoom
        // range; for example, size 10 with DeltaScale 1.1 gives 10 / (1.1 * 0.9) ≈ 10.1.
        float orthoSize = _camera.orthographicSize * (1/(newScale * lastScaleUpdatedFactor));
        _camera.orthographicSize = Mathf.Clamp(orthoSize, minZoom, maxZoom);
        _desiredOrthographicSize = _camera.orthographicSize;
        CalculateSheepSelectionMargin(_desiredOrthographicSize);
        CalculateLevelBounds();
        ClampCameraPosition();

        // After a pinch, inertia stays off until the next pan starts.
        _disablePanInertia = true;
        scrollVelocity = 0.0f;
    }

    private void Update()
    {
        if (_desiredOrthographicSize != _camera.orthographicSize)
        { // currently zooming
            // Unscaled time lets the zoom ease while paused. The value snaps once it is within
            // 0.01, so the easing ends instead of approaching forever. The bounds are recomputed
            // each frame because the size keeps changing.
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, _desiredOrthographicSize, Time.unscaledDeltaTime * _moveSpeedFactor);
            if (Mathf.Abs(_camera.orthographicSize - _desiredOrthographicSize) < 0.01)
            {
                _camera.orthographicSize = _desiredOrthographicSize;
            }
            CalculateLevelBounds();
            ClampCameraPosition();
        }
        // Unity's Vector3 inequality uses a small tolerance, so this easing stops once the camera
        // is close enough to the target.
        if (_desiredPosition != _camera.transform.position)
        { // currently camera.transform.position
            _camera.transform.position = Vector3.Lerp(_camera.transform.position, _desiredPosition, Time.unscaledDeltaTime * _moveSpeedFactor);
            ClampCameraPosition();
        }
        if (scrollVelocity != 0.0f && timeTouchPhaseEnded != 0.0f)
        {
            // t is the fraction of the inertia time that has passed. Inertia also stops when the
            // speed is below 2 * size / minZoom, for example 20 at size 10 with minZoom 1.
            float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
            if ((t >= 1) || (scrollVelocity < 2 * _camera.orthographicSize / minZoom))
            {
                scrollVelocity = 0.0f;
            }
            else
            {
                // slowly decrease the scrollVelocity towards 0 over time
                float lerpVelocity = Mathf.Lerp(scrollVelocity, 0.0f, t);
                // scrollVelocity itself is never reduced, so the speed falls linearly from the
                // release value. A release speed of 25 at t 0 moves 25 * 0.005 * 0.02 = 0.0025
                // units in a 0.02 s frame, against the last drag direction.
                float scrollstep = lerpVelocity * inertiaSlowDownFactor * Time.deltaTime;
                _camera.transform.position += -(Vector3)scrollDirection.normalized * scrollstep;
                _desiredPosition = _camera.transform.position;
                ClampCameraPosition();
            }
        }
    }

    private void CalculateLevelBounds()
    {
        float orthographicSize = _camera.orthographicSize;
        // The limits apply to the camera centre, so the view's edges stay inside the map. A map 60
        // wide at size 10 and aspect 1.6 gives halfWidth 16, so x must stay between -14 and 14.
        // Without the level tag the map is centred on the origin.
        float halfWidth = _camera.orthographicSize * _camera.aspect;
        if (getMapSizeFromLevelTag)
        {
            Bounds levelBounds = levelSpriteBounds;
            minX = levelBounds.min.x + halfWidth;
            maxX = levelBounds.max.x - halfWidth;
            minY = levelBounds.min.y + orthographicSize;
            maxY = levelBounds.max.y - orthographicSize;
        }
        else
        {
            minX = halfWidth - mapWidth / 2.0f;
            maxX = mapWidth / 2.0f - halfWidth;
            minY = orthographicSize - mapHeight / 2.0f;
            maxY = mapHeight / 2.0f - orthographicSize;
        }
    }

    private void ClampCameraPosition()
    {
        Vector3 v3 = _camera.transform.position;
        v3.x = Mathf.Clamp(v3.x, minX, maxX);
        v3.y = Mathf.Clamp(v3.y, minY, maxY);
        _camera.transform.position = v3;

        // The target is clamped as well, so Update never eases toward a place the camera cannot
        // reach.
        _desiredPosition.x = Mathf.Clamp(_desiredPosition.x, minX, maxX);
        _desiredPosition.y = Mathf.Clamp(_desiredPosition.y, minY, maxY);
    }

    public void ClampCameraTo(Bounds b)
    {
        float orthographicSize = _camera.orthographicSize;
        float halfWidth = _camera.orthographicSize * _camera.aspect;
        float minX = b.min.x + halfWidth;
        float maxX = b.max.x - halfWidth;
        float minY = b.min.y + orthographicSize;
        float maxY = b.max.y - orthographicSize;
        Vector3 v3 = _camera.transform.position;
        v3.x = Mathf.Clamp(v3.x, minX, maxX);
        v3.y = Mathf.Clamp(v3.y, minY, maxY);
        _camera.transform.position = v3;

        _desiredPosition.x = Mathf.Clamp(_desiredPosition.x, minX, maxX);
        _desiredPosition.y = Mathf.Clamp(_desiredPosition.y, minY, maxY);

        // The level bounds are applied last, so where they disagree with b they win.
        ClampCameraPosition();
    }

    public void ClampCameraZoomTo(float zoomFactor)
    {
        // This only lowers the size and never raises it.
        if (_desiredOrthographicSize > zoomFactor || _camera.orthographicSize > zoomFactor)
        {
            _camera.orthographicSize = zoomFactor;
            _desiredOrthographicSize = _camera.orthographicSize;
            CalculateSheepSelectionMargin(_desiredOrthographicSize);
            CalculateLevelBounds();
            ClampCameraPosition();
        }
    }

    public void TranslateCamera(float x, float y)
    {
        _camera.transform.Translate(x, y, 0);
        _desiredPosition = _camera.transform.position;
        ClampCameraPosition();
    }

    public void SetPositionCamera(float x, float y)
    {
        _camera.transform.position = new Vector3(x, y, _camera.transform.position.z);
        _desiredPosition = _camera.transform.position;
        ClampCameraPosition();
    }

    public void SetPositionCameraSmooth(float x, float y)
    {
        // This can be called before Start has cached the camera.
        if (_camera == null)
        { // for some reason the camera has not been initialized
            InitCamera();
        }
        _desiredPosition = new Vector3(x, y, _camera.transform.position.z);
        _desiredPositionInitialValue = true;
    }

    public void ZoomAt(Vector2 position)
    {
        float orthoSizeFactor;
        // The zoom cycles between levels. With min 1 and middle 10, size 20 goes to 10, size 10
        // goes to 1, and size 1 goes to 10. The test uses the current size, and the exact
        // comparison holds after easing because the ease snaps to its target.
        if (_camera.orthographicSize == minZoom)
        { // we already zoomed at
            orthoSizeFactor = middleZoom;
        }
        else if (_camera.orthographicSize > middleZoom)
        { // zoom in a the middle
            orthoSizeFactor = middleZoom;
        }
        else
        { // zoom out a the min
            orthoSizeFactor = minZoom;
        }
        ZoomToAt(orthoSizeFactor, position);
    }

    public void ZoomTo(float zoomFactor)
    {
        ZoomToAt(zoomFactor, _camera.transform.position);
    }

    public void ZoomToAt(float zoomFactor, Vector2 position)
    {
        _desiredOrthographicSize = Mathf.Clamp(zoomFactor, minZoom, maxZoom);
        _desiredPosition = new Vector3(position.x, position.y, _camera.transform.position.z);
        CalculateSheepSelectionMargin(_desiredOrthographicSize);
        CalculateLevelBounds();
        ClampCameraPosition();
    }

    public void ZoomOrthoCamera(Vector3 zoomTowards, float amount)
    {
        // The factor uses the size before the change. Size 10 with amount 1 moves the camera 10%
        // of the way toward the point while the size becomes 9. If clamping leaves the size
        // unchanged, nothing moves.
        float multiplier = (1.0f / _camera.orthographicSize * amount);

        var newSize = Mathf.Clamp(_camera.orthographicSize - amount, minZoom, maxZoom);
        var sizeChanged =  _camera.orthographicSize != newSize;

        if(sizeChanged == false)
            return;

        _camera.transform.position += (zoomTowards - _camera.transform.position) * multiplier;
        _camera.orthographicSize = newSize;
        _desiredOrthographicSize = newSize;
        _desiredPosition = _camera.transform.position;
        CalculateSheepSelectionMargin(_desiredOrthographicSize);
        CalculateLevelBounds();
        ClampCameraPosition();
    }
}

/*
 * Desktop camera input. While the cursor is inside the window, resting it near an edge pans the
 * TouchCameraController and the scroll wheel zooms toward the cursor. Keys zoom to preset sizes,
 * save a screenshot, or load the next level or a menu. OnEnable can switch the component off on
 * mobile platforms.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using System;
using Random = UnityEngine.Random;

public class MouseKeyboardCameraController : MonoBehaviour
{
    public bool DisableOnMobilePlatforms;

    private Camera _camera;

    private TouchCameraController _touchCameraControl;

    private Rect _viewport;
    private float _margeX;
    private float _margeY;

    public float precentMouseMoveEdgeMarge = 3;
    public float movingTranslationOffset = 0.2f;

    public float ZoomScrollYFactor = 1;

    void OnEnable()
    {
        // Setting enabled to false stops Update from running on those platforms.
        if (DisableOnMobilePlatforms) {
            switch (Application.platform) {
	            case RuntimePlatform.IPhonePlayer:
	            case RuntimePlatform.Android:
	            case RuntimePlatform.MetroPlayerARM:
	            case RuntimePlatform.MetroPlayerX64:
	            case RuntimePlatform.MetroPlayerX86:
	            case RuntimePlatform.WP8Player:
	                enabled = false;
	                break;
	            default:
	                break;
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        _camera = Camera.main;
        _touchCameraControl = gameObject.GetComponent<TouchCameraController>();
        _viewport = new Rect(0, 0, 1, 1);
        // The margin is a fraction of the 0..1 viewport, so the default 3 gives 0.03, and the
        // outer 3% of each side starts a pan.
        _margeX = _viewport.width * precentMouseMoveEdgeMarge / 100;
        _margeY = _viewport.height * precentMouseMoveEdgeMarge / 100;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 mousePositionViewport = _camera.ScreenToViewportPoint(Input.mousePosition);
        mousePositionViewport.z = 0;
        // Viewport coordinates run from 0 to 1, so a cursor outside the window neither pans nor
        // zooms.
        if (_viewport.Contains(mousePositionViewport))
        {
            // The step grows with the view size and is applied per frame: size 10 with offset 0.2
            // gives 10 * 0.2 / 5 = 0.4 world units each frame.
            float offset = _camera.orthographicSize * movingTranslationOffset / 5f;

            // Each axis is tested on its own, so a cursor in a corner pans diagonally.
            if (mousePositionViewport.x > _viewport.width - _margeX)
                _touchCameraControl.TranslateCamera(offset, 0);

            if (mousePositionViewport.x < _margeX)
                _touchCameraControl.TranslateCamera(-offset, 0);

            if (mousePositionViewport.y > _viewport.height - _margeY)
                _touchCameraControl.TranslateCamera(0, offset);

            if (mousePositionViewport.y < _margeY)
                _touchCameraControl.TranslateCamera(0, -offset);

            // mouse scrolling
            float scrollY = Input.mouseScrollDelta.y;
            // Only the sign of the scroll is used; one wheel step passes plus or minus
            // ZoomScrollYFactor, and a positive amount shrinks the orthographic size.
            if(scrollY != 0)
            {
                Vector3 mouseWorld = _camera.ScreenToWorldPoint(Input.mousePosition);
                if (scrollY > 0)
                { // zoom in
                    _touchCameraControl.ZoomOrthoCamera(mouseWorld,1 * ZoomScrollYFactor);
                }
                else
                { // zoom out
                    _touchCameraControl.ZoomOrthoCamera(mouseWorld,-1 * ZoomScrollYFactor);
                }
            }
        }
        // These keys form one else-if chain, so at most one of them acts in a frame; "z" cycles
        // the zoom around the camera's current centre.
        if (Input.GetKeyDown("z"))
        {
            Vector3 p = _camera.transform.position;
            _touchCameraControl.ZoomAt(new Vector2(p.x, p.y));
        }
        else if (Input.GetKeyDown("1"))
        {
            _touchCameraControl.ZoomTo(_touchCameraControl.minZoom);
        }
        else if (Input.GetKeyDown("2"))
        {
            _touchCameraControl.ZoomTo(_touchCameraControl.middleZoom);
        }
        else if (Input.GetKeyDown("3"))
        {
            _touchCameraControl.ZoomTo(_touchCameraControl.maxZoom);
        }
        else if (Input.GetKeyDown("s"))
        {
            // CAPTURE SCREENSHOT
            string screenshotPath = "/Users/devuser/dev/hungrysheeps/media/screenshot/savecountingsheep-{0}.png";
            try
            {
                // The time is formatted with hyphens for the file name, and any failure is logged
                // rather than thrown.
                screenshotPath = string.Format(screenshotPath, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
                Application.CaptureScreenshot(screenshotPath);
            } catch(Exception e)
            {
                Debug.LogError(string.Format("Error CaptureScreenshot: {0}",e.Message));
            }
        }

        // This is a separate chain, so a level or menu key can fire in the same frame as a zoom
        // key.
        if (Input.GetKeyDown("="))
        {
            LevelManager.LoadNextLevel();
        }
        else if (Input.GetKeyDown("l"))
        {
            LevelManager.LoadMenu("LevelSelectionMenu");
        }
        else if (Input.GetKeyDown("m"))
        {
            LevelManager.LoadMenu("MainMenu");
        }
    }
}

using TouchScript.Gestures;
using UnityEngine;

// The main camera's input in a level: its gestures (a tap, a double tap, a long press, press, release, pan/pinch),
// the sheep selection, whose long press shows the magnifier camera on a sheep and dims the others, the touch camera
// (drag, pinch, double tap; kept within the "Level" object's bounds, its largest zoom from their size) and the mouse
// and keys (pointer at an edge, wheel, zoom and level keys).
public static class CameraRig {
    public const float MinZoom = 3, MiddleZoom = 5;

    // Returns the touch camera, for the scenes that move or limit it (Level1InputController, CameraLimiter).
    public static TouchCameraController Add(GameObject camera) {
        Make.Add<TapGesture>(camera);
        Make.Add<TapGesture>(camera, t => t.NumberOfTapsRequired = 2);
        Make.Add<LongPressGesture>(camera);
        Make.Add<ReleaseGesture>(camera);
        Make.Add<PressGesture>(camera);
        Make.Add<TransformGesture>(camera);

        var magnifier = Make.Object("SelectionCamera", camera.transform);
        Make.Add<Camera>(magnifier, c => { c.orthographic = true; c.orthographicSize = 1.5f; });
        magnifier.SetActive(false);
        var dimmer = Make.Object("SelectionDimmer", camera.transform, 0, 0);
        Make.Sprite(dimmer, 40, 30, 100).color = new Color(0, 0, 0, 0.3f);
        var selection = Make.Add<SheepSelection>(camera, s => { s.selectionCamera = magnifier; s.enableOnActivate = dimmer; });

        var touch = Make.Add<TouchCameraController>(camera, t => {
            t.minZoom = MinZoom;
            t.middleZoom = MiddleZoom;
            t.getMapSizeFromLevelTag = true;
            t.computeMaxZoomFromMapSize = true;
            t.SheepSelection = selection;
        });
        Make.Add<MouseKeyboardCameraController>(camera);
        return touch;
    }
}

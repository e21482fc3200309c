using System.Globalization;
using UnityEngine;
using Xunit;

// Camera and input (JOBS 22, 23) in Level2: the "Level" object is 34 x 17 around (0, -1.5), the camera starts there
// with size 8 (its largest zoom is 8.5, half the level's height), the screen is 1280 x 720.
public class CameraTests : TestGame {
    /// <summary>
    /// Read Camera.main on each use, so the checks after a second Start("Level2") see that scene's
    /// camera.
    /// </summary>
    static Camera Cam => Camera.main;
    static Vector3 At => Cam.transform.position;
    /// <summary>
    /// The largest camera x at which the view's right edge is still inside the level. Half the
    /// view's width is orthographicSize * aspect. At size 8 on 1280 x 720 that is 8 * 16 / 9 ≈
    /// 14.22, so the bound is 17 - 14.22 ≈ 2.78.
    /// </summary>
    static float RightBound => Level.FindAndGetBounds().max.x - Cam.orthographicSize * Cam.aspect;
    /// <summary>
    /// Half the level's height, 17 / 2 = 8.5.
    /// </summary>
    static float MaxZoom => Level.FindAndGetBounds().size.y / 2;

    static string Words(string command, Vector3 position) {
        // Uses invariant culture so that -1.2 is written with a point under any locale.
        return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", command, position.x, position.y);
    }

    // The player's pointer rests in the middle of the window: no edge scrolling.
    void StartLevel() {
        Start("Level2");
        Do("mouse 640 360", "wait 0.5");
    }

    [Fact]
    public void DragPinchAndDoubleTapMoveTheCameraWithinTheLevel() {
        StartLevel();
        Assert.Equal(new Vector3(0, -1.5f, -10), At);

        // A double tap that gives an elixir to a sheep does not zoom.
        Do("set BubbleElixir true");
        var sheep = Find("PlacedSheep").transform.position;
        Do(Words("tap", sheep), Words("tap", sheep), "wait 1");
        Assert.Equal(" x9", Find("BubbleElixir").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Equal(8, Cam.orthographicSize);
        Assert.Equal(new Vector3(0, -1.5f, -10), At);

        // A drag moves the camera by the drag, goes on a little once lifted, and stops at the level's bound.
        Do("down 0 0", "move -2 0");
        // The camera moves opposite to the drag: dragging 2 units left shows what lies 2 units to
        // the right.
        Assert.Equal(2, At.x, 2);
        Do("up -2 0", "wait 0.5");
        // After release the camera keeps gliding, but by less than 0.2.
        Assert.InRange(At.x, 2.01f, 2.2f);
        Do("down 0 0", "move -5 1", "up -5 1");
        // The drag of (-5, 1) would put x near 7, so it stops at RightBound. The view is 16 high
        // and the level runs from -10 to 7, so y stays within -2..-1. The upward drag asks for
        // -2.5 and gets -2.
        Assert.Equal(RightBound, At.x, 3);
        Assert.Equal(-2, At.y, 3);

        // A double tap away from sheep zooms to the middle zoom at that point.
        Do("tap 1 -1.2", "tap 1 -1.2", "wait 1");
        Assert.Equal(CameraRig.MiddleZoom, Cam.orthographicSize);
        Assert.Equal(1, At.x, 2);
        Assert.Equal(-1.2f, At.y, 2);

        // Pinching zooms within minZoom..maxZoom; at the largest zoom the camera fits the level's height.
        Do("pinch 0.3", "pinch 0.3");
        // Two pinches of 0.3 would zoom out past 8.5. At that size the view is exactly as high as
        // the level, so the only y left is its centre, -1.5.
        Assert.Equal(MaxZoom, Cam.orthographicSize);
        Assert.Equal(-1.5f, At.y, 3);
        Do("pinch 2");
        // A single pinch of 2 zooms in, but does not reach MinZoom.
        Assert.InRange(Cam.orthographicSize, CameraRig.MinZoom + 0.1f, 8.4f);
        Do("pinch 3", "pinch 3", "pinch 3");
        Assert.Equal(CameraRig.MinZoom, Cam.orthographicSize);

        // A CameraLimiter holds the camera to its box and to the middle zoom.
        var touch = Cam.GetComponent<TouchCameraController>();
        // A box 24 wide around x = 4 has its left edge at -8.
        Make.Add<CameraLimiter>(Make.Object("Limiter"), l => { l.Camera = touch; l.Position = new Vector2(4, -1.5f); l.Width = 24; l.Height = 12; });
        Do("pinch 0.3", "down 0 0", "move 9 0", "up 9 0");
        Assert.Equal(CameraRig.MiddleZoom, Cam.orthographicSize);
        // The pinch out is held at MiddleZoom. The drag to the right is held where the view's left
        // edge meets the limiter's left edge at -8.
        Assert.Equal(-8 + CameraRig.MiddleZoom * Cam.aspect, At.x, 3);

        // In a level narrower than the screen's shape, the largest zoom fits the level's width.
        Start("Level2");
        // At height 17 the view would be 8.5 * 16 / 9 ≈ 15.1 units to each side. That is wider
        // than the level's half width of 14, so the width sets the zoom (about 7.875).
        Find("Level").GetComponent<Level>().width = 28;
        Do("mouse 640 360", "pinch 0.3", "pinch 0.3");
        Assert.Equal(14, Cam.orthographicSize * Cam.aspect, 3);
        // The view spans the whole level, so the only x left is its centre.
        Assert.Equal(0, At.x, 3);
    }

    [Fact]
    public void PointerWheelAndKeysMoveZoomAndChangeScenes() {
        StartLevel();
        Assert.Equal(new Vector3(0, -1.5f, -10), At);

        // The pointer at the right edge scrolls right, up to the level's bound.
        Do("mouse 1279 360", "wait 0.04");
        // 0.04 s of edge scrolling moves the camera a little, well short of the bound.
        Assert.InRange(At.x, 0.1f, 1);
        Do("wait 1");
        Assert.Equal(RightBound, At.x, 3);
        Assert.Equal(-1.5f, At.y);

        // The wheel zooms towards the pointer.
        Do("mouse 960 540");
        var before = At;
        // Taken before the scroll, because the same screen point maps elsewhere once the camera
        // has zoomed.
        var pointer = Cam.ScreenToWorldPoint(new Vector3(960, 540, 0));
        Do("scroll 1");
        Assert.Equal(7, Cam.orthographicSize);
        // Zooming 8 to 7 moves the camera 1 - 7 / 8 = 1/8 of the way to the pointer. That keeps
        // the world point under the pointer where it was.
        Assert.Equal(before.x + (pointer.x - before.x) / 8, At.x, 3);
        Assert.Equal(before.y + (pointer.y - before.y) / 8, At.y, 3);
        Do("scroll -1");
        Assert.Equal(8, Cam.orthographicSize);

        // Keys 1, 3 and 2 zoom to the smallest, largest and middle zoom; z zooms in where the camera is.
        Do("key 1", "wait 1");
        Assert.Equal(CameraRig.MinZoom, Cam.orthographicSize);
        Do("key 3", "wait 1");
        Assert.Equal(MaxZoom, Cam.orthographicSize);
        Do("key 2", "wait 1");
        Assert.Equal(CameraRig.MiddleZoom, Cam.orthographicSize);
        Do("key z", "wait 1");
        Assert.Equal(CameraRig.MinZoom, Cam.orthographicSize);

        Do("key s");
        // The screenshot is checked by its logged file name.
        Assert.Contains(Log, line => line.StartsWith("CaptureScreenshot: ") && line.Contains("savecountingsheep-"));
        Do("key l");
        Assert.Equal("LevelSelectionMenu", Scene);

        PlaySettings.SetString("Language", "en");
        StartLevel();
        Do("key m");
        Assert.Equal("MainMenu", Scene);

        StartLevel();
        // Started from Level2, so the level recorded as last is Level3.
        Do("key =");
        Assert.Equal("Level3", PlaySettings.GetString("LastLevel"));
        Assert.Equal("JumpingAbilityMenu", Scene);
    }
}

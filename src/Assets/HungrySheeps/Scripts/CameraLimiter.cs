/*
 * Each frame after Update, caps the shared camera's zoom at its middle zoom and keeps the view
 * inside a Width by Height rectangle centred on Position, drawn green in the editor.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraLimiter : MonoBehaviour
{

    public bool SetAtStart;
    public TouchCameraController Camera;

    public Vector2 Position;
    private Bounds _cachedBounds;
    public float Width = 60.0f;
    public float Height = 60.0f;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(Position, new Vector3(Width, Height, 0));
    }

    public Bounds GetBounds()
    {
        return new Bounds(Position, new Vector3(Width, Height, 0));
    }

    private void LateUpdate()
    {
        // Zoom is capped first because the position limits depend on the current orthographic
        // size.
        Camera.ClampCameraZoomTo(Camera.middleZoom);
        Camera.ClampCameraTo(GetBounds());
    }

}

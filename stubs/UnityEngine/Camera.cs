// Stand-in for UnityEngine.Camera (Unity engine): the main camera and orthographic screen/viewport/world
// conversions (screen (0,0) at the bottom left, the camera looks along +z); fieldOfView is only kept.
namespace UnityEngine {
    public class Camera : Behaviour {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; }
        public float aspect => (float)EngineHost.ScreenWidth / EngineHost.ScreenHeight;

        public static Camera main {
            get {
                foreach (Camera camera in FindObjectsOfType<Camera>()) {
                    if (camera.enabled && camera.CompareTag("MainCamera")) {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) {
            return new Vector3(position.x / EngineHost.ScreenWidth, position.y / EngineHost.ScreenHeight, position.z);
        }
        /// <summary>
        /// Every conversion here is orthographic, and orthographic and fieldOfView are never read,
        /// so a camera set to perspective still converts as if orthographic, unlike Unity, which
        /// projects through the field of view.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position) {
            var local = new Vector3((position.x * 2f - 1f) * orthographicSize * aspect, (position.y * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (orthographicSize * aspect) * 0.5f + 0.5f) * EngineHost.ScreenWidth,
                (local.y / orthographicSize * 0.5f + 0.5f) * EngineHost.ScreenHeight, local.z);
        }
    }
}

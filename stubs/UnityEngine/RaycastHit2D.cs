// Stand-in for UnityEngine.RaycastHit2D (Unity 2D physics): one hit of a ray; true when it hit something.
namespace UnityEngine {
    public struct RaycastHit2D {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }
}

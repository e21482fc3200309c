// Stand-in for UnityEngine.Collision2D and ContactPoint2D (Unity 2D physics): what a collision message carries.
namespace UnityEngine {
    public struct ContactPoint2D {
        public Vector2 point { get; internal set; }
    }

    public class Collision2D {
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }
}

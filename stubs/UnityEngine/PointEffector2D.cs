// Stand-in for UnityEngine.PointEffector2D (Unity 2D physics): pushes the bodies inside its object's collider away from its centre.
namespace UnityEngine {
    public class PointEffector2D : Behaviour {
        public float forceMagnitude { get; set; }
    }
}

// Stand-in for UnityEngine.Rigidbody2D, RigidbodyType2D and ForceMode2D (Unity 2D physics): velocity, mass, gravity scale, body type, forces.
using System;

namespace UnityEngine {
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component {
        [field: NonSerialized] public Vector2 velocity { get; set; }
        [field: NonSerialized] public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        public bool simulated { get; set; } = true;

        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal Vector2 velocityBeforeContacts;

        public bool isKinematic {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // As in Box2D: only a dynamic body takes forces; an impulse changes the velocity at once,
        // a force is kept until the next step.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
            if (bodyType != RigidbodyType2D.Dynamic) {
                return;
            }
            if (mode == ForceMode2D.Impulse) {
                velocity += force / mass;
            } else {
                this.force += force;
            }
        }

        public void WakeUp() {
        }
    }
}

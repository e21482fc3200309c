// Stand-in for UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D (Unity 2D physics): shape, offset, trigger flag, world bounds.
using System;

namespace UnityEngine {
    // A collider's shape in world space: an oriented box (centre, unit axes, half sizes) or a circle.
    internal struct Shape2D {
        public bool circle;
        public Vector2 center, axisX, axisY;
        public float halfX, halfY, radius;
        public Vector2 min, max;
    }

    public abstract class Collider2D : Behaviour {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        [NonSerialized] internal Shape2D shape;
        [NonSerialized] internal Rigidbody2D body;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public Bounds bounds {
            get {
                UpdateShape();
                Vector2 center = (shape.min + shape.max) * 0.5f, size = shape.max - shape.min;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(size.x, size.y, 0f));
            }
        }

        internal abstract void UpdateShape();
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; } = Vector2.one;

        internal override void UpdateShape() {
            Vector2 center = transform.TransformPoint(offset);
            Vector2 ex = (Vector2)transform.TransformPoint(offset + new Vector2(size.x * 0.5f, 0f)) - center;
            Vector2 ey = (Vector2)transform.TransformPoint(offset + new Vector2(0f, size.y * 0.5f)) - center;
            shape.circle = false;
            shape.center = center;
            shape.halfX = ex.magnitude;
            shape.halfY = ey.magnitude;
            shape.axisX = shape.halfX > 1e-6f ? ex / shape.halfX : (Vector2)transform.right;
            shape.axisY = shape.halfY > 1e-6f ? ey / shape.halfY : (Vector2)transform.up;
            Vector2 extents = new Vector2(Mathf.Abs(ex.x) + Mathf.Abs(ey.x), Mathf.Abs(ex.y) + Mathf.Abs(ey.y));
            shape.min = center - extents;
            shape.max = center + extents;
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius { get; set; } = 0.5f;

        internal override void UpdateShape() {
            Vector3 scale = transform.lossyScale;
            shape.circle = true;
            shape.center = transform.TransformPoint(offset);
            shape.radius = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            shape.axisX = Vector2.right;
            shape.axisY = Vector2.up;
            shape.halfX = shape.halfY = shape.radius;
            shape.min = shape.center - new Vector2(shape.radius, shape.radius);
            shape.max = shape.center + new Vector2(shape.radius, shape.radius);
        }
    }
}

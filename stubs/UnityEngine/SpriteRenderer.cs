// Stand-in for UnityEngine.SpriteRenderer (Unity engine): no drawing; sprite, colour and bounds of a
// host-set size (default 1x1) times the object's scale, centred on the object.
using System;

namespace UnityEngine {
    public class SpriteRenderer : Renderer {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1, 1);

        public override Bounds bounds {
            get {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position,
                    new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0));
            }
        }
    }
}

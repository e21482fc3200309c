// Stand-in for UnityEngine.Renderer (Unity engine): no drawing; enabled flag, materials, sorting, bounds.

namespace UnityEngine {
    public class Renderer : Component {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
}

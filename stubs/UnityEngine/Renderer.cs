// Stand-in for UnityEngine.Renderer (Unity engine): no drawing; enabled flag, materials, sorting, bounds.
using System;

namespace UnityEngine {
    public class Renderer : Component {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        [NonSerialized] bool ownMaterial;

        public Material material {
            get {
                if (!ownMaterial && sharedMaterial != null) {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
}

// Stand-in for Standard Assets' ImageEffectBase (camera image effects): the shader and its material, as nothing is drawn.
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
    public class ImageEffectBase : MonoBehaviour {
        public Shader shader;
        [NonSerialized] Material createdMaterial;

        protected Material material {
            get {
                if (createdMaterial == null) {
                    createdMaterial = new Material(shader);
                }
                return createdMaterial;
            }
        }
    }
}

// Stand-in for UnityEngine.Material (Unity engine): float properties kept in a dictionary.
using System.Collections.Generic;

namespace UnityEngine {
    public class Material : Object {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader) {
            name = shader != null ? shader.name : "";
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
    }
}

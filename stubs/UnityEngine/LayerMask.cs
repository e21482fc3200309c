// Stand-in for UnityEngine.LayerMask (Unity engine): layer bit mask and this game's fixed layer-name table.
using System;

namespace UnityEngine {
    public struct LayerMask {
        static readonly string[] layerNames = new string[32];

        static LayerMask() {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
            layerNames[8] = "Terrain";
            layerNames[9] = "Sheeps";
            layerNames[10] = "Enemies";
            layerNames[11] = "PowerUp";
            layerNames[12] = "Effects";
        }

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public static int NameToLayer(string layerName) =>
            string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layerNames, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames) {
            int mask = 0;
            foreach (string name in layerNames) {
                int layer = NameToLayer(name);
                if (layer >= 0) {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}

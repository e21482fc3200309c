// Stand-in for UnityEngine.LayerMask (Unity engine): layer bit mask and this game's fixed layer-name table.
using System;

namespace UnityEngine {
    public struct LayerMask {
        static readonly string[] layerNames = new string[32];

        /// <summary>
        /// Unlike Unity, the names are fixed here, not read from project settings.
        /// </summary>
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

        public static int NameToLayer(string layerName) =>
            string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layerNames, layerName);
    }
}

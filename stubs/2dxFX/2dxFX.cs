// Stand-in for the 2dxFX sprite shader effects: their settings only, as nothing is drawn.
using UnityEngine;

public class _2dxFX_DesintegrationFX : MonoBehaviour {
    public float Desintegration;
}

public class _2dxFX_WaterAndBackground : MonoBehaviour {
    public float EValue = 1;
    public float Speed = 1;
    public float Light = 1;
}

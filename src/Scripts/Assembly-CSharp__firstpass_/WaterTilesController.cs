/*
 * At start, if its own flag and both PlaySettings checks allow it, adds a
 * _2dxFX_WaterAndBackground effect with fixed values to each direct child tile. It also tints that
 * child's SpriteRenderer with _2dxFX_WaterColor. If any check fails, the children are left
 * untouched.
 */
using UnityEngine;

public class WaterTilesController : MonoBehaviour
{
    public bool Use2dxFX_WaterAndBackground = true;


    public Color	_2dxFX_WaterColor;
	// Use this for initialization
	void Start ()
    {
        if (Use2dxFX_WaterAndBackground)
        {
            if (PlaySettings.CanUse2dxFX())
            {
                if (PlaySettings.Use2dxFXForWater())
                {
                    // Use the 2dxFX_WaterAndBackground's water effect for each child water tiles
                    for (int  i = 0; i < transform.childCount; i++)
                    {
                        var waterTileGameObject = transform.GetChild(i);

                        var script = waterTileGameObject.gameObject.AddComponent<_2dxFX_WaterAndBackground>();
                        script.EValue = 0.6f;
                        script.Speed = 0.1f;
                        script.Light = 0;

                       
                        var spriteRenderer = waterTileGameObject.GetComponent<SpriteRenderer>();
                        spriteRenderer.color = _2dxFX_WaterColor;
                    }
                }
            }
        }
	}

	
	
}

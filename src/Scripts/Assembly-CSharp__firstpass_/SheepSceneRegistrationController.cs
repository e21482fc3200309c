/*
 * At start, registers every object tagged "Sheep" that is already active in the scene with the
 * game manager. Each one gets the configured material and colour and keeps its current sprite
 * sorting order.
 */
using UnityEngine;

public class SheepSceneRegistrationController : MonoBehaviour {
    public Material SheepMaterial;
    public Color SheepColor;
    // Use this for initialization
    void Start () {
        GameObject[] sheepsGos = GameObject.FindGameObjectsWithTag("Sheep");

        GameManager GM = GameManager.FindGameManagerObject();
        foreach (var sheepGo in sheepsGos)
        {
            GM.RegisterSheep(sheepGo);
            ApplySheepProperties(sheepGo, GM);

        }
    }
    private void ApplySheepProperties(GameObject sheep, GameManager GM)
    {
        var quadSpriteRenderer = GM.GetSpriteRenderer(sheep);
               
        GM.SetSpriteRendererProperties(sheep, quadSpriteRenderer.sortingOrder, SheepMaterial, SheepColor   );
        
        
    }


}

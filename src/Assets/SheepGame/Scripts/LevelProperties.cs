using UnityEngine;

/// <summary>
/// Looked up through a GameObject named "LevelProperties". Level1InputController ends its color
/// fade 5 s before timeLimitInSeconds, and Level1Anim1Controller may overwrite nbSheepToSave from
/// stored state.
/// </summary>
public class LevelProperties : MonoBehaviour {
    // Time Limit in seconds
    public int timeLimitInSeconds;

    // Help prefab to show
    public GameObject helpPrefab;

    // Number of elixirs to provide in the level
    public int nbStoneElixir = 10;
    public int nbBubbleElixir = 10;
    public int nbBigCandyElixir = 10;
    public int nbExplosionElixir = 10;
    public int nbThrowElixir = 10;
    public int nbHealthUpElixir = 10;
    public int nbElectricityElixir = 10;
    public int nbJumpElixir = 10;
    public int nbAirFlowTopElixir = 10;
    public int nbAirFlowHorizontalElixir = 10;
    public int nbPouElixir = 10;
    public int nbPunchElixir = 10;

    // Set to true to override elixir numbers defined in game object children
    public bool overrideValuesInGameObjects = true;

    // Number of slot in level
    public int nbSheepToSave = 10;

    // Number of sheeps in level
    public int nbSheepSavable = 50;

    public float distanceBetweenSheep = 1f;
    public bool canKillAllSheeps = true;
}

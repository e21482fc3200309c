/*
 * Drops a batch of sheep from the sky at scene start. Start disables off-level destruction in the
 * game manager and pauses the four cloud systems. If a temporary level state is stored in
 * PlaySettings, it spawns only the unsaved sheep and passes the stored totals to the level
 * properties and the rules. Each sheep is created kinematic at a random offset and angle around
 * SheepCenter. A coroutine then turns its physics on after a random delay of up to
 * MaxReleaseDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Level1Anim1Controller : MonoBehaviour {
    public Vector3 SheepCenter;
    public float MaxReleaseDelay;
    public int NbSheep;
    public float SheepCreationHorizontalRange;
    public float SheepCreationVerticalRange;

    GameManager _GM;

    public ParticleSystem Clouds, Clouds2, Clouds3, Clouds4;

    void Start() {
        _GM = GameManager.FindGameManagerObject();
        // DestroyOnOutsideLevel checks this flag, so sheep spawned above the level bounds are not
        // removed.
        _GM.IgnoreDestroyOnOutsideLevel = true;

        PauseClouds();

        if (PlaySettings.HasKey("Tmp.LevelState.NbSheepAtStart")) {
            var levelPropertiesObject = GameObject.Find("LevelProperties");
            var levelProperties = levelPropertiesObject.GetComponent<LevelProperties>();
            var gameRulesController = GameRulesController.FindGameRulesControllerObject();

            // Example: 20 sheep at start and 7 saved gives 13 sheep to drop. Without the stored
            // keys, the inspector value of NbSheep is used.
            NbSheep = PlaySettings.GetInt("Tmp.LevelState.NbSheepAtStart")
                      - PlaySettings.GetInt("Tmp.LevelState.NbSavedSheep");
            levelProperties.nbSheepToSave = PlaySettings.GetInt("Tmp.LevelState.NbSheepToSave");
            gameRulesController.OverrideNbSheepAtStart(PlaySettings.GetInt("Tmp.LevelState.NbSheepAtStart"));
            gameRulesController.OverrideNbSheepSaved(PlaySettings.GetInt("Tmp.LevelState.NbSavedSheep"));
        }

        for (var i = 0; i < NbSheep; i++) {
            var sheep = CreateASheep();
            var releaseDelay = Random.value * MaxReleaseDelay;
            StartCoroutine(ReleaseASheep(releaseDelay, sheep));
        }
    }

    GameObject CreateASheep() {
        // The offset is uniform within plus or minus the horizontal and vertical ranges around
        // SheepCenter.
        var spawnPosition = new Vector3(
            Random.Range(-SheepCreationHorizontalRange, SheepCreationHorizontalRange),
            Random.Range(-SheepCreationVerticalRange, SheepCreationVerticalRange),
            0f) + SheepCenter;

        GameObject sheep = _GM.CreateSheep("falling", spawnPosition, 1, Quaternion.identity);
        var rb = sheep.GetComponent<Rigidbody2D>();
        // Kinematic keeps the sheep from falling until its release coroutine runs.
        rb.isKinematic = true;
        var randomAngle = Random.Range(0f, 360f);
        sheep.transform.Rotate(new Vector3(0f, 0f, randomAngle));


        return sheep;
    }

    IEnumerator ReleaseASheep(float delay, GameObject sheep) {
        yield return new WaitForSeconds(delay);
        var rigidbody = sheep.GetComponent<Rigidbody2D>();
        rigidbody.isKinematic = false;
        // WakeUp takes the body out of sleep so it starts falling at once.
        rigidbody.WakeUp();
    }

    void Update() {
    }

    void PauseClouds() {
        Clouds.Pause();
        Clouds2.Pause();
        Clouds3.Pause();
        Clouds4.Pause();
    }
}

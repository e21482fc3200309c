/*
 * Spawns sheep for an enclosure through the game manager. Start picks one of four modes by flag
 * priority: infiniteSheep, then ReleaseOneByOne, then random placement, then RegularRepartition.
 * The first two create walking sheep over time at one spot from a recursive coroutine; the other
 * two place waiting sheep at once along the enclosure width, either timed to start or waiting
 * forever. Every created sheep gets the enclosure's material and colour. While an override time is
 * set, each also gets a temporary KillFallingDistanceYY, which RestoreKillFallingDistanceYValue
 * later writes back over all sheep.
 */
using UnityEngine;
using System.Collections;

public class SheepEnclosureController : MonoBehaviour
{
    public int numberOfSheep = 5;
    /// <summary>
    /// Passed to CreateSheep for each sheep; in the regular layout, -1 fills from the enclosure's
    /// origin moving right, and any other value fills from its far end moving left.
    /// </summary>
    public int sheepDirection = 1;
    public float firstSheepReleaseIntervalSecond = 1.0f;
    public float sheepReleaseIntervalSecond = 1.0f;
    public float enclosureWidth = 1.9f;
    public bool infiniteSheep;
    public bool ReleaseOneByOne;
    public bool RegularRepartition;
    public bool ShowFenceSprite = true;
    public bool RandomSheepRotation;
    public Material SheepMaterial;
    public Color  SheepColor;
    public bool autoStartSheep;

    // Sometimes we need a longer FallKillDistanceY :ie for Moving Ball reset :/
    public float timeOverrideKillFallingDistanceY;
    /// <summary>
    /// Written to each new walking character while timeOverrideKillFallingDistanceY is still
    /// positive.
    /// </summary>
    public float valueOverrideKillFallingDistanceY;
    /// <summary>
    /// Holds the value read from the most recently overridden sheep, which
    /// RestoreKillFallingDistanceYValue writes back to every sheep.
    /// </summary>
    private float _restoreValueOverrideKillFallingDistanceY;

    /// <summary>
    /// Example: a sheep 0.1 wide and 0.08 tall gives half sizes 0.08 and 0.04, because the 0.03
    /// margin is added only horizontally.
    /// </summary>
    Vector3 GetSheepHalfSize(GameManager GM)
    {
        var sheepSize = GM.GetSheepSize();
        // Margin to add around the sheep
        float xMargin = 0.03f;
        // Great for car collider because position is the center of car
        float xSheepHalfSize = sheepSize.x / 2 + xMargin;
        float ySheepHalfSize = sheepSize.y / 2;

        return new Vector3(xSheepHalfSize, ySheepHalfSize);
    }

    // Use this for initialization
    void Start()
    {
        GameManager GM = GameManager.FindGameManagerObject();

         
        Vector3 sheepHalfSize = GetSheepHalfSize(GM);

        


        foreach (var fenceSprite in this.gameObject.GetComponentsInChildren<SpriteRenderer>())
        {
            fenceSprite.enabled = ShowFenceSprite;
        }



        Vector3 sheepLocation;

        // infiniteSheep wins over every other flag; its spawn point sits one half size right and
        // up from the enclosure origin.
        if (infiniteSheep)
        {
            sheepLocation = this.transform.position;
            sheepLocation +=  this.transform.right * sheepHalfSize.x;
            sheepLocation += this.transform.up * sheepHalfSize.y;
            StartCoroutine(DelayCreateSheep(sheepLocation, GM, firstSheepReleaseIntervalSecond, -1));
        }
        else if (ReleaseOneByOne)
        {
            sheepLocation = this.transform.position;
            sheepLocation += this.transform.right * (sheepHalfSize.x + enclosureWidth / 2);
            sheepLocation += this.transform.up * sheepHalfSize.y;
            // ReleaseOneByOne spawns near the middle of the enclosure and releases numberOfSheep
            // sheep, one per interval.
            StartCoroutine(DelayCreateSheep(sheepLocation, GM, firstSheepReleaseIntervalSecond, numberOfSheep));
        }
        // For hanging sheeps on the ceiling ***
        else if (!RegularRepartition)
        {            
            // Each x is drawn in [half width, enclosureWidth - half width], so the sheep stays
            // inside the enclosure; i counts down, so the last sheep created has index 0 and the
            // shortest auto-start wait.
            for (int i = numberOfSheep - 1; i >= 0; i--)
            {
                sheepLocation = this.transform.position;

                sheepLocation += this.transform.right *
                    Random.Range(sheepHalfSize.x, enclosureWidth - sheepHalfSize.x);

                sheepLocation += this.transform.up * sheepHalfSize.y;
                NoDelayCreateSheep(sheepLocation, GM, i, numberOfSheep);
            }
        }
        else
        {
 

            // (1.8 - 0.05*2) / 5 ~ 0.34
            var widthRepart = (enclosureWidth - sheepHalfSize.x * 2) / numberOfSheep;

            var startPosition = this.transform.position;
            var movingVector = this.transform.right;

            if (sheepDirection != -1)
            {
                movingVector = -movingVector;
                startPosition = this.transform.position + this.transform.right * enclosureWidth;
            }

            sheepLocation = startPosition;
            sheepLocation += movingVector * sheepHalfSize.x;
            sheepLocation += this.transform.up * sheepHalfSize.y;

            // Example: width 1.9, half size 0.08 and 5 sheep give a step of 0.348, so sheep sit at
            // 0.08, 0.428, 0.776, 1.124 and 1.472 from the start edge.
            for (int i = 0; i < numberOfSheep; i++)
            {
                NoDelayCreateSheep(sheepLocation, GM, i, numberOfSheep);
                sheepLocation += movingVector * widthRepart;
            }
        }


        // Override "Out of Level" value
        if (timeOverrideKillFallingDistanceY > 0)
        {
            // The override is undone after timeOverrideKillFallingDistanceY seconds; with zero or
            // a negative time, sheep keep their own value.
            Invoke("RestoreKillFallingDistanceYValue", timeOverrideKillFallingDistanceY);
        }
        


    }

    /// <summary>
    /// Setting the time to 0 first stops ApplySheepProperties from overriding sheep created later;
    /// then every sheep the game manager returns that has a WalkingCharacter gets the saved value
    /// back.
    /// </summary>
    private void RestoreKillFallingDistanceYValue()
    {
        timeOverrideKillFallingDistanceY = 0;
        GameManager GM = GameManager.FindGameManagerObject();
        var sheeps = GM.GetSheeps();

        foreach(var sheep in sheeps)
        {
            var sheepScript = sheep.GetComponent<WalkingCharacter>();
            if (sheepScript)
            {
                sheepScript.KillFallingDistanceYY = _restoreValueOverrideKillFallingDistanceY;
            }
        }
    }

    /// <summary>
    /// With autoStartSheep, sheep i waits firstSheepReleaseIntervalSecond +
    /// sheepReleaseIntervalSecond * i; for example, 1.0 and 1.0 give 1, 2 and 3 seconds for i = 0,
    /// 1 and 2. Without it, the sheep never starts on its own.
    /// </summary>
    private void NoDelayCreateSheep(Vector3 sheepLocation, GameManager GM, int i, int nbSheep)
    {
        var newSheep = GM.CreateSheep("waiting", sheepLocation, sheepDirection, this.transform.rotation);

        if (RandomSheepRotation)
        {
            newSheep.transform.Rotate(0, 0, Random.Range(0, 359), Space.World);
        }

        // To start automatically ?
        var sheepController = newSheep.GetComponent<WaitingSheepController>();
        if (autoStartSheep)
        {
            var waitTime = firstSheepReleaseIntervalSecond + sheepReleaseIntervalSecond * i;
            sheepController.TimeBeforeWalk = waitTime;
        }
        else
        {
            sheepController.WaitForever = true;
        }

        ApplySheepProperties(newSheep, GM);
    }

    /// <summary>
    /// Each call waits, spawns one sheep, then starts itself again with the regular interval and
    /// one fewer remaining. Example: a count of 3 spawns at 3, 2 and 1 and stops at 0. A count of
    /// -1 is turned into 0 first, so the next call gets -1 again and the release never ends.
    /// </summary>
    private IEnumerator DelayCreateSheep(Vector3 sheepLocation, GameManager GM, float interval, int nbSheepRemaining)
    {
        yield return new WaitForSeconds(interval);

        if (nbSheepRemaining == 0)
        {
            yield break;
        }
        if (nbSheepRemaining == -1)
        {
            nbSheepRemaining = 0;
        }

        var sheep = GM.CreateSheep("walking", sheepLocation, sheepDirection, this.transform.rotation);
        if (RandomSheepRotation)
        {
            sheep.transform.Rotate(0, 0, Random.Range(0, 359), Space.World);
        }

        ApplySheepProperties(sheep, GM);

        StartCoroutine(DelayCreateSheep(sheepLocation, GM, sheepReleaseIntervalSecond, nbSheepRemaining - 1));
    }

    /// <summary>
    /// Keeps the sheep's current sorting order, so only material and colour change.
    /// </summary>
    private void ApplySheepProperties(GameObject sheep, GameManager GM)
    {
        var quadSpriteRenderer = GM.GetSpriteRenderer(sheep);

        GM.SetSpriteRendererProperties(sheep, quadSpriteRenderer.sortingOrder, SheepMaterial, SheepColor);

        // Override out of bounds ?
        if (timeOverrideKillFallingDistanceY > 0)
        {
            var sheepScript = sheep.GetComponent<WalkingCharacter>();
            if (sheepScript)
            {
                this._restoreValueOverrideKillFallingDistanceY = sheepScript.KillFallingDistanceYY;
                sheepScript.KillFallingDistanceYY = this.valueOverrideKillFallingDistanceY;
            }
        }

    }

    /// <summary>
    /// A blue line in the editor marks the span sheep centres may use, one half width in from each
    /// end of the enclosure.
    /// </summary>
    private void OnDrawGizmos()
    {
        var sheepHalfSize = GetSheepHalfSize(GameManager.FindGameManagerObject());

        // Enclosure width (sheepHalfSize top left to right)
        Gizmos.color = Color.blue;
        var sheepLocation = transform.position;
        sheepLocation += transform.right * sheepHalfSize.x;
        var xSideMarginVector = transform.right * (enclosureWidth - sheepHalfSize.x * 2);
        Gizmos.DrawLine(sheepLocation, sheepLocation + xSideMarginVector);

    }
}

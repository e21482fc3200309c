/*
 * Decides when a sheep changes behaviour. It asks GameManager.ChangeSheepState to swap the sheep
 * into a named state and sometimes configures the returned object. Trigger contacts drive most
 * changes: water and lava kill or burn it, the level exit sets an x position to pass, and an enemy
 * ahead with no Terrain in between makes it turn and run. WalkingCharacter reports floor loss and
 * deadly impacts, and FlippableCharacter asks DirectionChanging before each turn. Init gives the
 * current state name and can copy Properties from the previous sheep.
 */
using UnityEngine;
using System.Collections;

public class SheepAI : MonoBehaviour {

    public bool NotAfraidOfEnemies;

    public float MinWalkingSeconds = 2f;
    public float MaxWalkingSeconds = 40f;
    public float MinWaitingSeconds = 3f;
    public float MaxWaitingSeconds = 10f;
    GameManager _GM;
    WalkingCharacter _walkingCharacter;

    /// <summary>
    /// Shared by every SheepAI, so each Awake takes the next ID in turn.
    /// </summary>
    static int SheepIDGenerator = 0;

    FlippableCharacter _flippableCharacter;
    string _currentState;

    int _wallMaskLayer;

    /// <summary>
    /// Lets OnTriggerStay2D check an enemy only once; entering an enemy trigger or turning around
    /// sets it again.
    /// </summary>
    bool _checkForEnemy;
    /// <summary>
    /// X position that, once passed in the facing direction, lets the sheep leave through the exit;
    /// it is set when the sheep enters the exit trigger.
    /// </summary>
    float _exitAfterPosX;

    public string GetState() { return _currentState; }

    public SheepProperties Properties;

    public void Awake()
    {
      // A later SetSheepProperties call, such as the one in Init, replaces Properties and with it
      // this ID.
      Properties.SheepID = SheepIDGenerator++;

      this._walkingCharacter = base.gameObject.GetComponent<WalkingCharacter>();
      this._flippableCharacter = base.gameObject.GetComponent<FlippableCharacter>();

      this._GM = GameManager.FindGameManagerObject();

      // Layer mask for Terrain only, so only terrain can block the line of sight to an enemy.
      this._wallMaskLayer = 1 << LayerMask.NameToLayer("Terrain");
      this._checkForEnemy = true;
      this._exitAfterPosX = 0;
    }

    public void SetSheepProperties(SheepProperties props)
    {
        this.Properties = props;
    }

    // Use this for initialization
    public void Start () {
        this._walkingCharacter = gameObject.GetComponent<WalkingCharacter>();
        if(this._walkingCharacter)
        {
            this._walkingCharacter.DeadlyImpact += DeadlyImpactDetected;
            // A sheep created while falling does not subscribe to NoMoreFloor, so losing the floor
            // does not ask for the falling state again.
            if (!IsFalling())
            {
                this._walkingCharacter.NoMoreFloor += NoMoreFloorDetected;
            }
        }

        this._flippableCharacter.DirectionChanging += DirectionChanging;
    }

    void DeadlyImpactDetected(WalkingCharacter sender)
    {
        this._GM.ShowEffect("puffFireworks", transform.position);
        AudioController.Play("SheepDeadImpactOnFloor");
        Kill();
    }
    void NoMoreFloorDetected(WalkingCharacter sender)
    {
        this._GM.ChangeSheepState("falling", this.gameObject, false);
    }
    /// <summary>
    /// Returning false blocks a turn while running; a walking sheep that turns also schedules a
    /// possible change to waiting.
    /// </summary>
    bool DirectionChanging(FlippableCharacter sender)
    {
        if(_currentState == "running")
        {
            return false;
        }

        if (_currentState == "walking")
        {
            StartCoroutine(ChangeToWaitingSheep());
        }
        this._checkForEnemy = true;
        return true;
    }

    /// <summary>
    /// After a random wait between MinWalkingSeconds and MaxWalkingSeconds (2 to 40 by default),
    /// the sheep becomes waiting for a random MinWaitingSeconds to MaxWaitingSeconds.
    /// </summary>
    IEnumerator ChangeToWaitingSheep()
    {
        yield return new WaitForSeconds(Random.Range(MinWalkingSeconds, MaxWalkingSeconds));
        // Verifica se ainda é walking depois do tempo, pois ele pode ter ficado parado por motivo.
        if(_currentState == "walking")
        {
            GameObject newSheep = this._GM.ChangeSheepState("waiting", this.gameObject, false);

            WaitingSheepController wsc = newSheep.GetComponent<WaitingSheepController>();
            wsc.TimeBeforeWalk = UnityEngine.Random.Range(MinWaitingSeconds, MaxWaitingSeconds);

        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        string tag = other.gameObject.tag;
        if (tag == "LevelExit")
        {
            // Exit point is the exit collider's centre moved by up to 0.25 either way, so each
            // sheep leaves at a slightly different x.
            this._exitAfterPosX = other.transform.position.x + other.GetComponent<CircleCollider2D>().offset.x + UnityEngine.Random.Range(-0.25f, 0.25f);
        }
        else if (tag == "Enemy")
        {
            this._checkForEnemy = true;
        } else if(tag == "Water")
        {
            this._GM.ShowEffect("waterSplash", this.gameObject.transform.position);
            Kill();
        } else if(tag == "Lava")
        {
            this._GM.ShowEffect("lavaSplash", this.gameObject.transform.position);
            GameObject newGo = this._GM.ChangeSheepState("burneddead", this.gameObject, false);
            // Unlike BurnZone, lava sets the burned sheep's WaitBeforeExplode to 10.
            newGo.GetComponent<BurnedDeadSheepController>().WaitBeforeExplode = 10;
        } else if(tag == "BurnZone")
        {
            this._GM.ChangeSheepState("burneddead", this.gameObject, false);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        string tag = other.gameObject.tag;

        if (tag == "LevelExit")
        {
            // Example: an exit centre at 10 with +0.1 jitter gives 10.1, so a right-facing sheep
            // leaves once x is above 10.1 and it stands on floor.
            if ((_flippableCharacter.direction == 1 && transform.position.x > _exitAfterPosX) ||
               (_flippableCharacter.direction == -1 && transform.position.x < _exitAfterPosX))
            {
                if(_walkingCharacter && this._walkingCharacter.FloorUnderFoot)
                    this.ExitFromLevel();
            }
        }

        // Fearless sheep still use the exit check above but skip enemy detection.
        if (this.NotAfraidOfEnemies)
        {
            return;
        }

        if (_checkForEnemy && tag == "Enemy")
        {
            Vector2 enemyPos = other.gameObject.transform.position;
            Vector2 mePos = this.gameObject.transform.position;
            Vector2 dist = (enemyPos - mePos);

            // Only an enemy in the facing direction counts, and only if a ray from the sheep to it
            // hits no Terrain.
            if (_flippableCharacter.IsSameDirection(dist))
            {
                RaycastHit2D hit = Physics2D.Raycast(transform.position, dist, dist.magnitude, _wallMaskLayer);
                if (hit.collider == null)
                {
                    EnemyInFieldOfView();
                }
            }
            // Whatever the result, checking stays off until the next enemy trigger entry or turn.
            _checkForEnemy = false;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        string tag = other.gameObject.tag;
        if (tag == "Enemy")
        {
            EnemyNoMoreInFieldOfView();
        }
    }

    /// <summary>
    /// Must run on each new state object so GetState and the carried-over Properties are set.
    /// </summary>
    public void Init(string state, SheepAI oldSheepAI)
    {
        this._currentState = state;
        if(oldSheepAI)
        {
            this.SetSheepProperties(oldSheepAI.Properties);
        }
    }

    bool IsFalling()
    {
        return (_currentState == "falling" || _currentState == "fallinghappy");
    }

    GameObject Kill()
    {
        return this._GM.ChangeSheepState("dead", this.gameObject, false);
    }

    void ExitFromLevel()
    {
        this._GM.ChangeSheepState("exiting", this.gameObject, this.transform.position, Quaternion.identity, false);
 }
    public void EnemyInFieldOfView()
    {
        // Ignored while already running or falling.
        if (_currentState != "running" && !IsFalling())
        {
            this._flippableCharacter.ChangeDirection();
            this._GM.ChangeSheepState("running", this.gameObject, false);
        }
    }

    public void EnemyNoMoreInFieldOfView()
    {
        if (_currentState == "running")
        {
            StartCoroutine(ReturnToCheckForEnemy());
        }
    }

    /// <summary>
    /// Two seconds after the enemy leaves the trigger, the sheep becomes waiting and the new
    /// waiting object turns around once more.
    /// </summary>
    IEnumerator ReturnToCheckForEnemy()
    {
        yield return new WaitForSeconds(2);
        GameObject newSheep = this._GM.ChangeSheepState("waiting", this.gameObject, false);
        newSheep.GetComponent<FlippableCharacter>().ChangeDirection();
    }

    public void JumpOn(GameObject sheep)
    {
        int direction = sheep.GetComponent<FlippableCharacter>().direction;

        // The push follows the given sheep's facing, so direction -1 gives a force of (-40.5,
        // 60.5).
        Vector3 jumpForce = new Vector3(40.5f * direction, 60.5f, 0f);
        Rigidbody2D rb = this.GetComponent<Rigidbody2D>();
        rb.AddForce(jumpForce);
    }
}

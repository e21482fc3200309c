using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public delegate void WalkingCharacterEvent(WalkingCharacter sender);

public class WalkingCharacter : MonoBehaviour
{
    /// <summary>
    /// Inside a SlowDownZone the walking speed is divided by this.
    /// </summary>
    const float _reduceSpeedFactor = 5f;
    Vector3 _previousPosition;

    public  float moveSpeed = 0.5f;
    public float wallDetectionOffset = 0.05f;
    public float floorDetectionOffset = 1f;
    public float KillFallingDistanceYY = 7f;

    public event WalkingCharacterEvent NoMoreFloor;
    public event WalkingCharacterEvent DeadlyImpact;

    Rigidbody2D _rigidBody;

    FlippableCharacter _FlippableCharacter;

    int _wallMaskLayer;

    Vector3 _floorNormal;
    public bool FloorUnderFoot { get; private set; }
    public Vector3 FloorContactPoint { get; private set; }
    public bool IsStable { get; private set; }

    public bool IsOnLeg { get; private set; }

    int _BackOnLegsDirection;

    Queue<float> _lastPosXStack;
    float _reduceSpeedFactorThisFrame;
    // Precisa andar alguns segundos sem mudar o valor de X contando qndo maxPosXAge chegar a 0. Quando isso acontecer mudamos o sentido.
    float _maxPosXReach;
    int _maxPosXAge;
    float _ignoreChangeDirectionFor;
    bool _canWalkBefore;

    float _maxFallingHeight;
    bool _deadlyImpact;

    // Use this for initialization
    void Awake()
    {
        // Very low starting values, so the first real position always counts as higher.
        this._maxPosXReach = -100000000;
        this._maxFallingHeight = -100000000;
        this._maxPosXAge = 0;
        // Direction checks are skipped for the first second after creation.
        this._ignoreChangeDirectionFor = 1;
        this._canWalkBefore = false;
        this._deadlyImpact = false;
    }

    void Start()
    {
        this._FlippableCharacter = this.GetComponent<FlippableCharacter>();

        this._rigidBody = this.GetComponent<Rigidbody2D>();
        this._wallMaskLayer = 1 << LayerMask.NameToLayer("Terrain");
        this._floorNormal = Vector3.up;
        this._BackOnLegsDirection = 0;

        this._reduceSpeedFactorThisFrame = 1f;
        // One step runs here, so FloorUnderFoot, IsOnLeg and IsStable are set before the first
        // Update.
        this.FixedUpdate();
    }

    void ChangeDirectionIfNeeded()
    {
        // Espera o tempo para ignorar troca de direção. Isso é util para quando a ovelhinha nova sai do estado do portal e volta como walking para não ficar indo e voltando o tempo todo.
        if (this._ignoreChangeDirectionFor > 0)
        {
            // During the grace time the reach follows the sheep, so stuck detection starts fresh
            // afterwards.
            this._ignoreChangeDirectionFor -= UnityEngine.Time.deltaTime;
            this._maxPosXReach = transform.position.x;
            this._maxPosXAge = 0;
            return;
        }

        // Age counts physics steps without a new furthest x in the facing direction.
        this._maxPosXAge++;

        bool canWalk = CanWalk();
        // Now enquanto estiver indo e voltando não vai ficar parado.
        if (this.moveSpeed > 0 && canWalk && this._canWalkBefore && UnityEngine.Time.timeScale > 0)
        {
            float currentPosX = transform.position.x;
            // Como a velocidade não é constante pode ter variações nos cálculos, levando a velocidade anda anda mais um pouco sem mudar o valor do Reach. Fazendo isso a gente sempre vai lá olhar a posição e resolve. Senão ia ter de colocar verificação em outros pontos.
            float posDiffXBetweenReachAndNow = UnityEngine.Mathf.Abs(this._maxPosXReach - currentPosX);
            // A jump of over 1 unit resets the reach. Age -1 gives one extra step before counting.
            if(posDiffXBetweenReachAndNow > 1)
            {
                this._maxPosXReach = currentPosX;
                this._maxPosXAge = -1;
            }

            int currentDirection = this._FlippableCharacter.direction;
            // A new furthest x in the facing direction is progress and resets the age.
            if ((currentDirection == 1 && currentPosX > this._maxPosXReach)   ||
                (currentDirection == -1 && currentPosX < this._maxPosXReach))
            {
                this._maxPosXReach = currentPosX;
                this._maxPosXAge = 0;
            }
            // After 11 steps with no progress the character turns around. At a 0.02 s step that is
            // about 0.22 s.
            if(this._maxPosXAge > 10)
            {
                this._FlippableCharacter.ChangeDirection();
                this._maxPosXReach = currentPosX;
                this._maxPosXAge = 0;
            }
        }
        this._canWalkBefore =  canWalk;
    }

    void FixedUpdate ()
    {
        Vector3 dir = transform.right * this._FlippableCharacter.direction;
        // The floor ray starts 0.04 behind in the facing direction and reaches
        // floorDetectionOffset down, Terrain only.
        RaycastHit2D hitFloor = Physics2D.Raycast(transform.position - (dir * 0.04f), Vector2.down, this.floorDetectionOffset, this._wallMaskLayer);

        this._floorNormal = hitFloor.normal;
        this.FloorUnderFoot = hitFloor.collider == null ? false : true;

        if (!this.FloorUnderFoot)
        {
            // While airborne, the highest y reached is kept for the fall-height check.
            if (this._maxFallingHeight < transform.position.y)
            {
                this._maxFallingHeight = transform.position.y;
            }

            this.IsOnLeg = false;
            // Raised on every floorless step, not once per fall.
            if(this.NoMoreFloor != null)
            {
                this.NoMoreFloor(this);
            }

        }
        else
        {
            // A too-high landing is only flagged when someone listens. The flag is consumed at the
            // next collision enter.
            if (this.DeadlyImpact != null)
            {
                if (this.IsFallingFromTooHigh())
                {
                    this._deadlyImpact = true;
                }
            }
            // Peak height resets on every grounded step, so only a continuous fall counts.
            this._maxFallingHeight = transform.position.y;

            this.FloorContactPoint = hitFloor.point;
            // Upright means the up direction is within 40 degrees of the floor normal.
            this.IsOnLeg = Vector3.Angle(transform.up, this._floorNormal) < 40;

        }

        // Magnitude is never negative, so this means speed under 0.1.
        this.IsStable = (this._rigidBody.velocity.magnitude > -0.1f && this._rigidBody.velocity.magnitude < 0.1f);

        this.ChangeDirectionIfNeeded();
    }

    public bool CanWalk()
    {
        return (this.FloorUnderFoot && this.IsStable && this.IsOnLeg);
    }

    void Update()
    {
        bool isSleeping = false;
        if (this.FloorUnderFoot && this.IsStable)
        {
            if (this.IsOnLeg)
            {
                this._BackOnLegsDirection = 0;
                if (this.moveSpeed > 0)
                {
                    this.MoveOn();
                }
                
            }
            else
            {
                this.BackOnLegs();
                isSleeping = true;
            }
        }

        // Physics is off while righting and on otherwise. It is written only when it differs.
        if(this._rigidBody.simulated == isSleeping)
        {   
            // Pra dar um refresh!
            this._rigidBody.simulated = !isSleeping;
        }
    }

    void BackOnLegs()
    {
        // Descobre pra qual direção tem de rotacionar.
        Vector3 currentRotation = transform.eulerAngles;
        Vector3 newVector3 = currentRotation;

        float z = Vector3.Angle(transform.up, this._floorNormal);
        if(this._BackOnLegsDirection == 0)
        {
            // eulerAngles.z is 0..360. The side is chosen once per righting and kept until upright
            // again.
            if(currentRotation.z > 180)
            {
                this._BackOnLegsDirection = 1;
            }
            else
            {
                this._BackOnLegsDirection = -1;
            }
        }
        newVector3.z = newVector3.z + z * this._BackOnLegsDirection;

        // Lerp by deltaTime * 5: at 60 fps about 8% of the remaining turn per frame.
        Vector3 newRotation = Vector3.Lerp(currentRotation, newVector3, UnityEngine.Time.deltaTime * 5);
        transform.eulerAngles = newRotation;
    }

    /// <summary>
    /// Crossing the floor normal with the facing, then crossing back, gives a direction along the
    /// floor surface.
    /// </summary>
    void MoveOn2()
    {
        // Com vector3 funciona se no chão a rampa for 45 graus. Vou ter que ver outra solução quando isso não for o caso.
        Vector3 sidewaysPosition = Vector3.Cross (this._floorNormal, transform.right * this._FlippableCharacter.direction);
        Vector3 walkability = Vector3.Cross(sidewaysPosition, this._floorNormal);

        // Vamos suavizar na curva. Risco de cair pra fora, mas eu acho q isso não vai acontecer pq cair tem velocidade alta.
        float adjustedMoveSpeed = this.moveSpeed / this._reduceSpeedFactorThisFrame;

        transform.Translate(walkability.normalized * adjustedMoveSpeed * UnityEngine.Time.deltaTime);
    }

    void MoveOn()
    {       
        // Vamos suavizar na curva. Risco de cair pra fora, mas eu acho q isso não vai acontecer pq cair tem velocidade alta.
        float adjustedMoveSpeed = this.moveSpeed / this._reduceSpeedFactorThisFrame;

        // Worked: speed 0.5 in a slow zone moves 0.5 / 5 = 0.1 units per second.
        Vector3 moveVectorX = transform.right * (this._FlippableCharacter.direction * adjustedMoveSpeed * UnityEngine.Time.deltaTime);

        transform.Translate(moveVectorX);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        string tag = other.gameObject.tag;
        if (tag == "SlowDownZone")
        {
            // A single factor, not a count. Leaving any SlowDownZone restores full speed even
            // while inside another.
            this._reduceSpeedFactorThisFrame = _reduceSpeedFactor;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        string tag = other.gameObject.tag;
        if (tag == "SlowDownZone")
        {
            this._reduceSpeedFactorThisFrame = 1;
        }
    }

    public float GetMaxFallingHeight()
    {
        return this._maxFallingHeight;
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Fires when a landing was flagged or the hit itself is deadly. Peak height resets after
        // every collision.
        if(this._deadlyImpact || this.CheckImpact(coll))
        {
            if(this.DeadlyImpact != null)
            {
                this.DeadlyImpact(this);
            }
            this._deadlyImpact = false;
        }

        this._maxFallingHeight = base.transform.position.y;
    }

    bool CheckImpact(Collision2D coll)
    { 

        // Above 18 the hit is always deadly and below 10 never. In between it depends on fall
        // height: from y 10 to 2 is 8 > 7.
        if(coll.relativeVelocity.magnitude > 18f)
        {
            return true;
        }

        if(coll.relativeVelocity.magnitude < 10f)
        {
            return false;
        }

        return this.IsFallingFromTooHigh();
    }

    bool IsFallingFromTooHigh()
    {
        float currentHeight = base.transform.position.y;
        float fallingDistanceY = this._maxFallingHeight - currentHeight;

        bool impacted = fallingDistanceY > this.KillFallingDistanceYY;

        return impacted;
    }

    /// <summary>
    /// Must follow Awake, which sets the sentinel height. Carrying the peak over keeps a fall that
    /// began before a state change counting.
    /// </summary>
    public void Init(WalkingCharacter oldWalkingCharacter)
    {
        if (oldWalkingCharacter)
        {
            this.KillFallingDistanceYY = oldWalkingCharacter.KillFallingDistanceYY;
            this._maxFallingHeight = oldWalkingCharacter._maxFallingHeight;
        }
    }
}

/*
 * Makes this sheep act as a launcher, checked on every physics step with raycasts on the Sheeps
 * layer. An upright sheep right beside it, along its right axis, is snapped into place next to it,
 * stopped and switched to smalljumping. A sheep resting on top, roughly aligned and above its top
 * edge, is stopped and thrown with ThrowingForce. The force is rotated with this sheep and flipped
 * by the other sheep's facing.
 */
using UnityEngine;

public class ThrowingSheepController : MonoBehaviour {

    public Vector2 ThrowingForce = new Vector2(240, 360);
    float _sheepHalfWidth;
    float _sheepHalfHeight;

    int _sheepsLayer;

    GameManager _GM;

    void Start () {
        BoxCollider2D bc = this.GetComponent<BoxCollider2D>();
        // Half sizes come from the world-space bounds of the box collider.
        this._sheepHalfWidth = bc.bounds.size.x / 2;
        this._sheepHalfHeight = bc.bounds.size.y / 2;
        this._sheepsLayer = 1 << LayerMask.NameToLayer("Sheeps");

        this._GM = GameManager.FindGameManagerObject();
    }

    void FixedUpdate () {
        // Colisão ninguem na frente
        Vector3 p1 = transform.position - transform.right * (_sheepHalfWidth + 0.1f);
        // The side ray starts 0.1 beyond one half-width behind the centre and runs twice that
        // length, so it spans both sides. Example: a half-width of 0.5 gives a ray from -0.6 to
        // +0.6 along transform.right.
        float sizeRaycast = (_sheepHalfWidth + 0.1f) * 2;
    
        RaycastHit2D[] rch2d = Physics2D.RaycastAll(p1, transform.right, sizeRaycast, _sheepsLayer);
        foreach (RaycastHit2D r in rch2d)
        {
            GameObject other = r.collider.gameObject;
            // Não acerta ele mesmo
            if (other != this.gameObject)
            {
                SheepAI otherSheepAI = other.GetComponent<SheepAI>();
                string otherSheepState = otherSheepAI.GetState();
                if (otherSheepState != "smalljumping")
                {
                    WalkingCharacter otherWC = other.GetComponent<WalkingCharacter>();
                    if (otherWC && otherWC.IsOnLeg)
                    {
                        FlippableCharacter otherFC = other.GetComponent<FlippableCharacter>();
                        // Target spot is a full width plus 0.1 away, on the side opposite the
                        // other sheep's facing. Example: with half-width 0.5 and the other facing
                        // 1, it lies 1.1 behind along transform.right.
                        Vector3 p2 = transform.position - transform.right * otherFC.direction*(_sheepHalfWidth * 2 + 0.1f);
                        // Tem de checar a distancia tbm. Desde que eu mudei para mudar o estado do outro sheep para smalljumping as vezes tinha outros imprevistos: Apareciam 2 ovelhas no lugar uma solta e o q se juntara.
                        float distance = Mathf.Abs((p2 - other.transform.position).magnitude);
                        // Only a sheep already within 0.4 of that spot is snapped there and
                        // switched.
                        if (distance < 0.4f)
                        {
                            other.transform.position = p2;
                            CancelVelocity(other);
                            this._GM.ChangeSheepState("smalljumping", other, false);
                        }
                    }
                }
            }
        }

        // Colisão ninguem por cima
        rch2d = Physics2D.RaycastAll(transform.position + transform.up * _sheepHalfHeight, transform.up, 0.1f, _sheepsLayer);      
        // This loop checks the short ray that goes 0.1 upward from this sheep's top edge.
        foreach (RaycastHit2D r in rch2d)
        {
            GameObject other = r.collider.gameObject;
            // Não acerta ele mesmo
            if (other != this.gameObject)
            {
                // Somente se estiver alinhado.
                float alignedAngle = Vector3.Angle(transform.up, other.transform.up);
                // The other sheep's up axis must be within 30 degrees of this one's.
                if (Mathf.Abs(alignedAngle) < 30)
                {
                    // Its centre must also be above this sheep's top edge in world y.
                    bool isActivelyOnTop = other.transform.position.y > (transform.position + transform.up * _sheepHalfHeight).y;
                    if (isActivelyOnTop)
                    {
                        SheepAI otherSheepAI = other.GetComponent<SheepAI>();
                        string otherSheepState = otherSheepAI.GetState();
                        if (otherSheepState != "smalljumping")
                        {
                            Rigidbody2D otherRb = CancelVelocity(other);

                            FlippableCharacter otherFC = other.GetComponent<FlippableCharacter>();
                            // Example: with the default force, a left-facing sheep gets (-240,
                            // 360), then rotated by this sheep's rotation.
                            Vector3 forceToAdd = new Vector3(ThrowingForce.x * otherFC.direction, ThrowingForce.y, 0);
                            otherRb.AddForce(transform.rotation * forceToAdd);

                            AudioController.Play("ThrowingSheepBumped");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears linear and angular velocity and returns the body so callers can add force next.
    /// </summary>
    Rigidbody2D CancelVelocity(GameObject go)
    {
        Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
        rb.velocity = Vector3.zero;
        rb.angularVelocity = 0f;
        return rb;
    }
}

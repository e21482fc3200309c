/*
 * Registers the bat as an enemy with the GameManager and can send it off screen. Awake caches the
 * manager before Start uses it to register. FlyOutOfScreen asks the manager to swap this bat for a
 * "flyingout" object, then sets that new object's flight direction and speed.
 */
using UnityEngine;

public class BatAI : MonoBehaviour
{
    public string State;
    private GameManager _GM;

    public void Awake()
    {
        _GM = GameManager.FindGameManagerObject();
    }

    public void Start()
    {
        _GM.RegisterEnemy(gameObject);
    }

    public void Init(string state, BatAI oldBatAI)
    {
        // Init only accepts the state the bat already has and throws on any other.
        if (state != State)
        {
            throw new System.Exception(string.Format("incompatible wolfAI state: {0} != {1}", state, State));
        }
        this.State = state;
    }

    public void FlyOutOfScreen()
    {
        FlippableCharacter fc = GetComponent<FlippableCharacter>();
        // Half a unit up plus one unit against the facing direction, so fc.direction 1 gives (-1,
        // 0.5, 0).
        Vector3 direction = Vector3.up / 2 + Vector3.right * (-fc.direction);
        FlyOutOfScreen(direction, 1.0f);
    }

    public void FlyOutOfScreen(Vector3 direction, float speedFactor)
    {
        // ChangeBatState returns a different object, so the settings below go to the new bat and
        // not this one.
        GameObject newBat = _GM.ChangeBatState("flyingout", this.gameObject);
        BatFlyingoutController flyingoutController = newBat.GetComponent<BatFlyingoutController>();
        flyingoutController.FlyDirection = direction;
        // The factor scales the new controller's own Speed, so 1.0 leaves it unchanged.
        flyingoutController.Speed = flyingoutController.Speed * speedFactor;
    }
}

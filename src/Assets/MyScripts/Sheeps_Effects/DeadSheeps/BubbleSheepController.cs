using UnityEngine;

public class BubbleSheepController : MonoBehaviour {

	private GameManager _GM;

	public Vector2 force = new Vector2(0.01f, 0.005f);

	Vector3 _startPosition;
	//Distance to trigger bubble pop effect from base position
	//0.05 useful distance to notice that sheep was hit, too big and big sheep 
	//in a crouch position didnt trigger bubble pop effect
	public float collisionDetectionDistance = 0.05f;


	// Use this for initialization
	void Awake () {
		_GM = GameManager.FindGameManagerObject ();
		// The start position is captured in Awake, before Start applies the push.
		_startPosition = transform.position;
	}

	void Start () {
		var rigidBody = GetComponent<Rigidbody2D> ();
		var flippableChar = GetComponent<FlippableCharacter> ();
		
		// The X force is mirrored by facing. The force is applied once, in the default Force mode.
		rigidBody.AddForce (new Vector2(force.x * flippableChar.direction, force.y));
	}

	//Bubble pop effect when hit 
	void OnCollisionEnter2D(Collision2D coll) {
        //check magnitude froma start position
        if ((_startPosition - transform.position).magnitude < collisionDetectionDistance) {
			return;
		}

		// Only hits after moving at least collisionDetectionDistance from the spawn point turn the
		// bubble into a falling sheep.
		_GM.ChangeSheepState ("falling", gameObject, false);
	}
}

using UnityEngine;

public class PouTreeController : MonoBehaviour {
    private Rigidbody2D _rigidBody;

    void Start() {
        _rigidBody = GetComponent<Rigidbody2D>();
    }

	void OnCollisionEnter2D(Collision2D coll) {
		//Play sound
		if (enabled) {
			AudioController.Play("PouSplat");
		}
	}
	
	void FixedUpdate() {
		//Doesn't touch anymore, the pou has finished its jump, freeze it
		if(_rigidBody.velocity.magnitude == 0f) {
			_rigidBody.isKinematic = true;

			//play the animation of being squashed like pacman
			var doTweenController = gameObject.GetComponent<DG.Tweening.DOTweenAnimation> ();
			// The object must carry a DOTweenAnimation.
			doTweenController.DOPlay ();

			//stop the physics update of this object
			enabled  = false;
		}
	}
}

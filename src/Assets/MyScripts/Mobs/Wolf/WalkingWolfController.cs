using UnityEngine;

public class WalkingWolfController : MonoBehaviour {
	//When he should switch to waiting AI when reaching this distance
	public float distanceToWalk;

	private Vector3 _startPosition;

	//GameObject of the simplest state of AI Wolf
	public GameObject waitingWolfPrefab;

	//GameManager to switch ai of wolf
	private GameManager _GM;

	// Use this for initialization
	void Start () {
		_startPosition = transform.position;
		_GM = GameManager.FindGameManagerObject ();
	}
	
	// Update is called once per frame
	void Update () {
		//Flip the character when it needs to rest
		if ((_startPosition - transform.position).magnitude > distanceToWalk) {

			//Switch to waiting and signal the distance
			var newGO = _GM.ChangeEnemyState ("waiting", gameObject);
			var waitingWolfController = newGO.GetComponent<WaitingWolfController> ();
			waitingWolfController.distanceToWalkAfter = distanceToWalk;
			// The waiting wolf walks the same distance again after 5 seconds and flips. This
			// repeats as a back-and-forth patrol.
			waitingWolfController.secondsBeforeWalking = 5;
		}
	}
}

using UnityEngine;
using System.Collections;

public class WaitingWolfController : MonoBehaviour {
	public float secondsBeforeWalking;
	public float distanceToWalkAfter = 4.0f;

	//GameManager to switch ai of wolf
	private GameManager _GM;

	// Use this for initialization
	IEnumerator Start () {
		_GM = GameManager.FindGameManagerObject ();

		// At zero or below, the coroutine never starts and the wolf waits until something else
		// switches it.
		if (secondsBeforeWalking > 0) {
			yield return StartCoroutine ("GoMakeARound");
		}
	}
	
	// Update is called once per frame
	void Update () {} //Insure the script can be enabled/disabled

	/// <summary>
	/// Start a couroutine with walking ai in X seconds
	/// This method is usefull after the crying baby disturbing (see wolfWakeUpController.cs)
	/// </summary>
	IEnumerator GoMakeARound () {
		yield return new WaitForSeconds(secondsBeforeWalking);

		//Change ai
		var walkingWolf = _GM.ChangeEnemyState ("walking", gameObject);

		//Set variable distance
		var walkingWolfController = walkingWolf.GetComponent<WalkingWolfController> ();
		walkingWolfController.distanceToWalk = distanceToWalkAfter;

		//Flip the wolf
		var flippableCharacter = walkingWolf.GetComponent<FlippableCharacter> ();
		// After the state switch the wolf turns round and walks back. A DirectionChanging handler
		// can refuse the turn.
		flippableCharacter.ChangeDirection ();
	}
}

using UnityEngine;

public class FallingWolfController : MonoBehaviour {
	
	private WalkingCharacter _walkingCharacter;

	//GameManager for switching ai
	private GameManager _GM;

	void Start() {
		_walkingCharacter = gameObject.GetComponent<WalkingCharacter> ();
		_GM = GameManager.FindGameManagerObject();
	}

	void Update() {
		//Make the wolf run away when hitting the floor
		if (_walkingCharacter.CanWalk ()) {
			var wolfAI = gameObject.GetComponent<WolfAI> ();
			if (wolfAI.AlwaysRunForest) {
				_GM.ChangeEnemyState ("running", gameObject);
			} else {
				_GM.ChangeEnemyState ("waiting", gameObject);
			}
		}
	}
}

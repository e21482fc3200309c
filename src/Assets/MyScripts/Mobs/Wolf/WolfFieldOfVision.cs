using UnityEngine;

public class WolfFieldOfVision : MonoBehaviour {
	//Referencement au wolf en pleine course
	public GameObject runningWolfPrefab;
	public GameObject waitingWolfPrefab;

	void OnTriggerEnter2D (Collider2D other) {
		// Disabling comes first, so later sheep entering the trigger are ignored.
		if(enabled && other.gameObject.tag == "Sheep"){
			//the wolf is replaced: it sees no more sheep
			enabled = false;
			var gameObjectParent = transform.parent.gameObject;
            var gameObjectOther = other.gameObject;

			//switch wolf to running mode
			GameManager gameManager = GameManager.FindGameManagerObject();
			// The parent is the wolf. The direction is then set on the object returned, not on the
			// parent.
			var newWolf = gameManager.ChangeEnemyState("running", gameObjectParent);

			//Reverse it in the right direction if it is facing another one
			var newWolfFlip = newWolf. GetComponent<FlippableCharacter>();
            // A sheep at exactly the same x makes the wolf face right.
            if (gameObjectOther.transform.position.x < gameObjectParent.transform.position.x)
            {
				newWolfFlip.SetDirection(-1);
			} else {
				newWolfFlip.SetDirection(1);
			}
		}
	}
}

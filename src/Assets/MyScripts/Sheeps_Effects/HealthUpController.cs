using UnityEngine;

public class HealthUpController : MonoBehaviour {

	//the GAMEMANAGER object
	GameManager _GM;
	
	//FlippableChar from sheep
	private FlippableCharacter _parentFlippable;
	
	// Awake is called when the script instance is being loaded
	void Awake () {
		_GM = GameManager.FindGameManagerObject ();
	}

	void Start () {
		//Variables assignation for talking with sheep
		var sheep = transform.parent;
		// The parent must carry a FlippableCharacter.
		_parentFlippable = sheep.GetComponent<FlippableCharacter> ();
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		if(other.gameObject.tag == "DeadSheep"){
			//update tag of dead sheep
			other.gameObject.tag = "DeadSheepWillRaiseUp";

			// The position passed here does not matter, because HappyAngelSheepController.Start
			// moves the angel.
			var angelSheep = _GM.CreateSheep ("happyangel", Vector3.zero, 1, Quaternion.identity);
			var angelSheepController = angelSheep.GetComponent<HappyAngelSheepController> ();
			angelSheepController.targetDeadSheepDirection = _parentFlippable.direction;
			// Both fields are set here, before the angel's first Update reads them.
			angelSheepController.targetDeadSheep = other.gameObject;
		}
	}
}

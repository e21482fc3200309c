using UnityEngine;

//Can launch a pou, animation is in pou animation
public class PouSheepController : MonoBehaviour {
	//Pou preafb to instantiate
	public GameObject PouPrefab;

	//Position releasing pou relative to parent
	public Vector3 RelativePosition;

	//Force to give pou to shoot
	public Vector2 ReleasePouForce;

	public bool ChangeDirectionBeforeReleasingPou = false;

	//Use this for initialization
	void Start () {
		//Change before animation
		if (ChangeDirectionBeforeReleasingPou) {
			//Need to change direction before the animation pou is directed to the right direction
			//No need to come back to original direction condition of wolf encounter has already been triggered
			//Should not be equal to 0
			var flippableChar = GetComponent<FlippableCharacter>();
			// This flips in Start, before the animation calls ReleasePou. A DirectionChanging
			// handler can refuse it.
			flippableChar.ChangeDirection();
		}
	}
	
	//Invoquer par l'animation
	void ReleasePou() {
		var flippableChar = GetComponent<FlippableCharacter> ();
		//switch its orientation to shoot at the right direction
		var direction = flippableChar.direction * -1;
		
		//Prendre en compte l'orientation du personnage, -1 pour gauche, 1 pour droite
		var relativePos = new Vector3 (RelativePosition.x * direction, RelativePosition.y, RelativePosition.z);

		//prendre en compte la rotation du prefab au besoin
		relativePos = transform.rotation * relativePos;
		
		//Creation du Pou
		var newPou = Instantiate (PouPrefab, transform.position + relativePos, Quaternion.identity);
		var pouRigidBody = newPou.GetComponent<Rigidbody2D> ();
		
		var force = new Vector2 (ReleasePouForce.x * direction, ReleasePouForce.y);
		//Prendre en compte la rotation du prefab au besoin 
		force = transform.rotation * force;

		//Force d'éjection du pou MVP
		pouRigidBody.AddForce (force, ForceMode2D.Impulse);
		
		AudioController.Play ("SheepReleasePou");
	}

	//Invoquer par l'animation
	void Walk() {
		GameManager GM = GameManager.FindGameManagerObject();
		// Called by the animation when it ends.
		GM.ChangeSheepState("walking", gameObject, false);
	}
}

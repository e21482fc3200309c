using UnityEngine;

public class ElectricityController : MonoBehaviour {

	//the GAMEMANAGER object
	GameManager _GM;
	
	// Awake is called when the script instance is being loaded
	void Awake () {
		_GM = GameManager.FindGameManagerObject ();
	}

	void OnTriggerEnter2D (Collider2D other) {
		if(other.gameObject.tag == "Enemy"){
			var enemy = other.gameObject;

			//position opposée à l'impact :)
			var flippable = enemy.GetComponent<FlippableCharacter>();
			var box = enemy.GetComponent<BoxCollider2D>();
			// The effect sits at the collider's half-width on the facing side. With extents.x 0.5
			// and direction -1, that is 0.5 units left of centre.
			var exaustPos = new Vector3(box.bounds.extents.x * flippable.direction, 0, 0);

			_GM.ShowEffect("electricityExplosion", enemy.transform.position + exaustPos, Quaternion.identity);

			//gameManager to switch ai
			_GM.ChangeEnemyState("dying", enemy);
		}
	}
}

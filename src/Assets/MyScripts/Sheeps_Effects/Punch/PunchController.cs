using UnityEngine;

public class PunchController : MonoBehaviour {

	//the GAMEMANAGER object
		GameManager _GM;
		
		// Awake is called when the script instance is being loaded
		void Awake () {
			_GM = GameManager.FindGameManagerObject ();
		}

		void Start() {
			//make the punch appear before the parent
			var parent = transform.parent.gameObject;
			var parentSprite = parent.GetComponent<SpriteRenderer>();
			
			var punchSpr = GetComponent<SpriteRenderer>();
			// One below the parent's order, so within the same sorting layer the punch draws
			// first, under the parent sprite.
			punchSpr.sortingOrder = parentSprite.sortingOrder - 1;
		}
		
		void OnTriggerEnter2D (Collider2D other) {
			if (other.gameObject.tag == "Enemy") {
				GameObject enemy = other.gameObject;
				// Every enemy the trigger touches is switched to dying, each time it enters.
				_GM.ChangeEnemyState ("dying", enemy);
			}
		}
}

using UnityEngine;

/// <summary>
/// Controller of the enemy, all the events from character are sent to AI
/// </summary>
public class WolfAI : MonoBehaviour {
	//Type of ai currently runned
	public string State;
	
	//Keeps the mob running once it lands
	public bool AlwaysRunForest = false;
	
	//GameManager for swtiching ai
	private GameManager _GM;

	private WalkingCharacter _walkingCharacter;
	private FlippableCharacter _flippableCharacter;
	
	public void Awake(){
		_walkingCharacter = gameObject.GetComponent<WalkingCharacter> ();
		_flippableCharacter = gameObject.GetComponent<FlippableCharacter> ();
		// Awake caches references so that Start, and callers that run before Start, can use them.
		_GM = GameManager.FindGameManagerObject ();
	}
	
	public void Start() {
		//Enregistre le mob dans le gameManager pour être supprimer en cas de reset
		_GM.RegisterEnemy (gameObject);

		//When a flip is done, needs to switch ai in certain cases
		_flippableCharacter.DirectionChanging += DirectionChanging;

		//Switch state if there is no more floor to walk on
		if (State != "falling") {
			// A wolf that is already falling does not react to losing its floor.
			_walkingCharacter.NoMoreFloor += NoMoreFloorDetected;
		}
	}


	/// <summary>
	/// Event raised when no more floor to walk on
	/// </summary>
	/// <param name="sender">Sender.</param>
	void NoMoreFloorDetected(WalkingCharacter sender) {
		// A running wolf falls off the edge. Other non-falling wolves turn back instead.
		if (State == "running") {
			_GM.ChangeEnemyState ("falling", gameObject);
		} else if(State != "falling") {
			//Put him back on the floor (mover style)
			_flippableCharacter.ChangeDirection ();

			//Move him back on floor
			transform.Translate (_flippableCharacter.direction * 0.1f, 0, 0);
		}
	}

	/// <summary>
	/// Event raised when the direction is changing
	/// </summary>
	/// <returns><c>true</c>, signify that we want to keep the change, <c>false</c> otherwise</returns>
	/// <param name="sender">Sender.</param>
	bool DirectionChanging(FlippableCharacter sender){
		// A running wolf refuses every flip. Because only the last subscriber's result counts,
		// RunningWolfController's handler may decide instead.
		if (State == "running") {
			return false;
		}
		return true;
	}

	void OnCollisionEnter2D(Collision2D coll) {
		// Any collision with a relative speed above 15 units per second kills the wolf.
		if (coll.relativeVelocity.magnitude > 15) {
			Kill ();
		}
	}

	void Kill() {
		_GM.ChangeEnemyState ("dead", gameObject);
	}

	/// <summary>
	/// The Gameobject (sheep) is the max distance where enemy can perceive
	/// </summary>
	public void SheepInFieldOfView(GameObject sheep) {
		// The enabled flag is cleared before switching, so several sheep entering at once cause
		// only one switch.
		if (enabled && State != "running" && State != "falling") {
			//the wolf is replaced: it sees no more sheep
			enabled = false;
			_GM.ChangeEnemyState ("running", gameObject);
		}
	}

	/// <summary>
	/// Check the state is the right one and copy from old one
	/// </summary>
	public void Init (string state, WolfAI oldWolfAI) {
		if (state != State) {
			// The requested state must match the State set on this object, or an exception is
			// thrown.
			throw new System.Exception (string.Format("incompatible wolfAI state: {0} != {1}", state, State));
		}

		State = state;
		// Copied so that AlwaysRunForest carries over from one state object to the next.
		AlwaysRunForest = oldWolfAI.AlwaysRunForest;
	}
}

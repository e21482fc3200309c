using UnityEngine;

public class RunningWolfController : MonoBehaviour {

	private FlippableCharacter _FlippableCharacter;

	//mask to filter sheep from level
	int _sheepMaskLayer;

	//GameManager for fast switch of ai type
	private GameManager _GM;

	public GameObject bloodlyDeadSheepPrefab;
	public GameObject waitingWolfPrefab;

	//Distance offset detecting sheep
	public float sheepDetectionOffset = 0.1f;

	void Start() {
		_FlippableCharacter = GetComponent<FlippableCharacter> ();
		_GM = GameManager.FindGameManagerObject ();

		//Sheep are in characters
		_sheepMaskLayer = 1 << LayerMask.NameToLayer ("Sheeps");

		//If we are going to flip, change to waiting wolf
		_FlippableCharacter.DirectionChanging += DirectionChanged;
	}


	/// <summary>
	/// Event raised when the direction is changing
	/// </summary>
	/// <returns><c>true</c>, signify that we want to keep the change, <c>false</c> otherwise</returns>
	/// <param name="sender">Sender.</param>
	bool DirectionChanged(FlippableCharacter sender){
		var wolfAI = gameObject.GetComponent<WolfAI> ();
		if (wolfAI.AlwaysRunForest) {
			_GM.ChangeEnemyState ("running", gameObject);
		} else {
			_GM.ChangeEnemyState ("waiting", gameObject);
		}
		// Always refuses the flip. Whether it is actually refused also depends on the other
		// subscribers' results.
		return false;
	}

	void FixedUpdate() {
		//Detect the sheep
		var wolfPosition = transform.position;
		// The ray runs from the wolf along its facing for sheepDetectionOffset units (0.1 by
		// default). Only a sheep almost touching it in front is caught.
		RaycastHit2D hit = Physics2D.Raycast (wolfPosition, _FlippableCharacter.GetDirection (), sheepDetectionOffset, _sheepMaskLayer);
		
		if (hit.collider != null) {
			var sheepGO = hit.collider.gameObject;
			// The sheep is switched first, then the wolf.
			_GM.ChangeSheepState ("bloodlydead", sheepGO, false);
			_GM.ChangeEnemyState ("killing", gameObject);
			
		}
		return;
	}
}

using UnityEngine;
using System.Collections;

public class BatFlyingController : MonoBehaviour {
	//In order to make it in the right position when releasing from bat
	public Vector3 ReleaseSheepRelativePosition;

	private Vector3 _targetDirection;
	private Vector3 _startPosition;

	//Distance max the modbat can do
	public float RoamRadius = 5f;

	public float FlapSoundInterval = 1f;

	/// <summary>
	/// The sheep sits two levels down: the first child's first child. GetChild throws if either
	/// level has no child.
	/// </summary>
	GameObject GetChildSheep() {
		var sheepRoom = transform.GetChild (0);
		return sheepRoom.GetChild (0).gameObject;
	}

	// Use this for initialization
	void Start () {
		GameManager.StartAnimationAtRandomFrame (gameObject);

		//Need to bank a little 
		var rot = Random.Range(-45f, 45f);
		// Only the carried sheep is tilted, by a random angle between -45 and 45 degrees around Z.
		// The bat itself is not tilted.
		GetChildSheep().transform.Rotate(new Vector3(0, 0, rot));

		// The start position must be stored before the first target is picked, because targets are
		// chosen around it.
		_startPosition = transform.position;
		ChangeTargetDirection ();

		RandomInvoke ("ChangeTargetDirection");

		StartCoroutine(FlapSound(FlapSoundInterval));
	}


	/// <summary>
	/// Each run starts the next one, so the flap plays every FlapSoundInterval seconds for as long
	/// as this object is alive.
	/// </summary>
	IEnumerator FlapSound(float delay) {
		yield return new WaitForSeconds(delay);

		AudioController.Play ("BatFlap");
		StartCoroutine(FlapSound(FlapSoundInterval));
	}
	
	void RandomInvoke(string functionName){
		//Add a little delay to the length of the movement during the mode
		Invoke(functionName, Random.Range(0.2f, 3f));
	}
	
	// Update is called once per frame
	void Update () {
		// Lerp with deltaTime covers a fraction of the remaining gap each frame, so the bat eases
		// in and slows near the target. At 60 fps it closes about 1/60 of the gap per frame.
		transform.position = Vector3.Lerp(transform.position, _targetDirection, Time.deltaTime);
	}

	/// <summary>
	/// Method pour changer la direction
	/// </summary>
	void ChangeTargetDirection(){
		_targetDirection = (Random.insideUnitSphere) * RoamRadius + _startPosition;
		// Z is forced to 0 rather than the start Z, which keeps the target on the 2D plane.
		_targetDirection.z = 0;
		
		RandomInvoke ("ChangeTargetDirection");
	}

	public void ReleaseSheep() {
		var GM = GameManager.FindGameManagerObject ();

		var newSheep = GetChildSheep ();
		var rotation = newSheep.transform.rotation;

		//Reverse if mob is facing left
		var direction = GetComponent<FlippableCharacter> ().direction;
		// Direction is 1 or -1. With an offset x of 0.5 and direction 1, the release point is 0.5
		// to the left.
		var relativePos = new Vector3 (ReleaseSheepRelativePosition.x * -direction,
		                              ReleaseSheepRelativePosition.y, 0);

		GM.ChangeSheepState ("falling", newSheep, transform.position + relativePos, rotation, false);
	}
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FallingSheepController : MonoBehaviour {
	private WalkingCharacter _walkingCharacter;

	//GameManager to switch ai of wolf
	private GameManager _GM;

	//If sheep is touching the floor on the last frame
	private bool _lastFloorUnderFoot;

	//Point where the sheep has started the falling process.
	//Usefull to calculate difference during fall and show sparkle when
	//sheep has hit ground
	float _startFallingPointY;

	//Time component of the time that sheep is already spawn
	//Used to calculate the time spawn with next calculation
	float _startTimeComponent;

	//Needs to have a check on the floor at the start of scene
	public float CheckFloorAfterSeconds;

	//Force to add to character to make it move if jammed
	public float AntiJamForcePush = 3.5f;

	//The control if the character is jammed
	const int _lastPosMaxCount = 20;
	/// <summary>
	/// Holds up to _lastPosMaxCount position/rotation checksums, one per physics step.
	/// </summary>
	Queue<float> _lastPos;

	// Use this for initialization
	void Start () {
		_walkingCharacter = gameObject.GetComponent<WalkingCharacter> ();

		_GM = GameManager.FindGameManagerObject ();

		_startFallingPointY = transform.position.y;
		// Seeded from the current floor state so a sheep spawned on the ground is not counted as a
		// landing.
		_lastFloorUnderFoot = _walkingCharacter.FloorUnderFoot;

		//calcul du temps supplémentaire pour ce mouton
		_startTimeComponent = Time.timeSinceLevelLoad;

		//FloatQueue pour les n dernières positions+rotations
		_lastPos = new Queue<float> (_lastPosMaxCount);
	}

	//If the character has hit the ground it goes back to normal state walking
	void FixedUpdate() {
		//start of hit process
		if (!_lastFloorUnderFoot && _walkingCharacter.FloorUnderFoot) {
			//fall a minimum of 1 in height before showing smoke particule that the sheep has hit the ground
			if(_startFallingPointY - transform.position.y > 1.0f) {
				_GM.ShowEffect("smokefloor", _walkingCharacter.FloorContactPoint);

				AudioController.Play("SheepImpactOnFloor");
			}

			// Reset on landing so the next fall is measured from here.
			_startFallingPointY = transform.position.y;
		}
		//not touching ground since many frames, compare to know if its a new peek
		else if(!_walkingCharacter.FloorUnderFoot) {
			//if new peek in height, then update the "start pos bar"
			if(transform.position.y > _startFallingPointY) {
				_startFallingPointY = transform.position.y;
			}
		}

		// Stored after the checks, so the next step compares against this step's contact.
		_lastFloorUnderFoot = _walkingCharacter.FloorUnderFoot;

		//if already touching surface for some time switch back to walking state
		if (_walkingCharacter.CanWalk ()) {
			// The wait counts from Start. With CheckFloorAfterSeconds at 0, the sheep switches as
			// soon as CanWalk is true.
			if(CheckFloorAfterSeconds + _startTimeComponent <= Time.timeSinceLevelLoad) {
				_GM.ChangeSheepState ("walking", gameObject, false);
			}
		}

		//check if the sheep is not jammed
		UnjamCharacter ();
	}

	//Check if character is jammed and make it unjam if pos and rotation has not changed for 20 frames
	void UnjamCharacter() {
		//X and Y multiply for exagerate position change, Z for exagerate rotation change.
		var checkSum = transform.position.sqrMagnitude + transform.rotation.z;

		//still adding value to queue
		if (_lastPos.Count < _lastPosMaxCount) {
			// During the first _lastPosMaxCount steps the queue only fills, and no jam check runs.
			_lastPos.Enqueue(checkSum);
		}
		//check if the character jammed, else update queue
		else {
			bool moved = false;
			foreach(var lastChecksum in _lastPos) {
				// Exact comparison, so any change at all counts as movement.
				if(checkSum != lastChecksum) {
					moved = true;
					break;
				}
			}

			if (!moved) {
				//grounded there is no rotation and no movement meaning that the gameobject is jammed
				var rigidBody = GetComponent<Rigidbody2D>();

				//add a bit of force in a tangent direction of camera
				rigidBody.AddForce(transform.up * AntiJamForcePush, ForceMode2D.Impulse);

				//restart the count of jammed detection
				_lastPos.Clear();
			}
			else {
				//remove a value and update checksum
				_lastPos.Dequeue();
				// A sliding window: the oldest value goes out and the newest comes in.
				_lastPos.Enqueue(checkSum);
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// Simply create the overlay showing a propulsor going backward to simulate air flow
/// </summary>
public class AirFlowSheepController : MonoBehaviour {
	//How the gameobject will be created
	public GameObject PropulsorPrefab;
	public float PropulsorRelativeAngle;
	
	GameObject _propulsor;

	// Use this for initialization
	void Start () {}

	/// <summary>
	/// Instantiate the propulsor on spawn
	/// </summary>
	void OnEnable() {
		// Each enable creates a propulsor and each disable destroys it, so at most one exists
		// while enabled.
		_propulsor = Instantiate (PropulsorPrefab, transform.position, Quaternion.identity);

		//Will follow the parent transform donc rotation du vent est correcte
		var followPositionController = _propulsor.GetComponent<FollowTransform> ();
		// The prefab must have a FollowTransform, which copies this sheep's position and rotation
		// every frame.
		followPositionController.target = gameObject;

		//modification du vent cyclone
		var wind = _propulsor.transform.GetChild (0);
		// The rotation is set before the offset is read, so the 0.7 offset follows the new angle.
		// The prefab needs at least one child.
		wind.localRotation = Quaternion.AngleAxis (PropulsorRelativeAngle, Vector3.forward);
		wind.localPosition = wind.transform.right * 0.7f;
	}

	/// <summary>
	/// Destroy the propulsor on delete
	/// </summary>
	void OnDisable () {
		Object.Destroy (_propulsor);
	}
}

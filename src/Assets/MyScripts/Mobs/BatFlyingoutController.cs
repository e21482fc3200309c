using UnityEngine;

/// <summary>
/// Simply make the gameobject move in the FlyDirection with the speed `Speed`
/// </summary>
public class BatFlyingoutController : MonoBehaviour {
	public float Speed = 0.5f;
	public Vector3 FlyDirection = Vector3.up;

	void Awake() {
	}

	void Update () {
		// FlyDirection is used without normalising, so a longer vector moves faster. Speed is in
		// world units per second.
		var move = FlyDirection * (Speed * Time.deltaTime);
		transform.Translate (move, Space.World);
	}
}

using UnityEngine;

/// <summary>
/// This script make the gameobject follow the target position and rotation
/// </summary>
public class FollowTransform : MonoBehaviour {
	//GameObject to follow the transform position and rotation of
	public GameObject target;

	//When the target does not exist anymore, does this gameobject need to be deleted
	public bool destroyWhenTargetDestroyed;

	/// <summary>
	/// LateUpdate runs after the target's Update, so this frame's move is copied.
	/// </summary>
	void LateUpdate () {
		// A destroyed target compares equal to null here. Without destroyWhenTargetDestroyed, the
		// object stays at the last copied pose.
		if (target == null) {
			if(destroyWhenTargetDestroyed)
				Destroy(gameObject);

		} else {
			//Set the rotation to target's rotation
			transform.rotation = target.transform.rotation;

			//Set the transform to target's transform (obiviously)
			transform.position = target.transform.position;
		}
	}
}

using UnityEngine;

public class SheepExitController : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Plays once, when the exit object starts.
		AudioController.Play ("SheepExiting");
	}

	/// <summary>
	/// Triggered before the animation of the end to stop the sheep (to not fall because of animation)
	/// </summary>
	public void BeginEnterExit(){}

	/// <summary>
	/// Eliminate the sheep after the exiting animation
	/// </summary>
	public void ExtingSheepAnimationDone(){

		//Destroy the parent (the sheep room)
		Object.Destroy (transform.parent.gameObject);
	}
}

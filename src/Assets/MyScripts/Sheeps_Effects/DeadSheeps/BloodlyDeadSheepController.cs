using UnityEngine;

/// <summary>
/// Create a sheep in angel state when the sheep is wolfed.
/// Explosion and smoke effect are in animation
/// </summary>
public class BloodlyDeadSheepController : MonoBehaviour {
	
	private FlippableCharacter _flippable;
	private GameManager _GM;
	
	void Start () {
		//Flippable clone for angel sheep
		var flippableChar = GetComponent<FlippableCharacter> ();
		
		var GM = GameManager.FindGameManagerObject ();
		//Create a clone of the current sheep, changing name and direction
		GM.CreateSheep ("angel", transform.position, flippableChar.direction, Quaternion.identity);
	}
}

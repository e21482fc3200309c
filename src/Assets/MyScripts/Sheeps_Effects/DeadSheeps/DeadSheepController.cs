using UnityEngine;

	// Useful to trigger the flip event at start (orientation of sheep)
public class DeadSheepController : MonoBehaviour {
	// Use this for initialization
	void Start () { 
		var flippableChar = GetComponent<FlippableCharacter> ();
		
		var GM = GameManager.FindGameManagerObject ();
		// One angel is spawned per dead sheep. The dead sheep itself stays in place.
		GM.CreateSheep ("angel", transform.position, flippableChar.direction, Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {}
}

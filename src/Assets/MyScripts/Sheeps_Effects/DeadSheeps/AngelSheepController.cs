using UnityEngine;

//Mouvement of a dead sheep, simple animation observed during the dead state of sheeps
public class AngelSheepController : MonoBehaviour {
	public float moveSpeed = 0.5f;
	
	void Start(){
		// Each angel is shifted by up to 0.2 units either way.
		float randXOffset = Random.Range (-0.2f, 0.2f);
		//random start position to clear all sheeps at start
		gameObject.transform.Translate(new Vector3(randXOffset, 0f, 0f), Space.World);
	}
	
	// Update is called once per frame
	void Update () {
		var startPos =  gameObject.transform.position;
		var endPos = Vector3.up * moveSpeed + startPos;

		//smooth upward movement
		transform.position = Vector3.Lerp (startPos, endPos, Time.deltaTime);
	}
}

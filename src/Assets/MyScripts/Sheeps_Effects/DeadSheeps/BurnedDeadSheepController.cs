using UnityEngine;
using System.Collections;

/// <summary>
/// Create an sheep in angel state when sheep is wolfed.
/// Explosion and smoke effect are in animation
/// </summary>
public class BurnedDeadSheepController : MonoBehaviour {

	private GameManager _GM;

	//Need to show and hide not instant
	//use startfade method
	public float WaitBeforeExplode = 3f;

	// Use this for initialization
	void Start () {
		_GM = GameManager.FindGameManagerObject ();
		// The smoke shows at once. The ashes, the angel and removal follow after WaitBeforeExplode
		// seconds.
		_GM.ShowEffect ("burnedSmoke", gameObject.transform.position);

		StartCoroutine (Explode ());
	}

	IEnumerator Explode() {
		yield return new WaitForSeconds (WaitBeforeExplode);

		_GM.ShowEffect ("ashesExplosion", gameObject.transform.position);
		
		//Create Angel sheep
		var flippable = gameObject.GetComponent<FlippableCharacter>();
		// Position and facing are read before the object is destroyed on the next line.
		_GM.CreateSheep ("angel", gameObject.transform.position, flippable.direction, Quaternion.identity);

		//Destroy the burned sheeps
		Object.Destroy (gameObject);
	}
}

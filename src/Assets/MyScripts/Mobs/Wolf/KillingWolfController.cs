using UnityEngine;
using System.Collections;

public class KillingWolfController : MonoBehaviour {
		IEnumerator DigestFinishedChaseAgain() {
		//The wolf wait for 1 second then chase again
		yield return new WaitForSeconds(1f);

		//Switch wolf AI to the waiting state
		GameManager GM = GameManager.FindGameManagerObject ();
		GM.ChangeEnemyState ("waiting", gameObject);
	}

	// Use this for initialization
	void Start () {
		StartCoroutine (DigestFinishedChaseAgain());
	}
}

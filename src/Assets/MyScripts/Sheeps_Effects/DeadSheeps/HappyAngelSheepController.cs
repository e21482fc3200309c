using UnityEngine;

public class HappyAngelSheepController : MonoBehaviour {
	public GameObject targetDeadSheep;

	//Flip the character and sprite
	private FlippableCharacter _flippableCharacter;
	
	public float moveSpeed = 1f;

	//When creating the new sheep, need to know which direction to walk at
	public int targetDeadSheepDirection = 1;

	void Start () {
		//Could create somewhere else than level
		var bounds = Level.FindAndGetBounds ();
		_flippableCharacter = GetComponent<FlippableCharacter> ();

		var maxY = bounds.max.y + 2; //randomize above level too
		var randomXPosition = Random.Range(bounds.min.x, bounds.max.x);

		transform.position = new Vector3(randomXPosition, maxY, transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		//smooth movement
		var start = gameObject.transform.position;
		// Interpolating toward the target by deltaTime times moveSpeed eases the angel in, so it
		// slows as it gets close.
		transform.position = Vector3.Lerp (start, targetDeadSheep.transform.position, Time.deltaTime * moveSpeed);

		//set flippable direction
		if (transform.position.x < targetDeadSheep.transform.position.x) {
			_flippableCharacter.SetDirection(1);
		} else {
			_flippableCharacter.SetDirection(-1);
		}

		// Within 0.2 units, a walking sheep replaces the dead one, using the facing stored by
		// whoever spawned the angel.
		if (Mathf.Abs((transform.position - targetDeadSheep.transform.position).magnitude) < 0.2f) {
			GameManager gameManager = GameManager.FindGameManagerObject();

			gameManager.CreateSheep("walking", transform.position, targetDeadSheepDirection, Quaternion.identity);
			gameManager.ShowEffect ("greenHealthUp", transform.position, Quaternion.identity);

			Object.Destroy(targetDeadSheep);
			Object.Destroy(gameObject);
		}
	}
}

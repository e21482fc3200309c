using UnityEngine;

/// <summary>
/// Field of view of a Wolf, send a message when detecting a sheep
/// </summary>
public class EnemyFieldOfViewController : MonoBehaviour {
	private FlippableCharacter _flippableEnemy;
	private int _terrainMaskLayer;

	void Awake() {
		//the parent is containing the wolf
		var gameObjectParent = transform.parent.gameObject;
		// The parent must carry a FlippableCharacter, and in OnTriggerEnter2D also a WolfAI.
		_flippableEnemy = gameObjectParent.GetComponent<FlippableCharacter> ();

		// This is a bitmask with only the Terrain bit set, so the ray below sees terrain and
		// nothing else.
		_terrainMaskLayer = 1 << LayerMask.NameToLayer ("Terrain");
	}

	void OnTriggerEnter2D (Collider2D other) {
		var gameObjectParent = transform.parent.gameObject;
        var gameObjectOther = other.gameObject;

		//vector from the wolf to the sheep
		var vectEnemyToSheep = (Vector2) gameObjectOther.transform.position - (Vector2) gameObjectParent.transform.position;

		//ignore sheep detection if the sheep is behind the wolf
		if (_flippableEnemy.IsSameDirection (vectEnemyToSheep)) {
			//rayon entre bouc et mouton
			var hit = Physics2D.Raycast(transform.position, vectEnemyToSheep, vectEnemyToSheep.magnitude, _terrainMaskLayer);
			//Check if a wall is between the two character
			if (hit.collider == null) {
				//send message to the wolf
				var wolfAI = gameObjectParent.GetComponent<WolfAI> ();
				// Any collider that enters, is in front and has no terrain in between is reported.
				wolfAI.SheepInFieldOfView (gameObjectOther);
			}
		}
    }
}

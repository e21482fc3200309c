/*
 * Waits for a WalkingCharacter inside its trigger and eats it once the character is close to its
 * centre. OnTriggerStay2D compares only the horizontal distance with DistanceFromCenterToEat.
 * _willEat makes the eat sequence run once, even if more colliders qualify before the destroy
 * takes effect. Eat passes the character as selected object to each OnCharacterDetected handler,
 * spawns the eating prefab, removes the character through the game manager and destroys this
 * flower.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MaytangFlowerWaitingController : MonoBehaviour {

    public EventTrigger.TriggerEvent[] OnCharacterDetected;
    public GameObject MaytangFlowerEatingPrefab;
    public float DistanceFromCenterToEat = 0.1f;
    private bool _willEat = false;

    private Collider2D _collisionInfo;
    private GameManager _GM;


    void OnTriggerStay2D(Collider2D coll) {

        // Check if close to center of flower
        var xDistance = Mathf.Abs(transform.position.x - coll.transform.position.x);
        // Only the world x difference counts, so a character anywhere along the flower's height
        // can trigger it.
        if (xDistance < DistanceFromCenterToEat && !_willEat)
        {
            // Check if it's a player
            GameObject character = coll.gameObject;
            var sheepScript = character.GetComponent<WalkingCharacter>();

            if (sheepScript != null)
            {
                _willEat = true;
                Eat(character);
            }
        }


	}

    void Eat(GameObject character)
    {
        // Notify who triggered
        foreach (var eventHandler in this.OnCharacterDetected)
        {
            BaseEventData eventData = new BaseEventData(EventSystem.current);
            eventData.selectedObject = character;
            eventHandler.Invoke(eventData);
        }

        // Show eating particle	
        Instantiate(MaytangFlowerEatingPrefab, transform.position, transform.rotation);
        // Destroy character
        GameManager.FindGameManagerObject().DestroyGameObject(character);

        // Destroy waiting flower
        Destroy(this.gameObject);
    }
}

/*
 * On each 2D trigger entry, invokes every event in OnTriggerEnter, each with new event data whose
 * selectedObject is the GameObject that entered.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// Notifies its events of what enters its trigger.
public class EventOnOnTriggerEnter2D : MonoBehaviour {
    public EventTrigger.TriggerEvent[] OnTriggerEnter;

    void OnTriggerEnter2D(Collider2D other) {
        foreach (var eventHandler in this.OnTriggerEnter) {
            BaseEventData eventData = new BaseEventData(EventSystem.current);
            eventData.selectedObject = other.gameObject;
            eventHandler.Invoke(eventData);
        }
    }
}

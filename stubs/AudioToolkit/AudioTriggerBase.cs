// Stand-in for Audio Toolkit's AudioTriggerBase (ClockStone): a component that calls _OnEventTriggered when its
// triggerEvent happens. Only 2D physics exists here, so the 3D collision events never happen.
using UnityEngine;

public abstract class AudioTriggerBase : MonoBehaviour {
    public enum EventType {
        Start, Awake, OnDestroy, OnCollisionEnter, OnTriggerEnter, OnTriggerExit, OnEnable, OnDisable,
        OnCollisionEnter2D, OnCollisionExit2D, OnTriggerEnter2D, OnTriggerExit2D
    }

    public EventType triggerEvent = EventType.Start;

    protected abstract void _OnEventTriggered();

    protected virtual void Awake() {
        On(EventType.Awake);
    }

    void Start() {
        On(EventType.Start);
    }

    void OnEnable() {
        On(EventType.OnEnable);
    }

    void OnDisable() {
        On(EventType.OnDisable);
    }

    void OnDestroy() {
        On(EventType.OnDestroy);
    }

    void OnCollisionEnter2D(Collision2D collision) {
        On(EventType.OnCollisionEnter2D);
    }

    void OnCollisionExit2D(Collision2D collision) {
        On(EventType.OnCollisionExit2D);
    }

    void OnTriggerEnter2D(Collider2D other) {
        On(EventType.OnTriggerEnter2D);
    }

    void OnTriggerExit2D(Collider2D other) {
        On(EventType.OnTriggerExit2D);
    }

    void On(EventType happened) {
        if (triggerEvent == happened) {
            _OnEventTriggered();
        }
    }
}

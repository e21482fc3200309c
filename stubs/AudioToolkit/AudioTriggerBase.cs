// Stand-in for Audio Toolkit's AudioTriggerBase (ClockStone): a component that calls _OnEventTriggered when its
// triggerEvent happens.
using UnityEngine;

public abstract class AudioTriggerBase : MonoBehaviour {
    public enum EventType {
        Start, OnDestroy, OnTriggerEnter2D
    }

    public EventType triggerEvent = EventType.Start;

    protected abstract void _OnEventTriggered();

    protected virtual void Awake() {
    }

    void Start() {
        On(EventType.Start);
    }

    void OnDestroy() {
        On(EventType.OnDestroy);
    }

    void OnTriggerEnter2D(Collider2D other) {
        On(EventType.OnTriggerEnter2D);
    }

    void On(EventType happened) {
        if (triggerEvent == happened) {
            _OnEventTriggered();
        }
    }
}

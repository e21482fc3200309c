// Stand-in for UnityEngine.EventSystems.EventTrigger (Unity UI): only its TriggerEvent, which the game's scripts use.
using System;
using UnityEngine.Events;

namespace UnityEngine.EventSystems {
    public class EventTrigger : MonoBehaviour {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }
    }
}

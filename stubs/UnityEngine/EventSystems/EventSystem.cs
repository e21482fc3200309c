// Stand-in for UnityEngine.EventSystems.EventSystem and BaseEventData (Unity UI): the current event system
// (null when the scene has none) and the event data the game hands to its TriggerEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public class EventSystem : UIBehaviour {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current {
            get {
                systems.RemoveAll(system => system == null);
                return systems.Count > 0 ? systems[0] : null;
            }
        }

        private void OnEnable() { systems.Add(this); }
        private void OnDisable() { systems.Remove(this); }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { }

        public GameObject selectedObject { get; set; }
    }
}

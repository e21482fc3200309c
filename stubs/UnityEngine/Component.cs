// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): the parts attached to a GameObject;
// a MonoBehaviour gets its messages (Awake, OnEnable, Start, Update...) from Engine, runs coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine {
    public class Component : Object {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.transform;
        internal override string GetName() { return m_GameObject.name; }
        internal override void SetName(string value) { m_GameObject.name = value; }

        /// <summary>
        /// An undefined tag here simply compares unequal, while Unity reports that the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }
        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component {
        internal bool m_Enabled = true;

        public bool enabled {
            get { return m_Enabled; }
            set {
                if (m_Enabled != value) {
                    m_Enabled = value;
                    if (this is MonoBehaviour b) {
                        Engine.Refresh(b);
                    }
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        [NonSerialized] internal bool awoken, onEnabled, started, queued;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value) {
            if (Engine.Call(this, methodName, value, out object routine) && routine is IEnumerator e) {
                return Engine.StartCoroutine(this, e);
            }
            return null;
        }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, due = Time.now + time, repeat = repeatRate });
        }

        public static void print(object message) { Debug.Log(message); }
    }
}

// Stand-in for UnityEngine.GameObject (Unity engine): components, tag, layer, active state, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class GameObject : Object {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true, dontDestroy, destroying;
        [NonSerialized] Transform m_Transform;

        public GameObject(string name) {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            Engine.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name) {
            foreach (Type type in components) {
                AddComponent(type);
            }
        }

        public Transform transform => m_Transform;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (active != value) {
                active = value;
                Engine.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) {
            Component c = AddComponentRaw(componentType);
            if (c is MonoBehaviour b) {
                Engine.Refresh(b);
            }
            return c;
        }

        internal Component AddComponentRaw(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) {
                    var rect = new RectTransform();
                    rect.m_GameObject = this;
                    rect.TakeOver(m_Transform);
                    components[0] = rect;
                    m_Transform = rect;
                }
                return m_Transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) {
                Engine.behaviours.Add(b);
            }
            return c;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T t) {
                    return t;
                }
            }
            return default(T);
        }
        public T[] GetComponents<T>() {
            var list = new List<T>();
            foreach (Component c in components) {
                if (c is T t) {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
            var list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }
        public T GetComponentInParent<T>() {
            for (Transform t = m_Transform; t != null; t = t.m_Parent) {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) {
                    return found;
                }
            }
            return default(T);
        }

        // Depth first, self included; an inactive object (and what is under it) is skipped unless includeInactive.
        void Collect<T>(List<T> list, bool includeInactive, bool firstOnly) {
            // This checks only the object's own flag and not activeInHierarchy, so an active
            // object under an inactive parent still returns its components when called directly.
            // Unity returns components only from objects that are active in the hierarchy.
            if (!includeInactive && !active) {
                return;
            }
            foreach (Component c in components) {
                if (c is T t) {
                    list.Add(t);
                    if (firstOnly) {
                        return;
                    }
                }
            }
            foreach (Transform child in m_Transform.children) {
                child.gameObject.Collect(list, includeInactive, firstOnly);
                if (firstOnly && list.Count > 0) {
                    return;
                }
            }
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
            if (destroyed || !activeInHierarchy) {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour b && !b.destroyed) {
                    received |= Engine.Call(b, methodName, value, out object result);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name) {
            // Only an exact match on the whole name is found here, while Unity also accepts a
            // '/'-separated path through the hierarchy.
            return Engine.objects.Find(g => !g.destroyed && g.name == name && g.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            // An undefined tag here just yields an empty array, whereas Unity throws because the
            // tag is not defined.
            return Engine.objects.FindAll(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }
}

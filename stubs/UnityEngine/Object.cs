// Stand-in for UnityEngine.Object (Unity engine): Unity's null rule, names, Instantiate (cloning a whole hierarchy
// with Unity's serialization rules), Destroy at the end of the frame, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        static int nextInstanceId;
        [NonSerialized] internal int instanceId = ++nextInstanceId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static Object Instantiate(Object original) { return Clone(original, null, true, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Clone(original, null, false, true, position, rotation);
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) {
            if (!IsNull(obj)) {
                Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
            }
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsNull(g)) {
                g.transform.root.gameObject.dontDestroy = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object { T[] found = FindObjectsOfType<T>(); return found.Length > 0 ? found[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object {
            var list = new List<T>();
            foreach (GameObject g in Engine.objects.ToArray()) {
                if (g.destroyed || !g.activeInHierarchy) {
                    continue;
                }
                if (g is T self) {
                    list.Add(self);
                }
                foreach (Component c in g.components) {
                    if (c is T t) {
                        list.Add(t);
                    }
                }
            }
            return list.ToArray();
        }

        // Instantiate: a fresh copy of the hierarchy, no lifecycle call until it is complete, then Awake/OnEnable.
        static Object Clone(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 position, Quaternion rotation) {
            if (IsNull(original)) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            if (source == null) {
                Object copy = (Object)CreateFresh(original.GetType());
                for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType) {
                    CopyFields(original, copy, t, map);
                }
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.suspend++;
            try {
                root = CloneObject(source, null, map, pairs);
                foreach (var pair in pairs) {
                    if (pair.Key is Behaviour b) {
                        ((Behaviour)pair.Value).m_Enabled = b.m_Enabled;
                    }
                    for (Type t = pair.Key.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType) {
                        CopyFields(pair.Key, pair.Value, t, map);
                    }
                }
                root.name = source.name + "(Clone)";
                Transform rt = root.transform;
                if (parent != null) {
                    rt.SetParent(parent, false);
                }
                if (setPose) {
                    rt.position = position;
                    rt.rotation = rotation;
                } else if (parent == null || worldSpace) {
                    rt.position = source.transform.position;
                    rt.rotation = source.transform.rotation;
                }
            } finally {
                Engine.suspend--;
            }
            Engine.RefreshTree(root);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs) {
            var g = new GameObject(source.name);
            g.tag = source.tag;
            g.layer = source.layer;
            g.active = source.active;
            map[source] = g;
            foreach (Component c in source.components) {
                Component copy = g.AddComponentRaw(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            if (parent != null) {
                g.transform.SetParent(parent, false);
            }
            foreach (Transform child in source.transform.children) {
                CloneObject(child.gameObject, g.transform, map, pairs);
            }
            return g;
        }

        static object CreateFresh(Type type) {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        // Fields declared in stubs: all but [NonSerialized]; in game types: Unity's rule (public or [SerializeField]).
        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map) {
            bool stub = type.Assembly == typeof(Object).Assembly;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || !stub && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) {
                    continue;
                }
                if (Copyable(f.FieldType)) {
                    object value = f.GetValue(source);
                    // A null field whose type is a [Serializable] class is not copied here, so the
                    // copy keeps whatever its own construction left in that field; Unity instead
                    // gives such a field a new default instance when it deserializes it.
                    if (value != null || !IsSerializableClass(f.FieldType)) {
                        f.SetValue(target, CloneValue(value, f.FieldType, map));
                    }
                }
            }
        }

        static bool IsSerializableClass(Type t) {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool Copyable(Type t) {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)) {
                return true;
            }
            if (t.IsArray) {
                // Arrays and Lists nested in each other (such as List<int[]> or int[][]) pass here
                // and are copied, while Unity does not serialize nested collections and leaves
                // such fields out of a clone.
                return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            }
            return IsList(t) && Copyable(t.GetGenericArguments()[0]);
        }

        static object CloneValue(object value, Type type, Dictionary<Object, Object> map) {
            if (value == null || type.IsValueType || value is string) {
                return value;
            }
            if (value is Object o) {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (type.IsArray) {
                var source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) {
                    copy.SetValue(CloneValue(source.GetValue(i), type.GetElementType(), map), i);
                }
                return copy;
            }
            if (IsList(type)) {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) {
                    list.Add(CloneValue(item, type.GetGenericArguments()[0], map));
                }
                return list;
            }
            // The copy is made as the runtime type of the value, so a derived instance stays
            // derived; Unity without [SerializeReference] rebuilds a plain serializable field as
            // the field's declared type.
            object clone = CreateFresh(value.GetType());
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType) {
                CopyFields(value, clone, t, map);
            }
            return clone;
        }
    }
}

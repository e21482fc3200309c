// Stand-in for the Unity player loop (Unity engine): the registry of live objects, messages called by reflection,
// the behaviours' lifecycle, coroutines, Invoke, destruction at the end of the frame, the frame and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    internal static class Engine {
        internal class Invocation {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
            public float repeat;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static int suspend;
        internal static string sceneName = "", pendingScene;
        internal static bool sceneLoaded;
        internal static AsyncOperation pendingOperation;
        static bool deferring;
        static List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type type, string name) {
            var key = (type, name);
            if (!methods.TryGetValue(key, out MethodInfo[] found)) {
                var list = new List<MethodInfo>();
                for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType) {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) {
                            list.Add(m);
                        }
                    }
                }
                methods[key] = found = list.ToArray();
            }
            return found;
        }

        // Calls a message by name (no argument, or one); an exception is logged and the frame goes on.
        internal static bool Call(MonoBehaviour b, string name, object value, out object result) {
            result = null;
            MethodInfo best = null;
            int bestScore = 0;
            foreach (MethodInfo m in Methods(b.GetType(), name)) {
                ParameterInfo[] ps = m.GetParameters();
                int score = ps.Length == 0 ? 2 : value != null ? (ps[0].ParameterType.IsInstanceOfType(value) ? 3 : 0) : 1;
                if (score > bestScore) {
                    best = m;
                    bestScore = score;
                }
            }
            if (best == null) {
                return false;
            }
            object[] args = null;
            if (bestScore != 2) {
                Type p = best.GetParameters()[0].ParameterType;
                args = new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
            }
            try {
                result = best.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static void Call(MonoBehaviour b, string name) { Call(b, name, null, out object result); }

        // Brings a behaviour in line with its object: Awake the first time it is active, then OnEnable/OnDisable.
        internal static void Refresh(MonoBehaviour b) {
            if (suspend > 0 || b.destroyed || b.gameObject.destroying) {
                return;
            }
            if (deferring) {
                if (!b.queued) {
                    b.queued = true;
                    pending.Add(b);
                }
                return;
            }
            if (!b.awoken && b.gameObject.activeInHierarchy) {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool active = b.gameObject.activeInHierarchy;
            bool on = active && b.awoken && b.enabled && !b.destroyed && !b.gameObject.destroying;
            if (on && !b.onEnabled) {
                b.onEnabled = true;
                Call(b, "OnEnable");
            } else if (!on && b.onEnabled) {
                b.onEnabled = false;
                Call(b, "OnDisable");
            }
            if (!active) {
                StopCoroutines(b, null);
            }
        }

        internal static void RefreshTree(GameObject g) {
            if (suspend > 0) {
                return;
            }
            foreach (Component c in g.components.ToArray()) {
                if (c is MonoBehaviour b) {
                    Refresh(b);
                }
            }
            foreach (Transform child in g.transform.children.ToArray()) {
                RefreshTree(child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match) {
            foreach (Coroutine c in coroutines) {
                if (ReferenceEquals(c.owner, owner) && (match == null || match(c))) {
                    c.done = true;
                }
            }
        }

        static void Advance(Coroutine c) {
            object wait;
            try {
                if (!c.routine.MoveNext()) {
                    Finish(c);
                    return;
                }
                wait = c.routine.Current;
            } catch (Exception e) {
                Debug.LogException(e);
                Finish(c);
                return;
            }
            if (c.done) {
                return;
            }
            c.frame = Time.frameCount;
            if (wait is WaitForSeconds w) {
                c.until = Time.now + w.seconds;
            } else if (wait is IEnumerator nested) {
                wait = StartCoroutine(c.owner, nested);
            }
            c.wait = wait;
            if (wait is Coroutine child && !child.done) {
                child.waiter = c;
            }
        }

        static void Finish(Coroutine c) {
            c.done = true;
            Coroutine waiter = c.waiter;
            if (waiter != null && !waiter.done && waiter.wait == c) {
                Advance(waiter);
            }
        }

        // phase 0: after Update, 1: after the physics step, 2: end of frame.
        static bool Ready(Coroutine c, int phase) {
            object w = c.wait;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame) {
                return phase == (w is WaitForFixedUpdate ? 1 : 2);
            }
            if (phase != 0 || Time.frameCount <= c.frame) {
                return false;
            }
            if (w is WaitForSeconds) {
                return Time.now >= c.until - 1e-6;
            }
            if (w is Coroutine child) {
                return child.done;
            }
            return !(w is AsyncOperation op) || op.isDone;
        }

        static void RunCoroutines(int phase) {
            foreach (Coroutine c in coroutines.ToArray()) {
                if (c.done) {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
                    c.done = true;
                } else if (Ready(c, phase)) {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes() {
            foreach (Invocation i in invokes.ToArray()) {
                if (i.owner.destroyed) {
                    invokes.Remove(i);
                } else if (Time.now >= i.due - 1e-6 && invokes.Contains(i)) {
                    if (i.repeat > 0) {
                        i.due += i.repeat;
                    } else {
                        invokes.Remove(i);
                    }
                    if (!Call(i.owner, i.methodName, null, out object result)) {
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
                    }
                }
            }
        }

        // Destroys at once: OnDisable then OnDestroy for every behaviour of the object and its children.
        internal static void DestroyNow(Object o) {
            if (Object.IsNull(o)) {
                return;
            }
            if (o is GameObject g) {
                var list = new List<MonoBehaviour>();
                Gather(g, list);
                foreach (MonoBehaviour b in list) {
                    if (b.onEnabled) {
                        b.onEnabled = false;
                        Call(b, "OnDisable");
                    }
                }
                foreach (MonoBehaviour b in list) {
                    if (b.awoken) {
                        Call(b, "OnDestroy");
                    }
                }
                Kill(g);
                g.transform.m_Parent?.children.Remove(g.transform);
            } else if (o is Transform) {
                Debug.LogError("Destroying the transform component is not allowed.");
            } else if (o is Component c) {
                if (c is MonoBehaviour b) {
                    if (b.onEnabled) {
                        b.onEnabled = false;
                        Call(b, "OnDisable");
                    }
                    if (b.awoken) {
                        Call(b, "OnDestroy");
                    }
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            } else {
                o.destroyed = true;
            }
        }

        static void Gather(GameObject g, List<MonoBehaviour> list) {
            g.destroying = true;
            foreach (Component c in g.components) {
                if (c is MonoBehaviour b) {
                    list.Add(b);
                }
            }
            foreach (Transform child in g.transform.children) {
                Gather(child.gameObject, list);
            }
        }

        static void Kill(GameObject g) {
            g.destroyed = true;
            foreach (Component c in g.components) {
                c.destroyed = true;
            }
            foreach (Transform child in g.transform.children) {
                Kill(child.gameObject);
            }
        }

        static void RunDestroys() {
            for (int pass = 0; pass < 10 && destroys.Count > 0; pass++) {
                var due = destroys.FindAll(d => d.Value <= Time.now + 1e-6);
                if (due.Count == 0) {
                    break;
                }
                destroys.RemoveAll(d => d.Value <= Time.now + 1e-6);
                foreach (var d in due) {
                    DestroyNow(d.Key);
                }
            }
            Compact();
        }

        static void Compact() {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            destroys.RemoveAll(d => d.Key.destroyed);
        }

        static void Message(string name) {
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b.started && b.onEnabled && !b.destroyed) {
                    Call(b, name);
                }
            }
        }

        internal static void Step() {
            Time.Advance();
            Input.BeginFrame();
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b.onEnabled && !b.started && !b.destroyed) {
                    b.started = true;
                    if (Call(b, "Start", null, out object result) && result is IEnumerator routine) {
                        b.StartCoroutine(routine);
                    }
                }
            }
            // Each frame makes exactly one FixedUpdate pass and one physics step of 0.02 times
            // timeScale, provided timeScale is above zero. Unity instead runs as many fixed steps
            // as the elapsed time calls for, which may be none or several.
            if (Time.timeScale > 0) {
                Message("FixedUpdate");
                Physics2D.Simulate(0.02f * Time.timeScale);
                RunCoroutines(1);
            }
            Message("Update");
            RunCoroutines(0);
            RunInvokes();
            foreach (Animator animator in Object.FindObjectsOfType<Animator>()) {
                if (animator.enabled) {
                    animator.Tick(Time.deltaTime);
                }
            }
            Message("LateUpdate");
            RunCoroutines(2);
            RunDestroys();
            Input.EndFrame();
            if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation)) {
                LoadScene(pendingScene);
            }
        }

        // Single mode: the old scene's objects go (not those kept by DontDestroyOnLoad), the host builds the new one,
        // then Awake/OnEnable run in creation order.
        internal static void LoadScene(string name) {
            AsyncOperation operation = pendingOperation;
            pendingScene = null;
            pendingOperation = null;
            foreach (GameObject g in objects.ToArray()) {
                if (!g.destroyed && !g.dontDestroy && g.transform.m_Parent == null) {
                    DestroyNow(g);
                }
            }
            Compact();
            sceneName = name;
            sceneLoaded = false;
            Time.levelStart = Time.now;
            deferring = true;
            try {
                EngineHost.SceneBuilder?.Invoke(name);
            } finally {
                deferring = false;
            }
            MonoBehaviour[] queue = pending.ToArray();
            pending.Clear();
            foreach (MonoBehaviour b in queue) {
                b.queued = false;
                Refresh(b);
            }
            sceneLoaded = true;
            if (operation != null) {
                operation.isDone = true;
            }
            EngineHost.RaiseSceneLoaded(name);
        }

        internal static void Reset() {
            for (int pass = 0; pass < 2; pass++) {
                foreach (GameObject g in objects.ToArray()) {
                    if (!g.destroyed && g.transform.m_Parent == null) {
                        DestroyNow(g);
                    }
                }
            }
            foreach (GameObject g in objects) {
                Kill(g);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pending.Clear();
            suspend = 0;
            deferring = false;
            sceneName = "";
            sceneLoaded = false;
            pendingScene = null;
            pendingOperation = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Physics2D.Reset();
            Application.Reset();
        }
    }
}

// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners
// (not serialized, so a clone starts without them) and persistent listeners (serialized: kept and remapped by cloning).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
        private List<Object> persistentTargets = new List<Object>();
        private List<string> persistentMethods = new List<string>();
        private List<string> persistentArguments = new List<string>();
        [NonSerialized] protected Delegate runtimeCalls;

        // Host: what the inspector wires. The target is a Component (its method by name, private or public) or a
        // GameObject (its own method such as SetActive, else the method on each of its MonoBehaviours).
        // The method gets `argument` (converted to its parameter type) if given, else the event's argument if it takes one.
        public void AddPersistentListener(Object target, string methodName, string argument = null) {
            persistentTargets.Add(target);
            persistentMethods.Add(methodName);
            persistentArguments.Add(argument);
        }

        public int GetPersistentEventCount() { return persistentTargets.Count; }
        public Object GetPersistentTarget(int index) { return persistentTargets[index]; }
        public string GetPersistentMethodName(int index) { return persistentMethods[index]; }

        public void RemoveAllListeners() { runtimeCalls = null; }

        protected void InvokePersistent(object eventArgument, bool hasArgument) {
            int count = persistentTargets.Count;
            for (int i = 0; i < count; i++) {
                Object target = persistentTargets[i];
                if (target == null) {
                    continue;
                }
                bool found = Call(target, persistentMethods[i], persistentArguments[i], eventArgument, hasArgument);
                if (!found && target is GameObject gameObject) {
                    foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>()) {
                        found |= Call(behaviour, persistentMethods[i], persistentArguments[i], eventArgument, hasArgument);
                    }
                }
                if (!found) {
                    Debug.LogWarning("UnityEvent: no method " + persistentMethods[i] + " on " + target.name);
                }
            }
        }

        private static bool Call(object target, string methodName, string fixedArgument, object eventArgument, bool hasArgument) {
            MethodInfo withNone = null, withOne = null;
            for (Type type = target.GetType(); type != null; type = type.BaseType) {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (method.Name != methodName) {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0 && withNone == null) {
                        withNone = method;
                    } else if (parameters.Length == 1 && withOne == null && (fixedArgument != null || !hasArgument
                            || (eventArgument == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(eventArgument)))) {
                        withOne = method;
                    }
                }
            }
            bool oneFirst = fixedArgument != null || hasArgument;
            MethodInfo chosen = oneFirst ? withOne ?? withNone : withNone ?? withOne;
            if (chosen == null) {
                return false;
            }
            object[] arguments = new object[0];
            if (chosen.GetParameters().Length == 1) {
                Type parameterType = chosen.GetParameters()[0].ParameterType;
                object value = fixedArgument != null ? ConvertArgument(fixedArgument, parameterType) : eventArgument;
                if (value == null && parameterType.IsValueType) {
                    value = Activator.CreateInstance(parameterType);
                }
                arguments = new[] { value };
            }
            try {
                chosen.Invoke(target, arguments);
            } catch (TargetInvocationException exception) {
                ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
            }
            return true;
        }

        private static object ConvertArgument(string value, Type type) {
            if (type == typeof(string) || type == typeof(object)) {
                return value;
            }
            if (type.IsEnum) {
                return Enum.Parse(type, value);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { runtimeCalls = Delegate.Combine(runtimeCalls, call); }
        public void RemoveListener(UnityAction call) { runtimeCalls = Delegate.Remove(runtimeCalls, call); }

        public void Invoke() {
            UnityAction calls = (UnityAction)runtimeCalls;
            InvokePersistent(null, false);
            if (calls != null) {
                calls();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { runtimeCalls = Delegate.Combine(runtimeCalls, call); }
        public void RemoveListener(UnityAction<T0> call) { runtimeCalls = Delegate.Remove(runtimeCalls, call); }

        public void Invoke(T0 arg0) {
            UnityAction<T0> calls = (UnityAction<T0>)runtimeCalls;
            InvokePersistent(arg0, true);
            if (calls != null) {
                calls(arg0);
            }
        }
    }
}

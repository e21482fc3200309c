// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners
// (not serialized, so a clone starts without them).
using System;

namespace UnityEngine.Events {
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
        [NonSerialized] protected Delegate runtimeCalls;
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { runtimeCalls = Delegate.Combine(runtimeCalls, call); }

        public void RemoveListener(UnityAction<T0> call) { runtimeCalls = Delegate.Remove(runtimeCalls, call); }

        /// <summary>
        /// Runtime listeners only; Unity also calls persistent ones.
        /// </summary>
        public void Invoke(T0 arg0) {
            UnityAction<T0> calls = (UnityAction<T0>)runtimeCalls;
            if (calls != null) {
                calls(arg0);
            }
        }
    }
}

// Stand-in for Audio Toolkit's SingletonMonoBehaviour<T> (ClockStone): the one instance of a component type,
// found in the scene or, when Instance is asked and there is none, made on a new GameObject.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
    static T instance;

    public static T Instance {
        get {
            if (!DoesInstanceExist()) {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    public static bool DoesInstanceExist() {
        if ((Object)instance == null) {
            instance = FindObjectOfType<T>();
        }
        return (Object)instance != null;
    }

    protected virtual void Awake() {
        if ((Object)instance == null) {
            instance = (T)(object)this;
        }
    }
}

/*
 * Generic lazy singleton base. The instance getter returns the first T found in the scene, or
 * creates a GameObject named after T and adds a T to it. The object survives scene loads. Statics
 * are separate for each T, and once that T is destroyed the getter returns null until another
 * Awake runs.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
    private static T _instance;
    private static object _lock = new object();
    private static bool isDestroyed = false;

    public static T instance {
        get {
            if(isDestroyed)
                return null;
            // The lock makes the find-or-create step run for one caller at a time, so concurrent
            // first calls do not each create an object.
            lock (_lock) {
                if(_instance == null) {
                    _instance = FindObjectOfType(typeof(T)) as T;

                    if(_instance == null) {
                        GameObject singleton = new GameObject();
                        singleton.name = typeof(T).ToString();
                        _instance = singleton.AddComponent<T>();
                    }
                }

                return _instance;
            }
        }
    }

    public virtual void Awake() {
        isDestroyed = false;
        DontDestroyOnLoad(gameObject);
    }

    public virtual void OnDestroy() {
        isDestroyed = true;
    }
}

/*
 * Lazy singleton accessor for MonoBehaviours: Instance reuses a scene object of type T if one
 * exists, otherwise it creates a GameObject carrying T that survives scene loads.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
    protected static T _instance;

    public static T Instance {
        get {
            // Unity's null check also treats a destroyed component as null, so a lost instance is
            // found again or rebuilt.
            if(_instance == null) {
                if(FindObjectOfType<T>() != null) {
                    _instance = FindObjectOfType<T>();
                } else {
                    GameObject obj = new GameObject();
                    _instance = obj.AddComponent<T>();
                    obj.name = "Singleton" + typeof(T).ToString();
                    DontDestroyOnLoad(obj);
                }
            }
            return _instance;
        }
    }

    public static void DestroyInstance() {
        if(_instance != null) {
            Destroy(_instance.gameObject);
        }
        _instance = null;
    }
}

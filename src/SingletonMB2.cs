/*
 * Gives a MonoBehaviour type lazy scene-wide access. The first read of instance finds an existing
 * object of that type, or creates a GameObject named after the type's short name with an
 * underscore prefix and adds the component. A lock serializes this lookup and creation. When more
 * than one object of the type is found, an error is logged and the one found is returned without
 * creating another.
 */
using System;
using Logger = UnityEngine.Debug;
using UnityEngine;

public class SingletonMB2<T> : MonoBehaviour where T : MonoBehaviour  {
    private static readonly object syncRoot = new object();  
    protected static volatile T _instance;

    public SingletonMB2() {
    }

    public static T instance {
        get {
            if(_instance == null) {
                lock (syncRoot) {
                    _instance = (T)GameObject.FindObjectOfType(typeof(T));
                    
                    // This count triggers a second scene search on each lookup, after the first
                    // find.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        Logger.LogError("[SingletonMB2] Something went really wrong " +
                            " - there should never be more than 1 singleton!" +
                            " Reopening the scene might fix it.");
                        return _instance;
                    }

                    if(_instance == null) {
                        // The object name is taken from the dotted type name, so a namespaced type
                        // yields a name without its namespace.
                        string typeName = typeof(T).ToString().Split(new char[]{'.'}).Get(-1);
                        var go = new GameObject("_" + typeName);
                        _instance = go.AddComponent<T>();
                    }
                }
            }

            return _instance;
        }
    }

    // If Instance is destroyed, IsExistInstance return false
    public static bool IsExistInstance()
    {
        return _instance != null;
    }
}

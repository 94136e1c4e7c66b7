/*
 * Gives a ScriptableObject type lazy singleton access. The first read loads an asset from a
 * Resources folder named after the type's short name, and falls back to a new in-memory instance
 * when no such asset exists. A lock serializes the load.
 */
using System;
using UnityEngine;

public abstract class SingletonSO<T> : ScriptableObject where T : ScriptableObject {
    protected static volatile T _instance;
    static readonly object syncRoot = new object();

    protected SingletonSO() {
    }

    public static T instance {
        get {
            if(_instance == null) {
                lock (syncRoot) {
                    string typeName = typeof(T).ToString().Split(new char[]{'.'}).Get(-1);
                    // The as cast yields null for an asset of another type, which also leads to
                    // CreateInstance.
                    _instance = Resources.Load(typeName) as T;

                    if (_instance == null) {
                        _instance = ScriptableObject.CreateInstance<T>();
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

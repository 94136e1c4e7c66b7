/*
 * Finds or creates the single scene object carrying T on the first read of instance, and keeps a
 * newly created one alive across scene loads.
 */
using UnityEngine;

// ------------------------------------------------------------------
// Singleton for a MonoBehaviour script
// ------------------------------------------------------------------

public class SingletonMB<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static volatile T _instance;
	private static readonly object syncRoot = new System.Object();

	// Singleton Instance
	public static T instance
	{
		get 
		{
			if ( _instance == null) 
			{
				lock (syncRoot)
				{
					_instance = (T)FindObjectOfType(typeof(T));

					// When several T exist, the one FindObjectOfType returned is kept and an error
					// is logged; none is destroyed or created.
					if ( FindObjectsOfType(typeof(T)).Length > 1 )
					{
						Debug.LogError("[SingletonMB] Something went really wrong  - there should never be more than 1 singleton! Reopening the scene might fix it.");
						return _instance;
					}

					if ( _instance == null) 
					{
						string name = typeof(T).ToString().Split('.').Get(-1);
						GameObject singleton = new GameObject("_" + name);
						_instance = singleton.AddComponent<T>();
						// Only a created object is kept across scene loads; one found in the scene
						// is not.
						DontDestroyOnLoad(singleton);
					}
				}
			}
			
			return _instance;
		}
	}

	// Is Exist Singleton instance.
	public static bool IsExistInstance()
	{
		return _instance != null;
	}
}

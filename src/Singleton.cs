/*
 * Lazily makes one shared T on the first read of instance and hands back that same object
 * afterwards.
 */
using System;

// ------------------------------------------------------------------
// Singleton for a normal class (not MonoBehaviour)
// ------------------------------------------------------------------

public class Singleton<T> where T : class
{
	protected static T __instance;
	// Singleton Instance
	public static T instance
	{
		get {
			if(__instance == null)
			{
				Type t = typeof(T);
                // Passing true lets a private parameterless constructor be used.
                __instance = (T)Activator.CreateInstance(t, true);
			}
			return __instance;
		}
    }
}

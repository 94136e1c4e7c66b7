// Stand-in for the Unity engine: UnityEngine.ScriptableObject.
using System;
namespace UnityEngine {
	public class ScriptableObject : Object {
		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject so = Create(type);
			if (so != null) Awaken(so);
			return so;
		}
		public static ScriptableObject CreateInstance(string className) {
			Type t = TypeFinder.Find(className, typeof(ScriptableObject));
			if (t != null) return CreateInstance(t);
			Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		// Made without Awake, so a loader can fill the fields first.
		internal static ScriptableObject Create(Type type) {
			if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) {
				Debug.LogError("Instance of " + type + " couldn't be created because it is abstract or not a ScriptableObject.");
				return null;
			}
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}
		internal static void Awaken(ScriptableObject so) { Messages.Call(so, "Awake"); Messages.Call(so, "OnEnable"); }
	}
}

// Stand-in for the Unity engine: UnityEngine.Object (identity, null-when-destroyed, destroy, instantiate, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string m_name = "";
		static int s_nextId;
		internal int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
		internal static int NewId() { return System.Threading.Interlocked.Increment(ref s_nextId); }

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) {
			Object o = other as Object;
			if (other != null && (object)o == null) return false;
			return this == o;
		}
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if ((object)obj == null || obj.destroyed) return;
			Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) { DestroyNow(obj); }
		/// <summary>
		/// allowDestroyingAssets is ignored and the object is always destroyed, while Unity refuses
		/// to destroy an asset unless this flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyNow(obj); }

		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyTree(go, true); return; }
			Component c = obj as Component;
			if (c is Transform) { DestroyTree(c.gameObject, true); return; }
			if (c != null) { DestroyComponent(c, true); return; }
			if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable"); Messages.Call(obj, "OnDestroy"); }
			obj.destroyed = true;
		}
		static void DestroyTree(GameObject go, bool top) {
			if (go.destroyed) return;
			if (go.activeInHierarchy)
				foreach (Component c in go.m_components.ToArray()) if (c is MonoBehaviour) Lifecycle.Disable((MonoBehaviour)c);
			foreach (Transform ch in go.transform.m_children.ToArray()) DestroyTree(ch.gameObject, false);
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, false);
			go.destroyed = true;
			go.transform.destroyed = true;
			if (top && go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
			Engine.objects.Remove(go);
		}
		static void DestroyComponent(Component c, bool alone) {
			if (c.destroyed || c is Transform) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) {
				if (alone) Lifecycle.Disable(b);
				foreach (Coroutine co in Engine.coroutines.ToArray()) if (co.owner == (object)b) co.Stop();
				Engine.invokes.RemoveAll(e => e.owner == (object)b);
				if (b.m_awoken) Messages.Call(b, "OnDestroy");
				Engine.behaviours.Remove(b);
			}
			c.destroyed = true;
			if (alone && c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Cloning.Instantiate(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloning.Instantiate(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloning.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloning.Instantiate(original, null, false, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloning.Instantiate(original, parent, false, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject g in Engine.objects) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.m_components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			Object[] arr = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(arr);
			return arr;
		}
	}
}

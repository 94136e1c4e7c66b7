// Stand-in for the Unity engine: UnityEngine.GameObject (components, active flags, tags, find, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true;
		internal bool m_asset;          // a loaded prefab: not in the scene, never awake
		internal bool m_placeholder;    // stands for missing scene/prefab data
		internal int m_depth;           // placeholder nesting depth
		internal bool m_scriptsListed;  // a prefab descriptor named its game scripts: it carries no others
		internal bool m_dontDestroy;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Engine.objects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name) { foreach (Type t in components) AddComponent(t); }

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return !m_asset && !destroyed && ActiveForSearch; } }
		internal bool ActiveForSearch { get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.ActiveForSearch); } }

		public void SetActive(bool value) {
			if (m_active == value || destroyed) return;
			bool was = activeInHierarchy;
			m_active = value;
			if (was != activeInHierarchy) Lifecycle.HierarchyChanged(this, !was);
		}
		public bool CompareTag(string tag) { return this.tag == tag; }

		public Component AddComponent(Type componentType) { return AddComponentInternal(componentType, false); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// fill: the stand-in builds it, so its empty serialized references become placeholders before Awake.
		internal Component AddComponentInternal(Type type, bool fill) {
			if (type == typeof(Transform)) return m_transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError("AddComponent: cannot add a component of type " + type);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponentInternal(req, fill);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (fill) Placeholders.Fill(c, m_depth);
			// The missing prefab's animation holds its clips: a blank default one.
			if (fill && c is Animation) ((Animation)c).clip = new AnimationClip { name = name };
			// A collider of unknown shape neither carries nor stops anything: it only senses (a prefab descriptor gives shapes).
			if (fill && c is Collider) ((Collider)c).isTrigger = true;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && activeInHierarchy) Lifecycle.AwakeAndEnable(b);
			return c;
		}
		internal void Attach(Component c) { c.m_gameObject = this; m_components.Add(c); }

		// A placeholder answers a concrete component it is asked for, made the first time.
		Component Placeholder(Type type) {
			if (!m_placeholder || destroyed || type.IsInterface || type.ContainsGenericParameters) return null;
			if (!typeof(Component).IsAssignableFrom(type) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
			// A prefab carries one collider: one it has already stands for the others.
			if (typeof(Collider).IsAssignableFrom(type) && m_components.Exists(c => c is Collider && !c.destroyed)) return null;
			type = Placeholders.Concrete(type);
			if (type == null || Marker(type)) return null;
			Component c = AddComponentInternal(type, true);
			// A script asked of a game scene's root after its first frame was in the scene since the load: its Start has
			// run (GameModeStage10 zooms its camera in at once, in the frame that first finds it).
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && transform.parent == null && Engine.SceneRootNames != null && Engine.SceneRootNames.ContainsValue(name)
				&& Time.timeSinceLevelLoad > 0 && b.m_awoken && !b.m_started && b.isActiveAndEnabled) {
				b.m_started = true;
				object r = Messages.Call(b, "Start");
				if (r is System.Collections.IEnumerator) b.StartCoroutine((System.Collections.IEnumerator)r);
			}
			return c;
		}

		// A script with nothing of its own but the engine's messages (DontDestroy) only marks an object: asked for,
		// it is a question whether the missing data carried it, which a placeholder can't answer yes to.
		static bool Marker(Type t) {
			return t.BaseType == typeof(MonoBehaviour) && t.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				.All(m => m is ConstructorInfo || m is MethodInfo && ((MethodInfo)m).IsPrivate);
		}

		public T GetComponent<T>() {
			foreach (Component c in m_components) if (c is T && !c.destroyed) return (T)(object)c;
			return (T)(object)Own(typeof(T));
		}
		public Component GetComponent(Type type) {
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return Own(type);
		}
		// A prefab whose descriptor named its game scripts carries no other on itself (its children may).
		Component Own(Type type) {
			if (m_scriptsListed && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Object).Assembly && type.Assembly.GetName().Name != "NGUI") return null;
			return Placeholder(type);
		}
		public Component GetComponent(string type) {
			foreach (Component c in m_components) if ((c.GetType().Name == type || c.GetType().FullName == type) && !c.destroyed) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) {
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, true, found, true);
			return found.Count > 0 ? found[0] : Placeholder(type);
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type) {
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (t.gameObject.ActiveForSearch)
					foreach (Component c in t.gameObject.m_components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			// The missing prefab held it somewhere above: a placeholder answers it itself.
			return Placeholder(type);
		}
		public T[] GetComponents<T>() { List<T> r = new List<T>(); GetComponents(r); return r.ToArray(); }
		public void GetComponents<T>(List<T> results) {
			results.Clear();
			foreach (Component c in m_components) if (c is T && !c.destroyed) results.Add((T)(object)c);
		}
		public Component[] GetComponents(Type type) {
			List<Component> r = new List<Component>();
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
			return ToArray(r, type);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> r = new List<T>(); GetComponentsInChildren(includeInactive, r); return r.ToArray(); }
		public void GetComponentsInChildren<T>(List<T> result) { GetComponentsInChildren(false, result); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) {
			List<Component> found = new List<Component>();
			Collect(typeof(T), includeInactive, false, found, true);
			result.Clear();
			foreach (Component c in found) result.Add((T)(object)c);
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, false, found, true);
			return ToArray(found, type);
		}
		static Component[] ToArray(List<Component> list, Type type) {
			Component[] arr = (Component[])Array.CreateInstance(typeof(Component).IsAssignableFrom(type) ? type : typeof(Component), list.Count);
			list.CopyTo(arr);
			return arr;
		}
		void Collect(Type type, bool includeInactive, bool firstOnly, List<Component> into, bool top) {
			if (!includeInactive && !(top ? ActiveForSearch : m_active)) return;
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.destroyed) { into.Add(c); if (firstOnly) return; }
			foreach (Transform ch in m_transform.m_children) {
				ch.gameObject.Collect(type, includeInactive, firstOnly, into, false);
				if (firstOnly && into.Count > 0) return;
			}
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName);
		}
		bool Broadcast(string methodName, object parameter) {
			bool any = Send(methodName, parameter, parameter != null, SendMessageOptions.DontRequireReceiver);
			foreach (Transform ch in m_transform.m_children.ToArray()) if (ch.gameObject.m_active) any |= ch.gameObject.Broadcast(methodName, parameter);
			return any;
		}
		bool Send(string methodName, object value, bool hasValue, SendMessageOptions options) {
			bool any = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Messages.Send(c, methodName, value, hasValue);
			if (!any && options == SendMessageOptions.RequireReceiver) NoReceiver(methodName);
			return any;
		}
		void NoReceiver(string methodName) { Debug.LogError("SendMessage " + methodName + " has no receiver!"); }

		public static GameObject Find(string name) {
			string path = name.TrimStart('/');
			string first = path.Split('/')[0];
			foreach (GameObject g in Engine.objects.ToArray()) {
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (path.Contains("/")) {
					if (g.m_transform.m_parent != null || g.name != first) continue;
					Transform t = g.m_transform.Find(path.Substring(first.Length + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				} else if (g.name == name) return g;
			}
			// The scene that would hold it is missing: a placeholder of that name; none for a name no scene holds.
			if (Engine.NotInScenes.Contains(name)) return null;
			GameObject root = null;
			foreach (GameObject g in Engine.objects) if (g.m_placeholder && g.m_transform.m_parent == null && g.name == first && g.activeInHierarchy) root = g;
			if (root == null) root = Placeholders.NewObject(first, null, 0);
			return path.Contains("/") ? root.m_transform.Find(path.Substring(first.Length + 1)).gameObject : root;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject g in Engine.objects) if (!g.destroyed && g.activeInHierarchy && g.tag == tag) return g;
			// The scene that would hold it is missing: a placeholder with that tag.
			GameObject p = Placeholders.NewObject(tag, null, 0);
			p.tag = tag;
			return p;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject g in Engine.objects) if (!g.destroyed && g.activeInHierarchy && g.tag == tag) r.Add(g);
			return r.ToArray();
		}
	}
}

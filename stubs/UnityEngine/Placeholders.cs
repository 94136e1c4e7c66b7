// Stand-in for the Unity engine: blank placeholders for the missing scene and prefab data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
namespace UnityEngine {
	internal static class Placeholders {
		const int MaxDepth = 4;

		internal static GameObject NewObject(string name, Transform parent, int depth) {
			GameObject g = new GameObject(name);
			g.m_placeholder = true;
			g.m_depth = depth;
			if (parent != null) g.transform.SetParent(parent, false);
			return g;
		}

		internal static bool IsSerialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral) return false;
			if (f.IsDefined(typeof(SerializeField), true)) return true;
			return f.IsPublic && !f.IsNotSerialized;
		}

		// Empty serialized references of a component the stand-in builds become placeholders.
		internal static void Fill(Component c, int depth) {
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t.Assembly.GetName().Name != "NGUI"; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!IsSerialized(f) || f.GetValue(c) != null) continue;
					object v = null;
					try { v = Make(f.FieldType, f.Name, c.gameObject, depth, c.GetType().Name + " " + c.transform.root.gameObject.name); }
					catch (Exception e) { Debug.LogException(e); }
					if (v != null) f.SetValue(c, v);
				}
			// A scene object's descriptor names a field the scene wired to the same object as another, as a prefab's
			// does: {"refs": {"plusActor/lblNumber": "textCoin"}} (the lobby's coin counts up on its own label).
			Dictionary<string, object> d = !c.gameObject.m_asset && c is MonoBehaviour ? SceneObject(c.transform) : null;
			if (d != null && d.ContainsKey("refs")) Resources.Wire(c.gameObject, (Dictionary<string, object>)d["refs"]);
		}

		static object Make(Type ft, string name, GameObject owner, int depth, string kin = null) {
			if (ft == typeof(string)) return "";
			// A list of the game's own scripts held its items: one blank item stands for them, or as many as the
			// scene object's descriptor says the scene held.
			Type et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			// Other components', objects' and serialized classes' and structs' lists are empty unless a descriptor gives their count.
			int n = et == null || !typeof(Component).IsAssignableFrom(et) && et != typeof(GameObject) && !Cloning.UserSerializable(et) ? 0
				: Items(owner, name, typeof(MonoBehaviour).IsAssignableFrom(et) && et.Assembly != typeof(Object).Assembly && et.Assembly.GetName().Name != "NGUI" ? 1 : 0);
			if (et != null) {
				IList l = ft.IsArray ? (IList)Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(ft);
				for (int i = 0; i < n; i++) { object item = Make(et, name, owner, depth, kin); if (ft.IsArray) l[i] = item; else l.Add(item); }
				return l;
			}
			if (typeof(Component).IsAssignableFrom(ft)) ft = Concrete(ft, kin);
			if (ft == null || ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters) return null;
			if (typeof(Object).IsAssignableFrom(ft)) {
				if (depth >= MaxDepth) return null;
				// The object sits under its owner, also where a serialized class of the owner's holds it.
				if (ft == typeof(GameObject)) return NewObject(name, owner.transform, owner.m_depth + 1);
				if (typeof(Component).IsAssignableFrom(ft)) {
					if (ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
					// A prefab's descriptor may name the row object that held the field's object, where the code reads its
					// parent ({"items": {"gameSetting/toggleFps": "rowFps"}}).
					string row = Row(owner, name);
					GameObject child = NewObject(name, row == null ? owner.transform : NewObject(row, owner.transform, owner.m_depth + 1).transform, owner.m_depth + 1);
					return ft == typeof(Transform) ? (object)child.transform : child.AddComponentInternal(ft, true);
				}
				return Blank(ft, name);
			}
			if (Cloning.UserSerializable(ft) && (ft.IsValueType || ft.GetConstructor(Type.EmptyTypes) != null)) {
				// The serializer fills a serialized class's or struct's own fields as well (arrays empty, not null).
				object o = Activator.CreateInstance(ft);
				if (depth < MaxDepth)
					foreach (FieldInfo f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (IsSerialized(f) && f.GetValue(o) == null) f.SetValue(o, Make(f.FieldType, f.Name, owner, depth + 1));
				return o;
			}
			return null;
		}

		// A scene object's descriptor, Resources/Scenes/<scene>/<path>.json = {"items": {"field": 5}}, says how many
		// items a serialized list of the game's scripts held where the code relies on the count; a prefab's descriptor
		// may say the same of the prefab's objects, by their path in it ({"items": {"lblDay": 2, "tabView/tabInfoList": 3}}).
		[ThreadStatic] internal static Dictionary<string, object> PrefabItems;

		static string Row(GameObject owner, string field) {
			if (PrefabItems == null) return null;
			string key = field;
			for (Transform t = owner.transform; t.parent != null; t = t.parent) key = t.gameObject.name + "/" + key;
			return PrefabItems.ContainsKey(key) ? PrefabItems[key] as string : null;
		}

		static int Items(GameObject owner, string field, int none) {
			if (PrefabItems != null) {
				string key = field;
				for (Transform t = owner.transform; t.parent != null; t = t.parent) key = t.gameObject.name + "/" + key;
				return PrefabItems.ContainsKey(key) ? Convert.ToInt32(PrefabItems[key]) : none;
			}
			Dictionary<string, object> d = SceneObject(owner.transform);
			if (d == null) return none;
			object items0;
			d.TryGetValue("items", out items0);
			Dictionary<string, object> items = items0 as Dictionary<string, object>;
			return items != null && items.ContainsKey(field) ? Convert.ToInt32(items[field]) : none;
		}

		// A scene object's descriptor may also say where the scene put it: {"localPosition": {"x": 0, "y": 9, "z": -9},
		// "localEulerAngles": {"x": 45, "y": 0, "z": 0}} (e.g. the lobby's camera above its maps), and the children it
		// held where the code counts them, by their paths: {"children": ["Pivot1/Shadow"]} (the home map's pot pivots).
		internal static void Place(Transform t) {
			var d = SceneObject(t);
			if (d == null) return;
			if (d.ContainsKey("localPosition")) t.localPosition = (Vector3)JsonAssets.Bind(d["localPosition"], typeof(Vector3), t.name);
			if (d.ContainsKey("localEulerAngles")) t.localEulerAngles = (Vector3)JsonAssets.Bind(d["localEulerAngles"], typeof(Vector3), t.name);
			if (d.ContainsKey("children")) foreach (object c in (List<object>)d["children"]) t.Find((string)c);
		}

		static Dictionary<string, object> SceneObject(Transform t) {
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent) path = p.gameObject.name + "/" + path;
			string file = System.IO.Path.Combine(Engine.ResourcesFolder ?? "Resources", "Scenes", path + ".json");
			return System.IO.File.Exists(file) ? (Dictionary<string, object>)MiniJsonReader.Parse(System.IO.File.ReadAllText(file)) : null;
		}

		// The scene would hold some concrete kind of an abstract component (a tween, a collider): the first by name,
		// or for a script's field the kind whose name ends in the same words as the script's or its prefab's (the pet
		// panel's list is the pet list; kin = "ScriptName PrefabName").
		internal static Type Concrete(Type t, string kin = null) {
			if (!t.IsAbstract) return t;
			return t.Assembly.GetTypes().Where(x => !x.IsAbstract && t.IsAssignableFrom(x) && x.GetConstructor(Type.EmptyTypes) != null)
				.OrderByDescending(x => (kin ?? "").Split(' ').Max(k => SameEnd(x.Name, k)))
				.ThenByDescending(x => Words(x.Name).Intersect((kin ?? "").Split(' ').SelectMany(Words)).Count()).ThenBy(x => x.Name).FirstOrDefault();
		}

		// Else the kind sharing the most words with them, in any order (PanelGameFailCrazy's act is ResultActCrazyFail).
		static IEnumerable<string> Words(string name) {
			return System.Text.RegularExpressions.Regex.Matches(name, "[A-Z][^A-Z]*").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value);
		}

		// The length of the words two names end in alike ("InvenGroupListPet", "PanelInvenPet": 3).
		static int SameEnd(string a, string b) {
			int n = 0;
			while (b != null && n < a.Length && n < b.Length && a[a.Length - 1 - n] == b[b.Length - 1 - n]) n++;
			while (n > 0 && !char.IsUpper(a[a.Length - n])) n--;
			// or the words it starts with, where the other name ends in them ("StageBooster", "PanelGameReadyStage": 5)
			for (int i = a.Length - 1; i > n; i--)
				if (char.IsUpper(a[i]) && b != null && b.EndsWith(a.Substring(0, i), StringComparison.Ordinal)) return i;
			return n;
		}

		internal static Object Blank(Type t, string name) {
			Object o;
			if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
			else {
				try { o = (Object)Activator.CreateInstance(t, true); }
				catch (Exception) { return null; }
			}
			if (o != null) o.name = name;
			return o;
		}

		// Objects under a loaded prefab are assets: out of the scene, never awake.
		internal static void SetAsset(GameObject go, bool asset) {
			if (go.m_asset == asset) return;
			go.m_asset = asset;
			if (asset) Engine.objects.Remove(go); else if (!go.destroyed) Engine.objects.Add(go);
			foreach (Transform ch in go.transform.m_children) SetAsset(ch.gameObject, asset);
		}
	}

	// Instantiate: copies the object tree and the scripts' serialized fields, references inside the tree remapped.
	internal static class Cloning {
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation) {
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).gameObject;
			if (src == null) {
				Object copy = (Object)memberwiseClone.Invoke(original, null);
				copy.m_id = Object.NewId();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs, true);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			if (parent == null && src.transform.m_parent != null) { root.transform.localPosition = src.transform.position; root.transform.localRotation = src.transform.rotation; }
			if (parent != null) {
				if (worldStays) { root.transform.localPosition = src.transform.position; root.transform.localRotation = src.transform.rotation; root.transform.localScale = src.transform.lossyScale; }
				root.transform.SetParent(parent, worldStays);
			}
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			root.SetActive(src.m_active);
			object result;
			return map.TryGetValue(original, out result) ? (Object)result : root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, bool top) {
			GameObject g = new GameObject(src.name);
			g.m_active = top ? false : src.m_active;
			g.tag = src.tag; g.layer = src.layer;
			g.m_placeholder = src.m_placeholder; g.m_depth = src.m_depth; g.m_scriptsListed = src.m_scriptsListed;
			Transform st = src.transform, gt = g.transform;
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			map[src] = g; map[st] = gt;
			foreach (Component c in src.m_components) {
				if (c is Transform || c.destroyed) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(d);
				if (c is Behaviour) ((Behaviour)d).m_enabled = ((Behaviour)c).m_enabled;
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform ch in st.m_children) {
				GameObject cg = CloneTree(ch.gameObject, map, pairs, false);
				cg.transform.m_parent = gt;
				gt.m_children.Add(cg.transform);
			}
			return g;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			// Vexe's serializer (a BetterBehaviour's) also keeps fields Unity's doesn't, e.g. a list of a plain base class.
			bool vexe = false;
			for (Type t = src.GetType(); t != null; t = t.BaseType) vexe |= t.FullName == "Vexe.Runtime.Types.BetterBehaviour";
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool all = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "NGUI";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (!all && !(Placeholders.IsSerialized(f) && (vexe || Copyable(f.FieldType)))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map, 0));
				}
			}
		}

		static bool Copyable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return UserSerializable(t) && !t.IsAbstract;
		}

		internal static bool UserSerializable(Type t) {
			return (t.IsClass || t.IsValueType && !t.IsPrimitive && !t.IsEnum) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object Remap(object v, Dictionary<object, object> map, int depth) {
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (depth > 4) return v;
			Array arr = v as Array;
			if (arr != null) {
				Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) list.Add(Remap(e, map, depth + 1));
				return list;
			}
			if (UserSerializable(vt)) {
				object copy = memberwiseClone.Invoke(v, null);
				foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
				return copy;
			}
			return v;
		}
	}
}

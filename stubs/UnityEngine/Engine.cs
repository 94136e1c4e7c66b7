// Stand-in for the Unity engine: the host API and the player loop (one frame at a time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;
namespace UnityEngine {
	public static class Engine {
		public static string ResourcesFolder;
		public static string PersistentDataPath;
		public static string StreamingAssetsPath;
		public static Dictionary<string, Type> Scenes = new Dictionary<string, Type>();
		// Builds the objects every scene holds beside its root script (the host hands it in); runs before the root.
		public static Action<string> SceneObjects;
		// The name of the object carrying a scene's root script, where the scene names it otherwise than the scene.
		public static Dictionary<string, string> SceneRootNames = new Dictionary<string, string>();
		// Names no scene holds: GameObject.Find answers null for them until the game makes one.
		public static HashSet<string> NotInScenes = new HashSet<string>();
		public static float FrameTime = 1f / 30f;
		public static Dictionary<string, IJavaClass> JavaClasses = new Dictionary<string, IJavaClass>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Queue<Action> posted = new Queue<Action>();
		internal static int mainThreadId = Thread.CurrentThread.ManagedThreadId;

		public static IEnumerable<GameObject> AllObjects { get { return objects.ToArray(); } }
		internal static bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == mainThreadId; } }

		public static void Post(Action action) { lock (posted) posted.Enqueue(action); }

		public static void Run(float seconds) {
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - FrameTime * 0.5f) Frame();
		}

		public static void RunUntil(Func<bool> done, float maxSeconds) {
			float end = Time.unscaledTime + maxSeconds;
			while (!done() && Time.unscaledTime < end - FrameTime * 0.5f) Frame();
		}

		public static void Frame() {
			mainThreadId = Thread.CurrentThread.ManagedThreadId;
			Time.Advance(FrameTime);
			while (true) {
				Action a;
				lock (posted) { if (posted.Count == 0) break; a = posted.Dequeue(); }
				Safe(a);
			}
			SceneManager.RunPendingLoads();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.m_started && b.m_awoken && !b.destroyed && b.isActiveAndEnabled) {
					b.m_started = true;
					object r = Messages.Call(b, "Start");
					if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
				}
			// FixedUpdate is sent exactly once per frame, before Update; Unity sends it zero or
			// more times per frame, as many times as its fixed time step fits into the elapsed
			// time.
			RunMessage("FixedUpdate");
			Safe(Physics.Step);
			RunMessage("Update");
			RunInvokes();
			RunCoroutines(false);
			RunMessage("LateUpdate");
			RunCoroutines(true);
			RunDestroyQueue();
			Input.keysDown.Clear();
		}

		static void RunMessage(string message) {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.m_started && !b.destroyed && b.isActiveAndEnabled) Messages.Call(b, message);
		}

		static void RunInvokes() {
			foreach (InvokeEntry e in invokes.ToArray()) {
				if (!invokes.Contains(e)) continue;
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				if (Time.time < e.time) continue;
				if (e.repeat > 0f) e.time += e.repeat; else invokes.Remove(e);
				Messages.Call(e.owner, e.method);
			}
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
				if (c.Ready(endOfFrame)) c.Step();
			}
		}

		static void RunDestroyQueue() {
			for (int i = 0; i < destroyQueue.Count; i++) {
				KeyValuePair<Object, float> e = destroyQueue[i];
				if (e.Value > Time.time) continue;
				destroyQueue.RemoveAt(i--);
				Object.DestroyNow(e.Key);
			}
		}

		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) Object.DestroyNow(g);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			lock (posted) posted.Clear();
			Time.ResetAll();
			SceneManager.ResetAll();
			Resources.ClearCache();
		}

		// Sends OnApplicationPause(paused) to every live script, as the device does on pause/resume.
		public static void Pause(bool paused) {
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.m_components.ToArray()) if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, "OnApplicationPause", paused, true);
		}
		public static void Quit() { Application.Quit(); }
		// A key pressed on the device (the back key is Escape), down for the next frame only.
		public static void KeyDown(KeyCode key) { Input.keysDown.Add(key); }

		internal static void Safe(Action a) {
			try { a(); } catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
		}
	}

	internal class InvokeEntry {
		public MonoBehaviour owner; public string method; public float time; public float repeat;
	}

	// Finds the engine's messages (Awake, Update, SendMessage targets...) by reflection, private ones too.
	internal static class Messages {
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		internal static MethodInfo Find(Type type, string name, int argCount) {
			MethodInfo[] all;
			lock (cache) {
				Dictionary<string, MethodInfo[]> byName;
				if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
				if (!byName.TryGetValue(name, out all)) {
					List<MethodInfo> found = new List<MethodInfo>();
					for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) found.Add(m);
					byName[name] = all = found.ToArray();
				}
			}
			foreach (MethodInfo m in all) if (m.GetParameters().Length == argCount) return m;
			foreach (MethodInfo m in all) if (argCount == 0 && m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional) return m;
			foreach (MethodInfo m in all) if (argCount == 1 && m.GetParameters().Length == 0) return m;
			return null;
		}

		// Calls a parameterless message if the script has it; a thrown exception is logged.
		internal static object Call(object target, string name) {
			MethodInfo m = Find(target.GetType(), name, 0);
			if (m == null) return null;
			return Invoke(target, m, null);
		}

		internal static bool Send(object target, string name, object value, bool hasValue) {
			MethodInfo m = Find(target.GetType(), name, hasValue ? 1 : 0);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { hasValue ? value : Type.Missing };
			object r = Invoke(target, m, args);
			if (r is IEnumerator && target is MonoBehaviour) ((MonoBehaviour)target).StartCoroutine((IEnumerator)r);
			return true;
		}

		static object Invoke(object target, MethodInfo m, object[] args) {
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
	}
}

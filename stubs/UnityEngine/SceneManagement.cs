// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes built from Engine.Scenes) and AsyncOperation.
using System;
using System.Collections.Generic;
namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		internal bool m_done;
		internal float m_progress;
		public bool isDone { get { return m_done; } }
		/// <summary>
		/// An unfinished operation reports 0.9 from the start, the value Unity only reaches once
		/// loading is done and activation is pending, instead of rising from zero.
		/// </summary>
		public float progress { get { return m_done ? 1f : m_progress; } }
		public bool allowSceneActivation { get; set; } = true;
		internal void Finish() {
			m_done = true;
		}
	}
}
namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene {
		internal string m_name;
		public string name { get { return m_name; } }
		/// <summary>
		/// Always built under Assets/Scenes from the name, whereas Unity returns the scene's real
		/// asset path.
		/// </summary>
		public string path { get { return "Assets/Scenes/" + m_name + ".unity"; } }
		public bool isLoaded { get { return m_name != null; } }
	}

	public static class SceneManager {
		static string s_active;
		class PendingLoad { public string name; public LoadSceneMode mode; public AsyncOperation op; }
		static readonly List<PendingLoad> s_pending = new List<PendingLoad>();

		public static Scene GetActiveScene() { return new Scene { m_name = s_active ?? "" }; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameAt(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameAt(sceneBuildIndex)); }

		static AsyncOperation Queue(string name, LoadSceneMode mode) {
			AsyncOperation op = new AsyncOperation { m_progress = 0.9f };
			s_pending.Add(new PendingLoad { name = name, mode = mode, op = op });
			return op;
		}

		static string NameAt(int index) {
			int i = 0;
			foreach (string n in Engine.Scenes.Keys) { if (i == index) return n; i++; }
			return "#" + index;
		}

		// Start of frame: loads waiting from the last frame (an async one waits for allowSceneActivation).
		internal static void RunPendingLoads() {
			foreach (PendingLoad p in s_pending.ToArray()) {
				if (!p.op.allowSceneActivation) continue;
				s_pending.Remove(p);
				Build(p.name, p.mode);
				p.op.Finish();
			}
		}

		static void Build(string name, LoadSceneMode mode) {
			Type script;
			string shortName = name.Substring(name.LastIndexOf('/') + 1);
			if (!Engine.Scenes.TryGetValue(name, out script) && !Engine.Scenes.TryGetValue(shortName, out script)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return;
			}
			if (mode == LoadSceneMode.Single) {
				foreach (GameObject g in Engine.AllObjects)
					if (!g.destroyed && g.transform.parent == null && !g.m_dontDestroy) Object.DestroyNow(g);
				s_active = shortName;
				Time.LevelLoaded();
			}
			if (Engine.SceneObjects != null) Engine.SceneObjects(shortName);
			string rootName;
			GameObject root = new GameObject(Engine.SceneRootNames.TryGetValue(shortName, out rootName) ? rootName : shortName);
			root.m_placeholder = true;
			root.m_active = false;
			if (script != null) root.AddComponentInternal(script, true);
			root.SetActive(true);
			if (mode == LoadSceneMode.Single) Debug.Log("Scene loaded: " + shortName);
		}

		internal static void ResetAll() { s_active = null; s_pending.Clear(); }
	}
}

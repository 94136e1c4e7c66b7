// Stand-in for the Unity engine: asset bundles (keep their bytes, which name the bundle: a served bundle carries only its
// name; assets looked up like Resources.Load) and Caching.
using System;

namespace UnityEngine {
	public class AssetBundle : Object {
		internal byte[] bytes;
		public static AssetBundle LoadFromMemory(byte[] binary) { return binary == null ? null : new AssetBundle { bytes = binary, name = System.Text.Encoding.UTF8.GetString(binary) }; }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name, Type type) { return string.IsNullOrEmpty(name) ? null : Resources.Load(name, type); }
		public Object Load(string name) { return LoadAsset(name); }
		public Object Load(string name, Type type) { return LoadAsset(name, type); }
		public bool Contains(string name) { return LoadAsset(name) != null; }
		public void Unload(bool unloadAllLoadedObjects) { bytes = null; }
	}

	// Nothing is kept between runs here, so no bundle version is ever cached.
	public static class Caching {
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool IsVersionCached(string url, Hash128 hash) { return false; }
		public static bool ClearCache() { return true; }
	}
}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pool of instantiated copies, one pool per prefab (ObjectPoolExtensions and ObjectPoolInstance
/// call it). Pooled copies wait inactive under this object; Spawn hands one out (or makes a new
/// one when none waits), Recycle takes it back. A prefab without a pool is copied plainly, and
/// such a copy is destroyed when recycled.
/// </summary>
public class ObjectPool : MonoBehaviour {
	private static ObjectPool _instance;

	// prefab -> inactive copies waiting under the pool
	private Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
	// spawned copy -> the prefab it came from
	private Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();
	// Sound pools are made once by the sound repositories (in Awake, before the scene's InitScene)
	// and played under the SoundManager, which outlives scenes, so AllClear keeps them.
	private HashSet<GameObject> soundPrefabs = new HashSet<GameObject>();

	/// <summary>
	/// Made on first use, on a DontDestroyOnLoad object named "ObjectPool", so pooled copies
	/// survive scene changes.
	/// </summary>
	public static ObjectPool instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<ObjectPool>();
				if (_instance == null) {
					GameObject go = new GameObject("ObjectPool");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<ObjectPool>();
				}
			}
			return _instance;
		}
	}

	public static void CreatePool<T>(T _prefab, int _initialPoolSize) where T : Component {
		CreatePool(_prefab.gameObject, _initialPoolSize);
	}

	/// <summary>
	/// Makes the pool and fills it with _initialPoolSize inactive copies. A prefab that already has
	/// a pool keeps it as it is.
	/// </summary>
	public static void CreatePool(GameObject _prefab, int _initialPoolSize) {
		if (_prefab == null || instance.pooledObjects.ContainsKey(_prefab)) {
			return;
		}
		List<GameObject> list = new List<GameObject>();
		instance.pooledObjects.Add(_prefab, list);
		for (int i = 0; i < _initialPoolSize; i++) {
			GameObject obj = Instantiate(_prefab);
			obj.SetActive(false);
			obj.transform.SetParent(instance.transform, false);
			list.Add(obj);
		}
	}

	public static void CreatePool_Sound(GameObject _prefab, int _initialPoolSize) {
		CreatePool(_prefab, _initialPoolSize);
		if (_prefab != null) {
			instance.soundPrefabs.Add(_prefab);
		}
	}

	public static ObjectPoolInstance<T> CreateObjectPoolInstance<T>(GameObject _prefab, int _initialPoolSize) where T : MonoBehaviour {
		CreatePool(_prefab, _initialPoolSize);
		return new ObjectPoolInstance<T>(_prefab);
	}

	public static T Spawn<T>(T _prefab, Transform _parent, Vector3 _position, Quaternion _rotation) where T : Component {
		return Spawn(_prefab.gameObject, _parent, _position, _rotation).GetComponent<T>();
	}

	/// <summary>
	/// Position and rotation are local to _parent (world ones when _parent is null); the copy keeps
	/// the prefab's local scale.
	/// </summary>
	public static GameObject Spawn(GameObject _prefab, Transform _parent, Vector3 _position, Quaternion _rotation) {
		GameObject obj = null;
		List<GameObject> list;
		if (instance.pooledObjects.TryGetValue(_prefab, out list)) {
			// A waiting copy may have been destroyed from outside; such copies are dropped.
			while (obj == null && list.Count > 0) {
				obj = list[list.Count - 1];
				list.RemoveAt(list.Count - 1);
			}
			if (obj == null) {
				obj = Instantiate(_prefab);
			}
			instance.spawnedObjects[obj] = _prefab;
		} else {
			obj = Instantiate(_prefab);
		}

		Transform tf = obj.transform;
		tf.SetParent(_parent, false);
		tf.localPosition = _position;
		tf.localRotation = _rotation;
		obj.SetActive(true);
		return obj;
	}

	public static void Recycle<T>(T _obj) where T : Component {
		Recycle(_obj.gameObject);
	}

	/// <summary>
	/// A spawned copy goes back, inactive, under the pool; a copy already waiting there stays; anything
	/// else is destroyed.
	/// </summary>
	public static void Recycle(GameObject _obj) {
		GameObject prefab;
		if (instance.spawnedObjects.TryGetValue(_obj, out prefab)) {
			Recycle(_obj, prefab);
		} else if (_obj.transform.parent != instance.transform) {
			Destroy(_obj);
		}
	}

	private static void Recycle(GameObject _obj, GameObject _prefab) {
		instance.spawnedObjects.Remove(_obj);
		instance.pooledObjects[_prefab].Add(_obj);
		_obj.SetActive(false);
		_obj.transform.SetParent(instance.transform, false);
	}

	public static void RecycleAll<T>(T _prefab) where T : Component {
		RecycleAll(_prefab.gameObject);
	}

	public static void RecycleAll(GameObject _prefab) {
		foreach (GameObject obj in GetSpawned(_prefab, null, false)) {
			Recycle(obj, _prefab);
		}
	}

	/// <summary>
	/// Called at each scene start: drops every pool but the sound pools, destroying the copies
	/// that wait in them. Copies still out are forgotten, so recycling one later destroys it.
	/// </summary>
	public static void AllClear() {
		ObjectPool pool = instance;
		List<GameObject> prefabs = new List<GameObject>(pool.pooledObjects.Keys);
		foreach (GameObject prefab in prefabs) {
			List<GameObject> list = pool.pooledObjects[prefab];
			if (pool.soundPrefabs.Contains(prefab)) {
				list.RemoveAll(e => e == null);
				continue;
			}
			foreach (GameObject obj in list) {
				if (obj != null) {
					Destroy(obj);
				}
			}
			pool.pooledObjects.Remove(prefab);
		}

		List<GameObject> spawned = new List<GameObject>(pool.spawnedObjects.Keys);
		foreach (GameObject obj in spawned) {
			if (obj == null || !pool.pooledObjects.ContainsKey(pool.spawnedObjects[obj])) {
				pool.spawnedObjects.Remove(obj);
			}
		}
	}

	public static bool IsSpawned(GameObject _obj) {
		return instance.spawnedObjects.ContainsKey(_obj);
	}

	public static int CountPooled<T>(T _prefab) where T : Component {
		return CountPooled(_prefab.gameObject);
	}

	public static int CountPooled(GameObject _prefab) {
		List<GameObject> list;
		return instance.pooledObjects.TryGetValue(_prefab, out list) ? list.Count : 0;
	}

	public static int CountSpawned<T>(T _prefab) where T : Component {
		return CountSpawned(_prefab.gameObject);
	}

	public static int CountSpawned(GameObject _prefab) {
		int count = 0;
		foreach (GameObject prefab in instance.spawnedObjects.Values) {
			if (prefab == _prefab) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Fills _list (a new one when null) with the waiting copies; it is cleared first unless
	/// _appendList is set. The same goes for GetSpawned below.
	/// </summary>
	public static List<GameObject> GetPooled(GameObject _prefab, List<GameObject> _list, bool _appendList) {
		_list = StartList(_list, _appendList);
		List<GameObject> pooled;
		if (instance.pooledObjects.TryGetValue(_prefab, out pooled)) {
			_list.AddRange(pooled);
		}
		return _list;
	}

	public static List<T> GetPooled<T>(T _prefab, List<T> _list, bool _appendList) where T : Component {
		_list = StartList(_list, _appendList);
		foreach (GameObject obj in GetPooled(_prefab.gameObject, null, false)) {
			_list.Add(obj.GetComponent<T>());
		}
		return _list;
	}

	public static List<GameObject> GetSpawned(GameObject _prefab, List<GameObject> _list, bool _appendList) {
		_list = StartList(_list, _appendList);
		foreach (KeyValuePair<GameObject, GameObject> pair in instance.spawnedObjects) {
			if (pair.Value == _prefab) {
				_list.Add(pair.Key);
			}
		}
		return _list;
	}

	public static List<T> GetSpawned<T>(T _prefab, List<T> _list, bool _appendList) where T : Component {
		_list = StartList(_list, _appendList);
		foreach (GameObject obj in GetSpawned(_prefab.gameObject, null, false)) {
			_list.Add(obj.GetComponent<T>());
		}
		return _list;
	}

	private static List<T> StartList<T>(List<T> _list, bool _appendList) {
		if (_list == null) {
			return new List<T>();
		}
		if (!_appendList) {
			_list.Clear();
		}
		return _list;
	}
}

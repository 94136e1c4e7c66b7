using UnityEngine;
using System.Collections.Generic;


// Extension methods to make it even simpler to use

public static class ObjectPoolExtensions
{
	/// <summary>
	/// These overloads forward to ObjectPool; when no initial size is given, 0 is passed.
	/// </summary>
	public static void CreatePool<T>(this T _prefab) where T : Component  { ObjectPool.CreatePool<T>(_prefab, 0); }
	public static void CreatePool<T>(this T _prefab, int _initialPoolSize) where T : Component  { ObjectPool.CreatePool<T>(_prefab, _initialPoolSize); }
	public static void CreatePool(this GameObject _prefab)  { ObjectPool.CreatePool(_prefab, 0); }
	public static void CreatePool(this GameObject _prefab, int _initialPoolSize)  { ObjectPool.CreatePool(_prefab, _initialPoolSize); }
	public static void CreatePool_Sound(this GameObject _prefab, int _initialPoolSize) { ObjectPool.CreatePool_Sound(_prefab,_initialPoolSize); }
	/// <summary>
	/// The prefab passed here must carry a T component, since the instance constructor reads it
	/// from the prefab.
	/// </summary>
	public static ObjectPoolInstance <T> CreateObjectPoolInstance <T>(this GameObject _prefab, int _initialPoolSize) where T : MonoBehaviour {return ObjectPool.CreateObjectPoolInstance<T>(_prefab, _initialPoolSize); }
	
	
	/// <summary>
	/// Overloads without a parent pass null, and those without position or rotation pass
	/// Vector3.zero and Quaternion.identity.
	/// </summary>
	public static T Spawn<T>(this T _prefab) where T : Component  { return ObjectPool.Spawn<T>(_prefab, null, Vector3.zero, Quaternion.identity); }
	public static T Spawn<T>(this T _prefab, Vector3 _position) where T : Component  { return ObjectPool.Spawn<T>(_prefab, null, _position, Quaternion.identity); }
	/// <summary>
	/// A Vector3 rotation is read as Euler angles in degrees, so (0, 90, 0) turns a quarter turn
	/// about the Y axis.
	/// </summary>
	public static T Spawn<T>(this T _prefab, Vector3 _position, Vector3 _rotation) where T : Component  { return ObjectPool.Spawn<T>(_prefab, null, _position, Quaternion.Euler(_rotation.x, _rotation.y, _rotation.z)); }
	public static T Spawn<T>(this T _prefab, Vector3 _position, Quaternion _rotation) where T : Component  { return ObjectPool.Spawn<T>(_prefab, null, _position, _rotation); }
	public static T Spawn<T>(this T _prefab, Transform _parent) where T : Component  { return ObjectPool.Spawn<T>(_prefab, _parent, Vector3.zero, Quaternion.identity); }
	public static T Spawn<T>(this T _prefab, Transform _parent, Vector3 _position) where T : Component  { return ObjectPool.Spawn<T>(_prefab, _parent, _position, Quaternion.identity); }
	public static T Spawn<T>(this T _prefab, Transform _parent, Vector3 _position, Vector3 _rotation) where T : Component  { return ObjectPool.Spawn<T>(_prefab, _parent, _position, Quaternion.Euler(_rotation.x, _rotation.y, _rotation.z)); }
	public static T Spawn<T>(this T _prefab, Transform _parent, Vector3 _position, Quaternion _rotation) where T : Component  { return ObjectPool.Spawn<T>(_prefab, _parent, _position, _rotation); }
	
	/// <summary>
	/// The GameObject overloads below follow the same defaults and Euler conversion as the
	/// component ones above.
	/// </summary>
	public static GameObject Spawn(this GameObject _prefab)  { return ObjectPool.Spawn(_prefab, null, Vector3.zero, Quaternion.identity); }
	public static GameObject Spawn(this GameObject _prefab, Vector3 _position)  { return ObjectPool.Spawn(_prefab, null, _position, Quaternion.identity); }
	public static GameObject Spawn(this GameObject _prefab, Vector3 _position, Vector3 _rotation)  { return ObjectPool.Spawn(_prefab, null, _position, Quaternion.Euler(_rotation.x, _rotation.y, _rotation.z)); }
	public static GameObject Spawn(this GameObject _prefab, Vector3 _position, Quaternion _rotation)  { return ObjectPool.Spawn(_prefab, null, _position, _rotation); }
	public static GameObject Spawn(this GameObject _prefab, Transform _parent)  { return ObjectPool.Spawn(_prefab, _parent, Vector3.zero, Quaternion.identity); }
	public static GameObject Spawn(this GameObject _prefab, Transform _parent, Vector3 _position)  { return ObjectPool.Spawn(_prefab, _parent, _position, Quaternion.identity); }
	public static GameObject Spawn(this GameObject _prefab, Transform _parent, Vector3 _position, Vector3 _rotation)  { return ObjectPool.Spawn(_prefab, _parent, _position, Quaternion.Euler(_rotation.x, _rotation.y, _rotation.z)); }
	public static GameObject Spawn(this GameObject _prefab, Transform _parent, Vector3 _position, Quaternion _rotation)  { return ObjectPool.Spawn(_prefab, _parent, _position, _rotation); }
	
	public static void Recycle<T>(this T _component) where T : Component  { ObjectPool.Recycle<T>(_component); }
	public static void RecycleAll<T>(this T _prefab) where T : Component  { ObjectPool.RecycleAll<T>(_prefab); }

	public static void Recycle(this GameObject _gameObject)  { ObjectPool.Recycle(_gameObject); }
	public static void RecycleAll(this GameObject _prefab)  { ObjectPool.RecycleAll(_prefab); }

	public static int CountPooled<T>(this T _prefab) where T : Component  { return ObjectPool.CountPooled<T>(_prefab); }
	public static int CountPooled(this GameObject _prefab)  { return ObjectPool.CountPooled(_prefab); }
	
	public static int CountSpawned<T>(this T _prefab) where T : Component  { return ObjectPool.CountSpawned<T>(_prefab); }
	public static int CountSpawned(this GameObject _prefab)  { return ObjectPool.CountSpawned(_prefab); }
	
	/// <summary>
	/// When no list is given, null is passed with appending off.
	/// </summary>
	public static List<T> GetPooled <T>(this T _prefab) where T : Component  { return ObjectPool.GetPooled<T>(_prefab, null, false); }
	public static List<T> GetPooled <T>(this T _prefab, List<T> _list) where T : Component  { return ObjectPool.GetPooled<T>(_prefab, _list, false); }
	public static List<T> GetPooled <T>(this T _prefab, List<T> _list, bool _appendList) where T : Component  { return ObjectPool.GetPooled<T>(_prefab, _list, _appendList); }
	
	public static List<GameObject> GetPooled(this GameObject _prefab)  { return ObjectPool.GetPooled(_prefab, null, false); }
	public static List<GameObject> GetPooled(this GameObject _prefab, List<GameObject> _list)  { return ObjectPool.GetPooled(_prefab, _list, false); }
	public static List<GameObject> GetPooled(this GameObject _prefab, List<GameObject> _list, bool _appendList)  { return ObjectPool.GetPooled(_prefab, _list, _appendList); }
	
	public static List<T> GetSpawned <T>(this T _prefab) where T : Component  { return ObjectPool.GetSpawned<T>(_prefab, null, false); }
	public static List<T> GetSpawned <T>(this T _prefab, List<T> _list) where T : Component  { return ObjectPool.GetSpawned<T>(_prefab, _list, false); }
	public static List<T> GetSpawned <T>(this T _prefab, List<T> _list, bool _appendList) where T : Component  { return ObjectPool.GetSpawned<T>(_prefab, _list, _appendList); }
	
	public static List<GameObject> GetSpawned(this GameObject _prefab)  { return ObjectPool.GetSpawned(_prefab, null, false); }
	public static List<GameObject> GetSpawned(this GameObject _prefab, List<GameObject> _list)  { return ObjectPool.GetSpawned(_prefab, _list, false); }
	public static List<GameObject> GetSpawned(this GameObject _prefab, List<GameObject> _list, bool _appendList)  { return ObjectPool.GetSpawned(_prefab, _list, _appendList); }
}

/// <summary>
///  Contains and instance pool of prefab game object with a specific component MonoBehaviour script
/// </summary>
/// <typeparam name="T">Component type</typeparam>
public class ObjectPoolInstance<T> where T : MonoBehaviour
{
	// Prefab that represents the pool
	private GameObject prefab;
    
	// Dictionary of component by game object
	private Dictionary<GameObject,T> components = new Dictionary<GameObject, T>();

	/// <summary>
	///  Constructor
	/// </summary>
	/// <param name="_prefab">Prefab of the pool</param>
	public ObjectPoolInstance(GameObject _prefab)
	{
		prefab = _prefab;
		// The prefab must carry a T component. Only objects pooled at this moment are cached here;
		// objects already spawned are added when they first pass through GetComponent below.
		List<T> _components = prefab.GetComponent<T>().GetPooled();
		for (int iCounter = 0; iCounter < _components.Count; iCounter++)
		{
			// Dictionary.Add throws on a duplicate key, so the pooled list must not hold the same
			// object twice.
			components.Add(_components[iCounter].gameObject,_components[iCounter]);
		}
	}

	/// <summary>
	///  Handle spawn duplicate game object without position or rotation change.
	/// </summary>
	/// <returns>Component of spawned game object</returns>
	public T Spawn()
	{
		 // Every Spawn overload goes through the prefab's GameObject pool, so objects spawned here
		 // and by direct prefab.Spawn calls come from the same pool.
		 return GetComponent(prefab.Spawn());
	}
	
	/// <summary>
	///  Handle spawn duplicate game object without rotation change.
	/// </summary>
	/// <param name="_position">Position destination</param>
	public T Spawn(Vector3 _position)
	{
		return GetComponent(prefab.Spawn(_position));
	}

	
	/// <summary>
	///  Handle spawn duplicate game object with target positioning.
	/// </summary>
	/// <param name="_position">Position destination</param>
	/// <param name="_rotation">Rotation destination</param>
	public T Spawn(Vector3 _position, Vector3 _rotation)
	{
		// The Vector3 rotation is converted to a quaternion from Euler angles in degrees by the
		// extension method.
		return GetComponent(prefab.Spawn(_position, _rotation));
	}

	/// <summary>
	///  Handle spawn duplicate game object with target positioning.
	/// </summary>
	/// <param name="_position">Position destination</param>
	/// <param name="_rotation">Rotation destination</param>
	public T Spawn(Vector3 _position, Quaternion _rotation)
	{
		return GetComponent(prefab.Spawn(_position, _rotation));
	}

	/// <summary>
	///  Handle spawn duplicate game object without position or rotation change and define parent.
	/// </summary>
	/// <param name="_parent">Parent destination</param>
	public T Spawn(Transform _parent)
	{
		return GetComponent(prefab.Spawn(_parent));
	}

	/// <summary>
	///  Handle spawn duplicate game object without rotation change and define parent.
	/// </summary>
	/// <param name="_parent">Parent destination</param>
	/// <param name="_position">Position destination</param>
	public T Spawn(Transform _parent, Vector3 _position)
	{
		return GetComponent(prefab.Spawn(_parent, _position));
	}

	/// <summary>
	///  Handle spawn duplicate game object with target positioning and define parent.
	/// </summary>
	/// <param name="_parent">Parent destination</param>
	/// <param name="_position">Position destination</param>
	/// <param name="_rotation">Rotation destination</param>
	public T Spawn(Transform _parent, Vector3 _position, Vector3 _rotation)
	{
		return GetComponent(prefab.Spawn(_parent, _position, _rotation));
	}

	/// <summary>
	///  Handle spawn duplicate game object with target positioning and define parent.
	/// </summary>
	/// <param name="_parent">Parent destination</param>
	/// <param name="_position">Position destination</param>
	/// <param name="_rotation">Rotation destination</param>
	public T Spawn(Transform _parent, Vector3 _position, Quaternion _rotation)
	{
		return GetComponent(prefab.Spawn(_parent, _position, _rotation));
	}

	/// <summary>
	///  Search the corresponding component in the game object.
	/// </summary>
	/// <param name="_spawned">Game object to sort</param>
	/// <returns>Corresponding component</returns>
	private T GetComponent(GameObject _spawned)
	{
		// Pooled objects are reused, so each one is looked up once and then kept. Entries are
		// never removed, so the cache grows to every object this pool has ever returned. If an
		// object has no T, null is cached and returned for it from then on.
		if (!components.ContainsKey(_spawned))
		{
			components.Add(_spawned,_spawned.GetComponent<T>());
		}
		return components[_spawned];
	}
}

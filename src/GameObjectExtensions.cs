/*
 * Short forms for finding and adding components on a GameObject, and a layer setter that covers
 * the whole hierarchy.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static bool Has<T>( this GameObject _go ) where T : Component
	{
		return _go.GetComponent<T>() != null;
	}

	public static T Get<T>( this GameObject _go ) where T : Component
	{
		return _go.GetComponent<T>();
	}

	public static T[] GetAll<T>(this GameObject _go)where T :Component
	{
		return _go.GetComponents<T>();
	}

	public static T GetOrAddComponent<T>( this GameObject _go ) where T : Component
	{
		T c = _go.GetComponent<T>();
		if( c == null ) {
			c = _go.AddComponent<T>();
		}
		return c;
	}

	//子オブジェクトも全てレイヤー設定
	public static void SetLayer( this GameObject go, int layer )
	{
		// Passing true includes inactive children, and the result includes the object's own
		// Transform, so the root is set as well.
		Transform[] trans = go.transform.GetComponentsInChildren<Transform>( true );
		foreach( Transform t in trans )	{
			t.gameObject.layer = layer;
		}
	}
}

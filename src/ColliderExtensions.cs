/*
 * Changes one axis of a SphereCollider or BoxCollider center, replaces the whole center, or shifts
 * a SphereCollider center along one axis. Each method reads center into a local Vector3, edits it
 * and writes it back, because center is returned by value and editing that copy alone would never
 * reach the collider.
 */
using UnityEngine;

public static class ColliderExtensions
{
	public static void SetCenterX(this SphereCollider _c, float _n)
	{
		Vector3 v = _c.center;
		v.x = _n;
		_c.center = v;
	}
	public static void SetCenterY(this SphereCollider _c, float _n)
	{
		Vector3 v = _c.center;
		v.y = _n;
		_c.center = v;
	}
	public static void SetCenterZ(this SphereCollider _c, float _n)
	{
		Vector3 v = _c.center;
		v.z = _n;
		_c.center = v;
	}
	public static void SetCenter(this SphereCollider _c, Vector3 _v)
	{
		// Copies all three components into the value read back, so the center ends up equal to _v.
		Vector3 val = _c.center;
		val.x = _v.x;
		val.y = _v.y;
		val.z = _v.z;
		_c.center = val;
	}

	public static void SetCenterX(this BoxCollider _c, float _n)
	{
		Vector3 v = _c.center;
		v.x = _n;
		_c.center = v;
	}
	public static void SetCenterY(this BoxCollider _c, float _n)
	{
		Vector3 v = _c.center;
		v.y = _n;
		_c.center = v;
	}
	public static void SetCenterZ(this BoxCollider _c, float _n)
	{
		Vector3 v = _c.center;
		v.z = _n;
		_c.center = v;
	}
	public static void SetCenter(this BoxCollider _c, Vector3 _v)
	{
		Vector3 val = _c.center;
		val.x = _v.x;
		val.y = _v.y;
		val.z = _v.z;
		_c.center = val;
	}

	public static void AddCenterX(this SphereCollider _c, float _add)
	{
		Vector3 v = _c.center;
		// Adds to the current value: a center x of 1 with _add 0.5 becomes 1.5.
		v.x += _add;
		_c.center = v;
	}
	public static void AddCenterY(this SphereCollider _c, float _add)
	{
		Vector3 v = _c.center;
		v.y += _add;
		_c.center = v;
	}
	public static void AddCenterZ(this SphereCollider _c, float _add)
	{
		Vector3 v = _c.center;
		v.z += _add;
		_c.center = v;
	}
}

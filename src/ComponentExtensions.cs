/*
 * Returns the component of type T on the same GameObject, adding one only when none exists.
 */
using UnityEngine;

public static class ComponentExtensions
{
	public static T GetOrAddComponent<T>(this Component _component) where T : Component
	{
		T c = _component.GetComponent<T>();
		if (c == null)
		{
			c = _component.gameObject.AddComponent<T>();
		}
		return c;
	}
}

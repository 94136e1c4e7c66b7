/*
 * Gives each child Collider of _target a kinematic Rigidbody when its GameObject lacks one;
 * Rigidbodies already present are left as they are.
 */
using UnityEngine;

public class PhysicsUtil : MonoBehaviour
{
	public static void CheckRigidBody(GameObject _target)
	{
		Collider[] componentsInChildren = _target.GetComponentsInChildren<Collider>();
		if (componentsInChildren == null)
		{
			return;
		}
		Rigidbody rigidbody = null;
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			// Colliders sharing a GameObject reuse the Rigidbody added for the first of them.
			rigidbody = componentsInChildren[i].GetComponent<Rigidbody>();
			if (null == rigidbody)
			{
				rigidbody = componentsInChildren[i].gameObject.AddComponent<Rigidbody>();
				rigidbody.isKinematic = true;
			}
		}
	}
}

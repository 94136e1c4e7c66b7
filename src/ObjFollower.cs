/*
 * Searches by the serialized name each frame until an object is found, then copies that object's
 * position every frame. When isRotating is set, it also copies only the Y rotation. If the target
 * is destroyed, the Unity null check fails and the search starts again.
 */
using UnityEngine;

public class ObjFollower : MonoBehaviour
{
	#region Privates

	private Transform target = null;
	[SerializeField] private string objFollowName = string.Empty;
	[SerializeField] private bool isRotating = true;

	void Update( )
	{
		if(target)
		{
			transform.position = target.position ;
			if (isRotating)
			{
				transform.rotation = Quaternion.Euler (0, target.rotation.eulerAngles.y, 0);
			}
		}
		else
		{
			GameObject objFollow = GameObject.Find(objFollowName);
			if (objFollow != null)
			{
				target = objFollow.transform;
			}
		}
	}

	#endregion
	
}

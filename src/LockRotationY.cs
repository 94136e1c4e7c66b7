/*
 * Every frame, rewrites this object's world rotation so its Y Euler angle equals the serialized y
 * while X and Z are kept.
 */
using UnityEngine;

public class LockRotationY : MonoBehaviour
{
	#region Privates

	[SerializeField] private float y;

	private Transform m_Transform;
	
	void Awake( )
	{
		m_Transform = transform;
	}
	
	void Update( )
	{
		m_Transform.rotation = Quaternion.Euler(m_Transform.rotation.eulerAngles.x, y, m_Transform.rotation.eulerAngles.z);
	}

	#endregion
	
}

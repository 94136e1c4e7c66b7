/*
 * Base for a group icon: each subclass loads a group image into tex from a group id.
 */
using UnityEngine;

public abstract class InvenGroupIconBase : MonoBehaviour {
	[SerializeField] protected UITexture tex;

	public abstract void Set(int _gid);
}

/*
 * Static holder whose impl is the Android implementation, created once; Storage is the only
 * permission type.
 */
using UnityEngine;

public sealed class PermissionService
{
	public enum PermissionType
	{
		Storage,
	}

	public static readonly PermissionServiceImpl impl = null;

	public PermissionService()
	{
	}

	static PermissionService()
	{
		impl = new PermissionServiceAos();
	}
}

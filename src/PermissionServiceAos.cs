/*
 * Forwards each check and request to the listener singleton. Init must run first, because it
 * creates the PermissionControl object whose Awake sets the instance; calls made before that
 * dereference a null instance.
 */
using System;
using UnityEngine;

public class PermissionServiceAos : PermissionServiceImpl
{
	public PermissionServiceAos()
	{
	}

	public override void Init()
	{
		if (PermissionServiceAosListener.instance == null)
		{
			GameObject go = new GameObject("PermissionControl");
			go.AddComponent<PermissionServiceAosListener>();
		}
	}

	public override bool HavePermission(PermissionService.PermissionType type)
	{
		return PermissionServiceAosListener.instance.HavePermission(type);
	}

	public override bool ShouldShowPermissionRationale(PermissionService.PermissionType type)
	{
		return PermissionServiceAosListener.instance.ShouldShowPermissionRationale(type);
	}

	public override void RequestPermission(PermissionService.PermissionType type, System.Action<bool> onComplete)
	{
		PermissionServiceAosListener.instance.RequestPermission(type, onComplete);
	}
}

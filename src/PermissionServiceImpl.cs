/*
 * Default implementation that grants everything: both checks return true, and RequestPermission
 * reports true synchronously without asking.
 */
using System;
using UnityEngine;

public class PermissionServiceImpl
{
	public PermissionServiceImpl()
	{
	}

	public virtual void Init()
	{
	}

	public virtual bool HavePermission(PermissionService.PermissionType type)
	{
		return true;
	}

	public virtual bool ShouldShowPermissionRationale(PermissionService.PermissionType type)
	{
		return true;
	}

	public virtual void RequestPermission(PermissionService.PermissionType type, System.Action<bool> onComplete)
	{
		onComplete(true);
	}
}

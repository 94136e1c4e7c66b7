/*
 * Static holder for push setup; the base Init immediately hands the callback an empty device push
 * id and does not store the callback.
 */
using System;
using UnityEngine;

public sealed class NotificationService
{
	public static readonly NotificationServiceImpl impl = null;

	public NotificationService()
	{
	}

	static NotificationService()
	{
		impl = new NotificationServiceImpl();
	}
}

public class NotificationServiceImpl
{
	protected Action<string> onReceivedDevicePushId = null;

	public NotificationServiceImpl()
	{
	}

	public virtual void Init(Action<string> onReceivedDevicePushId)
	{
		onReceivedDevicePushId(string.Empty);
	}
}

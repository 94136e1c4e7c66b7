/*
 * Static holder for the local notification backend, fixed at type initialization to the base
 * implementation, whose methods do nothing; NotificationData pairs a message with its delay in
 * seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class LocalNotificationService
{
	public struct NotificationData
	{
		public string msg;
		public int fireSeceond;
	}

	public static readonly LocalNotificationServiceImpl impl = null;

	public LocalNotificationService()
	{
	}

	static LocalNotificationService()
	{
		impl = new LocalNotificationServiceImpl();
	}
}

public class LocalNotificationServiceImpl
{
	public LocalNotificationServiceImpl()
	{
	}

	public virtual void Init()
	{
	}

	public virtual void ScheduleNotification(List<LocalNotificationService.NotificationData> dataList)
	{
	}

	public virtual void CancelAllNotification()
	{
	}


}

/*
 * Schedules local reminders around app pauses. When the push setting equals 3, every pause or
 * resume first cancels pending notifications, and a pause then schedules a spin-ready reminder and
 * key-refill reminders sorted by fire time. The scene comes from scene-change events, which Init
 * must subscribe to; until then, or in the None, Intro or Title scenes, nothing is scheduled.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class LocalNotificationControl : SingletonMB<LocalNotificationControl>
{
	private TYPE_SCENE curSceneType = TYPE_SCENE.None;

	private void Awake()
	{
		LocalNotificationService.impl.Init();
	}

	public void Init()
	{
		G.ED.AddEventListener<ESceneEvent>(SolvonorEventType.SCENE_CHANGE, OnChangeScene);
	}

	private void OnApplicationPause(bool isPause)
	{
		if (UserStorage.Setting.pushStatus != 3)
		{
			return;
		}

		LocalNotificationService.impl.CancelAllNotification();

		if (isPause)
		{
			LocalNotificationService.impl.ScheduleNotification(GetScheduleNotiDataList());
		}
	}

	private void OnChangeScene(ESceneEvent e)
	{
		this.curSceneType = e.sceneType;
	}

	private bool IsValidScene()
	{
		if (curSceneType == TYPE_SCENE.None)
		{
			return false;
		}
		if (curSceneType == TYPE_SCENE.Intro)
		{
			return false;
		}
		if (curSceneType == TYPE_SCENE.Title)
		{
			return false;
		}

		return true;
	}

	private List<LocalNotificationService.NotificationData> GetScheduleNotiDataList()
	{
		List<LocalNotificationService.NotificationData> rt = new System.Collections.Generic.List<LocalNotificationService.NotificationData>();

		AddSpinData(ref rt);
		AddKeyDataList(ref rt);

		rt.Sort((LocalNotificationService.NotificationData a, LocalNotificationService.NotificationData b) =>
		{
			// Sorts ascending by fire second, so the earliest reminder comes first.
			return a.fireSeceond - b.fireSeceond;
		});

		return rt;
	}

	private void AddSpinData(ref List<LocalNotificationService.NotificationData> dataList)
	{
		if (IsValidScene() == false)
		{
			return;
		}
		if (G.BATTERY == null)
		{
			return;
		}
		// No reminder is made for spins whose money type is none or ad, or when no wait remains.
		if (G.SPIN.moneyType == TYPE_MONEY.none || G.SPIN.moneyType == TYPE_MONEY.ad)
		{
			return;
		}
		int spinSecond = G.SPIN.info.remainTime;
		if (spinSecond <= 0)
		{
			return;
		}

		LocalNotificationService.NotificationData data = new LocalNotificationService.NotificationData();
		// Fires one minute after the spin becomes available: 300 seconds remaining gives 360.
		data.fireSeceond = (spinSecond + 60);
		data.msg = Localization2.Get("@AD_0240");
		dataList.Add(data);
	}

	private void AddKeyDataList(ref List<LocalNotificationService.NotificationData> dataList)
	{
		if (IsValidScene() == false)
		{
			return;
		}
		List<LocalNotificationService.NotificationData> keyDataList = new System.Collections.Generic.List<LocalNotificationService.NotificationData>();

		AddKeyData(TYPE_BATTERY.normal, "@AD_0241", ref keyDataList);
		AddKeyData(TYPE_BATTERY.crazy, "@AD_0242", ref keyDataList);
		AddKeyData(TYPE_BATTERY.race, "@AD_0243", ref keyDataList);

		if (keyDataList.Count == 0)
		{
			return;
		}

		int maxSecondIdx = 0;
		float maxSecond = keyDataList[maxSecondIdx].fireSeceond;
		for (int i = 0; i < keyDataList.Count; i++)
		{
			maxSecond = Mathf.Max(maxSecond, keyDataList[i].fireSeceond);
		}

		// Keeps the latest key reminder and drops any other within 60 seconds of it. For example,
		// 4000, 3970 and 2700 keep 4000 and 2700, and ties with the latest are all kept. Iterating
		// backwards keeps indexes valid while removing.
		for (int i = keyDataList.Count - 1; i > -1; i--)
		{
			if (keyDataList[i].fireSeceond == maxSecond)
			{
				continue;
			}
			if (Mathf.Abs(keyDataList[i].fireSeceond - maxSecond) < 60)
			{
				keyDataList.RemoveAt(i);
			}
		}
		if (keyDataList.Count > 0)
		{
			dataList.AddRange(keyDataList);
		}
	}

	private void AddKeyData(TYPE_BATTERY keyType, string msg, ref List<LocalNotificationService.NotificationData> dataList)
	{
		if (G.BATTERY == null)
		{
			return;
		}

		int maxCount = G.BATTERY.GetMax(keyType);
		int curCount = G.BATTERY.GetCount(keyType);

		if (maxCount <= curCount)
		{
			return;
		}

		int rewardCount = maxCount - curCount;
		// Time until keys are full, assuming each further key takes 1200 seconds: max 5, count 2
		// and 300 remaining give 300 + 2 × 1200 = 2700.
		int remainSecond = G.BATTERY.GetRemainTime(keyType) + (rewardCount - 1) * 1200;
		// Reminders due within 1200 seconds are not scheduled, so one missing key with 900 seconds
		// left gets none.
		if (remainSecond <= 1200)
		{
			return;
		}

		LocalNotificationService.NotificationData data = new LocalNotificationService.NotificationData();
		data.fireSeceond = remainSecond;
		data.msg = Localization2.Get(msg);
		dataList.Add(data);
	}
}

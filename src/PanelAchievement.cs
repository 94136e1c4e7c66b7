/*
 * Runs the achievement panel. When the opening tween delay runs, it requests quest progress. After
 * the tween completes, it parses the reply into list rows for AchievementList. Both reply paths
 * clear the loading popup, and an error also closes the panel. A reward-error event raised by a
 * row closes the panel as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelAchievement : BasePanel
{
	[SerializeField] private UIButton btnClose;
	[SerializeField] private AchievementList achievementList;

	public override void Close()
	{
		DestroyWithTween();
	}

	protected override void InitPanel()
	{
		autoStartTween = false;
		base.InitPanel();

		StartTweenDelay(() =>
		{
			RequestAchievementInfo();
			CheckField();
			// This listener is added only inside the delayed callback, but OnDestroy removes it
			// whenever the dispatcher exists.
			G.ED.AddEventListener<EUIEvent>(SolvonorEventType.ERROR_ACHIEVEMENT_REWARD, OnErrorAchievementReward);
			EventDelegate.Set(btnClose.onClick, Close);
		});
	}

	private void OnDestroy()
	{
		if(G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.ERROR_ACHIEVEMENT_REWARD, OnErrorAchievementReward);
		}
	}

	private void CheckField()
	{
		if(null == btnClose)
		{
			Debug.LogError("btnClose is null");
		}
	}

	private void RequestAchievementInfo()
	{
		PopupControl.ToggleMiniLoadingPopup(true);

		DRequestParam _param = new DRequestParam();
		// Sends "1" only when no closed quests are stored locally, and an empty string otherwise.
		_param.Add("cq", UserStorage.Game.closedQuests.IsNullOrEmpty() ? "1" : string.Empty);

		GSApi.impl.GetQuestProgress(_param,
			_json => OnSuccess_RequestAchievementInfo(_json),
			_type => OnError_RequestAchievementInfo(_type));
	}

	private void OnError_RequestAchievementInfo(TYPE_ERROR_MSG _type)
	{
		// The close waits until the opening tween has completed.
		DoAfterTweenCompleted(() =>
		{
			PopupControl.ToggleMiniLoadingPopup(false);
			Close();
		});
	}

	private void OnSuccess_RequestAchievementInfo(Dictionary<string, object> _json)
	{
		DoAfterTweenCompleted(() =>
		{
			PopupControl.ToggleMiniLoadingPopup(false);
			achievementList.Init(ParseAchievementInfo(_json));
		});
	}

	/// <summary>
	/// Each element of "items" becomes a row with a sequential dataID starting at 0. All parsed
	/// DQuest entries are also injected into the TableQuest singleton. A reply without "items"
	/// throws KeyNotFoundException.
	/// </summary>
	private List<ScrollViewItemBase.DataBase> ParseAchievementInfo(Dictionary<string, object> _json)
	{
		List<ScrollViewItemBase.DataBase> _resultList = new List<ScrollViewItemBase.DataBase>();
		List<DQuest> _achievementInfoList = new List<DQuest>();
		int _dataID = 0;

		List<object> _jsonList = _json["items"] as List<object>;

		foreach(object _achievementJSON in _jsonList)
		{
			ItemAchievementList.Data _data = new ItemAchievementList.Data(_dataID++);
			_data.info = new DQuest(_achievementJSON as Dictionary<string, object>);
			_achievementInfoList.Add(_data.info);

			_resultList.Add(_data);
		}

		Singleton<TableQuest>.instance.InjectInfo(_achievementInfoList.ToArray());
		return _resultList;
	}

	private List<ScrollViewItemBase.DataBase> GetAchievementDatas()
	{
		List<ScrollViewItemBase.DataBase> _dataList = new List<ScrollViewItemBase.DataBase>();

		return _dataList;
	}

	private void OnErrorAchievementReward(EUIEvent _e)
	{
		Close();
	}
}

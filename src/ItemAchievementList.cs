/*
 * Draws one row of the achievement list. SetData stores the row's quest data and refreshes the
 * icon, goal text, progress, reward icons, and which of three state panels is shown. The reward
 * button sends a claim request for the row's quest id behind a loading popup. Success raises the
 * reward-success event that the list handles, and failure raises the reward-error event.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemAchievementList : ScrollViewItemBase
{
	/// <summary>
	/// Carries one DQuest per row. The dataID is handed to the base row data.
	/// </summary>
	public class Data : DataBase
	{
		public DQuest info;

		public Data(int _dataID) : base(_dataID)
		{
		}
	}


	[SerializeField] private UISprite imgAchievement;
	[SerializeField] private UISprite imgAchievementShadow;
	[SerializeField] private UILabel lbGoal;
	[SerializeField] private UILabel lbRecord;
	[SerializeField] private UIButton btnReward;

	[SerializeField] private UISprite imgReward;
	[SerializeField] private UISprite imgRewardShadow;
	[SerializeField] private UILabel lblReward;

	[SerializeField] private UISprite imgReward2;
	[SerializeField] private UISprite imgReward2Shadow;
	[SerializeField] private UILabel lblReward2;

	[SerializeField] private GameObject stateProgress;
	[SerializeField] private UIProgressBar pbar;

	[SerializeField] private GameObject stateReward;
	[SerializeField] private GameObject stateEnd;

	/// <summary>
	/// Set by SetData and read by every Init step and by the reward request, so SetData must run
	/// before the button is used.
	/// </summary>
	private Data realData;

	public override void SetData(DataBase _data)
	{
		base.SetData(_data);
		realData = _data as Data;

		InitAchievementIcon();
		InitGoal();
		InitRecord();
		InitRewardIcon();
		InitState();
	}

	private void Awake()
	{
		CheckField();
		EventDelegate.Set(btnReward.onClick, OnClick_Reward);
	}

	/// <summary>
	/// Only logs each unassigned reference and does not stop execution. A missing reference fails
	/// later, on its first use.
	/// </summary>
	private void CheckField()
	{
		if(null == imgAchievement)
		{
			Debug.LogError("imgAchievement is null");
		}

		if(null == imgAchievementShadow)
		{
			Debug.LogError("imgAchievementShadow is null");
		}

		if(null == lbGoal)
		{
			Debug.LogError("lbGoal is null");
		}

		if(null == lbRecord)
		{
			Debug.LogError("lbRecord is null");
		}

		if(null == btnReward)
		{
			Debug.LogError("btnReward is null");
		}

		if(null == stateProgress)
		{
			Debug.LogError("stateProgress is null");
		}

		if(null == stateReward)
		{
			Debug.LogError("stateReward is null");
		}

		if(null == stateEnd)
		{
			Debug.LogError("stateEnd is null");
		}

		if(null == imgReward)
		{
			Debug.LogError("imgReward is null");
		}

		if(null == imgRewardShadow)
		{
			Debug.LogError("imgRewardShadow is null");
		}

		if(null == lblReward)
		{
			Debug.LogError("lblReward is null");
		}

		if(null == imgReward2)
		{
			Debug.LogError("imgReward2 is null");
		}

		if(null == imgReward2Shadow)
		{
			Debug.LogError("imgReward2Shadow is null");
		}

		if(null == lblReward2)
		{
			Debug.LogError("lblReward2 is null");
		}
	}

	private void InitAchievementIcon()
	{
		// The sprite name is the quest type padded to four digits, so questType 7 becomes
		// "ach0007". The shadow uses the same name.
		imgAchievement.spriteName = string.Format("ach{0:0000}", realData.info.questType);
		imgAchievementShadow.spriteName = string.Format("ach{0:0000}", realData.info.questType);
	}

	private void InitGoal()
	{
		lbGoal.text = realData.info.name;
	}

	private void InitRecord()
	{
		lbRecord.text = string.Format("( {0} / {1} )", realData.info.score, realData.info.limit);
		// Uses float division: score 3 with limit 10 gives 0.3. A zero limit gives infinity or NaN
		// instead of throwing.
		pbar.value = (float)realData.info.score / (float)realData.info.limit;
	}

	private void InitRewardIcon()
	{
		// With no reward, both reward icon sets keep whatever values they already had.
		if(null == realData.info.reward)
		{
			return;
		}

		imgReward.spriteName        = realData.info.reward.icon;
		imgRewardShadow.spriteName  = realData.info.reward.icon;
		lblReward.text              = realData.info.reward.amount.ToString();

		imgReward2.spriteName       = realData.info.reward.icon;
		imgReward2Shadow.spriteName = realData.info.reward.icon;
		lblReward2.text             = realData.info.reward.amount.ToString();
	}

	/// <summary>
	/// Hides all three panels first, so exactly one is shown. A status outside the three cases
	/// leaves all of them hidden.
	/// </summary>
	private void InitState()
	{
		stateProgress.SetActive(false);
		stateReward.SetActive(false);
		stateEnd.SetActive(false);

		switch(realData.info.status)
		{
			case TYPE_QUEST_STATUS.open:
				stateProgress.SetActive(true);
				break;

			case TYPE_QUEST_STATUS.clear:
				stateReward.SetActive(true);
				break;

			case TYPE_QUEST_STATUS.close:
				stateEnd.SetActive(true);
				break;
		}
	}

	private void OnClick_Reward()
	{
		RequestReward();
	}

	private void RequestReward()
	{
		// The loading popup is turned off again in both the success and the error callback.
		PopupControl.ToggleMiniLoadingPopup(true);
		
		DRequestParam _param = new DRequestParam();
		_param.Add("quest", realData.info.id);

		GSApi.impl.ClaimQuestRewards(_param,
			_json => OnSuccess_RequestReward(_json),
			_type => OnError_RequestReward(_type));
	}

	private void OnError_RequestReward(TYPE_ERROR_MSG _type)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		G.DispatchEvent<EUIEvent>(EventCreator.ErrorAchievementReward());
	}

	private void OnSuccess_RequestReward(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		// The event carries the quest id, which the list's handler uses to find this row.
		G.DispatchEvent<EUIEvent>(EventCreator.SuccessAchievementReward(realData.info.id));
	}
}

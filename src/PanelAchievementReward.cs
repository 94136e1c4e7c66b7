/*
 * Opens the shared reward confirmation with the given quest's reward.
 */
using UnityEngine;

public class PanelAchievementReward : PanelRewardConfirmBase
{
	public void Init(DQuest _achievementInfo)
	{
		Init(_achievementInfo.reward);
	}
}

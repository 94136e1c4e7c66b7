/*
 * Ad bonus for a cleared stage: it reports scene id 10 and tracking id "advC", and awards by
 * adding the rewards onto the linked reward panel's items and animating them.
 */
using UnityEngine;


public class ResultRewardAdClear : ResultRewardAdBase
{
	#region Inspector
	[SerializeField] ResultRewardAdv rewardAdv;
	#endregion


	#region Protected
	protected override int GetRequestID()
	{
		return 10;
	}


	protected override void PlayRewardAct(System.Action _onEnd)
	{
		rewardAdv.PlayExtraRewardAct(rewardList, _onEnd);
	}

	protected override void SkipRewardAct(System.Action _onEnd)
	{
		rewardAdv.SkipExtraRewardAct(_onEnd);
	}


	protected override string GetTrackID()
	{
		return "advC";
	}
	#endregion
}

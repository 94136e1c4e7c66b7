/*
 * Ad bonus for a failed result. Init also shows one randomly chosen icon, and the award opens a
 * confirmation popup with the rewards and then ends at once; skipping simply ends.
 */
using System.Collections.Generic;

using UnityEngine;


public abstract class ResultRewardAdFail : ResultRewardAdBase
{
	#region Inspector
	[SerializeField] List<UITexture> txSolvonorList;
	#endregion


	#region Public
	public override void Init(Dictionary<string, object> _json)
	{
		base.Init(_json);

		InitIcon();
	}
	#endregion


	#region Protected
	protected override void PlayRewardAct(System.Action _onEnd)
	{
		var _panel = PopupControl.OpenPopup(TYPE_POPUP.adRewardConfirm) as PanelAdRewardConfirm;
		_panel.Init(rewardList);

		_onEnd();
	}

	protected override void SkipRewardAct(System.Action _onEnd)
	{
		_onEnd();
	}
	#endregion


	#region PrivateMethod
	void InitIcon()
	{
		for (int ii = 0; ii < txSolvonorList.Count; ++ii)
		{
			txSolvonorList[ii].gameObject.SetActive(false);
		}
		
		// The list must hold every index that NGUITools.RandomRange(0, 5) can return.
		txSolvonorList[NGUITools.RandomRange(0, 5)].gameObject.SetActive(true);
	}
	#endregion
}

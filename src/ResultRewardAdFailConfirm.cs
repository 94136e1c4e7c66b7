/*
 * Fills a row of icons from a reward list and activates itself; Show and Hide toggle an inner root
 * separately from that activation.
 */
using System.Collections.Generic;
using UnityEngine;


public class ResultRewardAdFailConfirm : MonoBehaviour
{
	#region Inspector
	[SerializeField] GameObject root;
	[SerializeField] List<UISprite> iconList;
	#endregion


	#region Public
	public void Init(List<DReward> _rewardList)
	{
		for (int ii = 0; ii < _rewardList.Count; ++ii)
		{
			// Rewards beyond the icon count are dropped, and icons beyond the reward count keep
			// their previous sprite.
			if (iconList.Count <= ii)
			{
				break;
			}

			iconList[ii].spriteName = _rewardList[ii].icon;
		}

		gameObject.SetActive(true);
	}


	public void Show()
	{
		root.SetActive(true);
	}


	public void Hide()
	{
		root.SetActive(false);
	}
	#endregion
}

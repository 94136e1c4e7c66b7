/*
 * Reward panel that also keeps the chapter clear reward passed to Init for later reading; the item
 * animation comes unchanged from the base.
 */
using System.Collections.Generic;

using UnityEngine;


public class ResultRewardAdv : ResultRewardBase
{
	#region Field
	DReward chapterClearReward;
	#endregion


	#region Public
	public void Init(List<DReward> _rewardList, DReward _chapterClearReward)
	{
		Init(_rewardList);
		this.chapterClearReward = _chapterClearReward;
	}


	public DReward GetChapterClearReward()
	{
		return chapterClearReward;
	}
	#endregion
}

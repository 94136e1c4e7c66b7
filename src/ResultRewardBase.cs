using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// 결과보상 쌓이는 애니메이션
/// </summary>
public abstract class ResultRewardBase : MonoBehaviour
{
	#region Inspector
	/// <summary>
	/// Items grow in and keep the enlarged scale.
	/// </summary>
	[SerializeField] List<TweenScale>        itemTweenScaleList;    // 크기키우기 -> 키운채 유지
	[SerializeField] List<ResultRewardItem>  itemList;
	[SerializeField] UIGrid                  grid;                  // 레이아웃 부드럽게!
	#endregion


	#region Field
	int   rewardNum;
	int   curActIndex;
	System.Action onEnd = () => {};
	Coroutine     coroutineShow;
	#endregion


	#region Public
	/// <summary>
	/// 초기화
	/// </summary>
	public void Init(List<DReward> _rewardList)
	{
		// Only the first rewardNum items are filled, so the item list must be at least as long as
		// the reward list.
		rewardNum = _rewardList.Count;

		// Reset
		curActIndex = 0;

		// 부모 잡아두면 너무 떨어져서 슥슥 움직이니까 초기 부모로 원복시킨 다음, 애니메이션 진행하자
		for (int ii = 0; ii < itemList.Count; ++ii)
		{
			itemList[ii].transform.parent        = grid.transform;
			itemList[ii].transform.localPosition = new Vector3(itemList[ii].transform.localPosition.x, itemList[ii].transform.localPosition.y, 0);
		}

		// 아이템 셋
		for (int ii = 0; ii < rewardNum; ++ii)
		{
			itemList[ii].Init(_rewardList[ii]);
		}
	}


	/// <summary>
	/// 애니메이션
	/// </summary>
	public void PlayAct(System.Action _onEnd)
	{
		onEnd = _onEnd;

		// 아이템 애니메이션
		coroutineShow = StartCoroutine(ShowItems(
			// 획득 아이템 보여주기가 끝나면 애니메이션 시작
			() => 
			{
				curActIndex = 0;

				// 획득 애니메이션
				itemList[curActIndex].PlayAct(
					() => 
					{
						PlayNextAct();
					});
			}));
	}


	/// <summary>
	/// 스킵
	/// </summary>
	public void SkipAct(System.Action _onEnd)
	{
		onEnd = _onEnd;


		// Skipping stops the scale-in and snaps every item to full size.
		if(coroutineShow != null)
			StopCoroutine(coroutineShow);


		// 아이템 스킵
		for (int ii = 0; ii < itemTweenScaleList.Count; ++ii)
		{
			itemTweenScaleList[ii].enabled         = false;
			itemTweenScaleList[ii].transform.localScale = itemTweenScaleList[ii].to;
		}

		// 획득 스킵
		itemList[curActIndex].SkipAct(() => SkipNextAct());
	}
	

	/// <summary>
	/// 추가 보상 획득 애니메이션
	/// </summary>
	public void PlayExtraRewardAct(List<DReward> _rewardList, System.Action _onEnd)
	{
		onEnd = _onEnd;

		curActIndex = 0;

		rewardNum = _rewardList.Count;
		for (int ii = 0; ii < _rewardList.Count; ++ii)
		{
			// Adds each extra amount to the item at the same index, so list order must match the
			// first rewards.
			itemList[ii].AddAmount(_rewardList[ii].amount);
		}

		// 획득 애니메이션
		itemList[curActIndex].PlayAct(() => PlayNextAct());
	}


	/// <summary>
	/// 추가 보상 획득 스킵
	/// </summary>
	public void SkipExtraRewardAct(System.Action _onEnd)
	{
		onEnd = _onEnd;

		// 획득 스킵
		itemList[curActIndex].SkipAct(() => SkipNextAct());
    }
	#endregion


	#region UnityMethod
	void Awake()
	{
		InitTween();
	}
	#endregion


	#region PrivateMethod
	IEnumerator ShowItems(System.Action _onEnd)
	{
		for (int ii = 0; ii < itemTweenScaleList.Count; ++ii)
		{
			// 아이템 스케일
			itemTweenScaleList[ii].ResetToBeginning();
			itemTweenScaleList[ii].PlayForward();

			yield return new WaitForSeconds(itemTweenScaleList[ii].duration);
		}

		_onEnd();
	}

	void InitTween()
	{
		// 아이템 스케일
		for (int ii = 0; ii < itemTweenScaleList.Count; ++ii)
		{
			itemTweenScaleList[ii].enabled         = false;
			itemTweenScaleList[ii].transform.localScale = itemTweenScaleList[ii].from;
		}
	}

	/// <summary>
	/// Advances one item; after the last it resets the index to 0 and calls the end callback once.
	/// </summary>
	void PlayNextAct()
	{
		++curActIndex;

		if (rewardNum <= curActIndex)
		{
			curActIndex = 0;
			onEnd();
			return;
		}

		NGUITools.SetActive(itemList[curActIndex].gameObject, true);
		itemList[curActIndex].PlayAct(() => PlayNextAct());
	}

	void SkipNextAct()
	{
		++curActIndex;

		if (rewardNum <= curActIndex)
		{
			curActIndex = 0;
			onEnd();
			return;
		}

		NGUITools.SetActive(itemList[curActIndex].gameObject, true);
		itemList[curActIndex].SkipAct(() => SkipNextAct());
	}
	#endregion
}

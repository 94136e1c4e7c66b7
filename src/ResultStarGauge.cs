/*
 * Drives a score bar with star marks. Init places each mark along the bar at its threshold divided
 * by the last threshold, and counts the earned stars. While the result plays, score events move
 * the bar to score over last threshold, capped at 1, and star events swap a mark for its lit
 * version. PlayAct ends at once. SkipAct fills the bar to the final score and lights every earned
 * mark, after which score events are ignored.
 */
using System.Collections.Generic;
using UnityEngine;


public class ResultStarGauge : MonoBehaviour
{
	#region Inspector
	[SerializeField] List<Transform> starMarkList;
	[SerializeField] List<Transform> starMarkOnList;
	[SerializeField] Transform starMarkBegin;
	[SerializeField] Transform starMarkEnd;
	
	[SerializeField] UIProgressBar progressBar;
	#endregion


	#region Field
	List<int> starScoreList;
	int fullStarScore;

	/// <summary>
	/// Set only by SkipAct and never cleared here, so score events stay ignored for the rest of
	/// this component's life.
	/// </summary>
	bool isSkip = false;

	int starNum;
	#endregion


	#region Public
	public void Init()
	{
		starScoreList = G.LOBBY_ADV.stage.starMission;

		InitStarNum();
		SetStarMark();
	}


	public void PlayAct(System.Action _onEnd)
	{
		_onEnd();
	}


	public void SkipAct(System.Action _onEnd)
	{
		isSkip = true;

		// For example, a final score of 3000 with a last threshold of 4000 gives 0.75; a score
		// above the last threshold is capped at a full bar.
		float _fillAmount = ((float)Game.result.finalScore.score / (float)fullStarScore);
		progressBar.value = Mathf.Min(1f, _fillAmount);

		for (int ii = 0; ii < starNum; ++ii)
		{
			TurnOnStar(ii);
		}

		_onEnd();
	}
	#endregion


	#region UnityCallback
	void Awake()
	{
		progressBar.value = 0f;

		// Subscribed in Awake, before Init sets the thresholds.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.UPDATE_ADV_CLEAR_SCORE, new EventDispatcher.Listener<EUIEvent>(OnUpdateAdvClearScore));
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_1, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar1));
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_2, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar2));
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_3, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar3));
	}

	void OnDestroy()
	{
		// The score and star listeners are removed here.
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.UPDATE_ADV_CLEAR_SCORE, new EventDispatcher.Listener<EUIEvent>(OnUpdateAdvClearScore));
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_1, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar1));
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_2, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar2));
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_3, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar3));
		}
	}
	#endregion


	#region PrivateMethod
	void InitStarNum()
	{
		starNum = 0;
		for (int ii = 0; ii < starScoreList.Count; ++ii)
		{
			if (starScoreList[ii] <= Game.result.finalScore.score)
			{
				++starNum;
			}
		}
	}

	void SetStarMark()
	{
		// The last threshold is the full-bar score: with 1000, 2000, 4000 the marks sit at 0.25,
		// 0.5 and 1 of the way from begin to end.
		fullStarScore = starScoreList[starScoreList.Count - 1];

		for (int ii = 0; ii < starScoreList.Count; ++ii)
		{
			float _rate = (float)starScoreList[ii] / (float)fullStarScore;
			starMarkList[ii].localPosition = Vector3.Lerp(starMarkBegin.localPosition, starMarkEnd.localPosition, _rate);
			NGUITools.SetActive(starMarkList[ii].gameObject, true);

			// The lit mark shares the position and starts hidden; TurnOnStar swaps which one is
			// visible.
			starMarkOnList[ii].localPosition = starMarkList[ii].localPosition;
			NGUITools.SetActive(starMarkOnList[ii].gameObject, false);
		}
	}

	void TurnOnStar(int _index)
	{
		NGUITools.SetActive(starMarkList[_index].gameObject, false);
		NGUITools.SetActive(starMarkOnList[_index].gameObject, true);
	}

	void OnUpdateAdvClearScore(EUIEvent _e)
	{
		if (isSkip)
		{
			return;
		}

		int _score = _e.num;
		float _rate = (float)_score / (float)fullStarScore;
		progressBar.value = Mathf.Min(1f, _rate);
	}

	void OnGetSuccessStar1(EUIEvent _e)
	{
		TurnOnStar(0);
	}
	void OnGetSuccessStar2(EUIEvent _e)
	{
		TurnOnStar(1);
	}
	void OnGetSuccessStar3(EUIEvent _e)
	{
		TurnOnStar(2);
	}
	#endregion
}

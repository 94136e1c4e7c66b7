/*
 * Shows the star rating panel. Init counts how many score thresholds the final score reaches,
 * resets every star to its off look, writes the stage number into each label and subscribes to the
 * three star events. PlayAct only slides the panel in; stars light up as those events arrive.
 * SkipAct snaps the slide to its end and lights the earned stars directly.
 */
using System.Collections.Generic;
using UnityEngine;


public class ResultStar : MonoBehaviour
{
	#region Inspector
	[SerializeField] TweenPosition tweenPosForAct;

	[SerializeField] List<Star> starList;
	[SerializeField] List<UILabel> stageList;
	#endregion


	#region Field
	int starNum;
	#endregion


	#region Public
	public void Init()
	{
		tweenPosForAct.enabled = false;
		tweenPosForAct.transform.localPosition = tweenPosForAct.from;

		InitStarNum();
		InitStars();
		InitStages();
		AddListeners();
	}


	public void PlayAct(System.Action _onEnd)
	{
		EventDelegate.Set(tweenPosForAct.onFinished,
			() => 
			{
				_onEnd();
			});

		tweenPosForAct.ResetToBeginning();
		tweenPosForAct.PlayForward();
	}


	public void SkipAct(System.Action _onEnd)
	{
		tweenPosForAct.enabled = false;
		tweenPosForAct.transform.localPosition = tweenPosForAct.to;

		// starList must hold at least starNum entries, and the three event handlers index 0 to 2.
		for (int ii = 0; ii < starNum; ++ii)
		{
			starList[ii].TurnOn();
		}

		_onEnd();
	}
	#endregion


	#region PrivateMethod
	void InitStarNum()
	{
		// A threshold counts when the final score equals or exceeds it: thresholds 1000, 2000,
		// 3000 and score 2500 give two stars.
		List<int> _starMissionList = G.LOBBY_ADV.stage.starMission;

		starNum = 0;
		for (int ii = 0; ii < _starMissionList.Count; ++ii)
		{
			if (_starMissionList[ii] <= Game.result.finalScore.score)
			{
				++starNum;
			}
		}
	}

	void InitStars()
	{
		for (int ii = 0; ii < starList.Count; ++ii)
		{
			starList[ii].Init();
		}
	}

	void InitStages()
	{
		for (int ii = 0; ii < stageList.Count; ++ii)
		{
			stageList[ii].text = string.Format(Localization.Get("@UI_DYN_STAGE"), G.LOBBY_ADV.stage.id);
		}
	}

	void AddListeners()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_1, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar1));
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_2, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar2));
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_3, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar3));
	}

	void OnDestroy()
	{
		if (G.ED != null)
		{
			// A new delegate over the same instance method compares equal to the one added, so
			// each removal matches its listener.
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_1, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar1));
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_2, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar2));
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.GET_SUCCESS_STAR_3, new EventDispatcher.Listener<EUIEvent>(OnGetSuccessStar3));
		}
	}

	void OnGetSuccessStar1(EUIEvent _e)
	{
		starList[0].TurnOn();
	}
	void OnGetSuccessStar2(EUIEvent _e)
	{
		starList[1].TurnOn();
	}
	void OnGetSuccessStar3(EUIEvent _e)
	{
		starList[2].TurnOn();
	}
	#endregion


	#region Class
	[System.Serializable]
	public class Star
	{
		#region Field
		public GameObject on;
		public GameObject off;
		#endregion


		#region Public
		public void Init()
		{
			NGUITools.SetActive(on, false);
			NGUITools.SetActive(off, true);
		}


		/// <summary>
		/// Only the lit object is enabled; the off object stays active.
		/// </summary>
		public void TurnOn()
		{
			NGUITools.SetActive(on, true);
		}
		#endregion
	}
	#endregion
}

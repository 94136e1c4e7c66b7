/*
 * Animates the adventure-clear result score through three scheduled acts: the game score counts
 * into the total, then the heart score slides in and adds, then the bonus score slides in and
 * adds. Init reads Game.result.finalScore and resets both tweens and counters. While the
 * game-score act runs, a coroutine compares the total against the star mission thresholds and
 * dispatches star events, broadcasting the current total every frame. Skipping the bonus act stops
 * that coroutine and sets the total straight to the final score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultScoreAdvClear : ResultScoreBase {
	[SerializeField]
	private TweenPosition tweenBonusScore;
	[SerializeField]
	private NumberPlusActor bonusScoreActor;
	
	[SerializeField]
	private TweenPosition tweenHeartScore;
	[SerializeField]
	private NumberPlusActor heartScoreActor;
	[SerializeField]
	private UILabel lblHeartNum;
	
	private int gameScore;
	private int bonusScore;
	private int heartScore;
	/// <summary>
	/// Star thresholds, filled when the game-score act plays; the later acts and the star coroutine
	/// read them.
	/// </summary>
	private List<int> missionList;
	
	/// <summary>
	/// Count-up durations, in seconds.
	/// </summary>
	private readonly float DURATION_GAME_SCORE = 1f;
	private readonly float DURATION_BONUS_SCORE = 0.2f;
	private readonly float DURATION_HEART_SCORE = 0.2f;
	/// <summary>
	/// Handle to the star coroutine; it is stopped only in SkipAct_BonusScore.
	/// </summary>
	private Coroutine totalScoreCheckCoroutine;
	
	
	
	public override void Init()
	{
		base.Init();
		
		gameScore = Game.result.finalScore.gameScore;
		
		InitBonusScore();
		InitHeartScore();
	}

	
	
	protected override List<Schedule> GetScheduleList()
	{
		List<Schedule> _scheduleList = new List<Schedule>();
		_scheduleList.Add(CreateActSchedule_GameScore());
		_scheduleList.Add(CreateActSchedule_HeartScore());
		_scheduleList.Add(CreateActSchedule_BonusScore());
		return _scheduleList;
	}
	
	
	private Schedule CreateActSchedule_GameScore()
	{
		return new Schedule(PlayAct_GameScore, SkipAct_GameScore);
	}

	private void PlayAct_GameScore(System.Action _onEnd)
	{
		missionList = G.LOBBY_ADV.stage.starMission;
		// StartCoroutine runs to the first yield immediately, so the first threshold check happens
		// before the count-up starts.
		totalScoreCheckCoroutine = StartCoroutine(CheckTotalScoreForStar());
		totalScore.Plus(gameScore, DURATION_GAME_SCORE, missionList, _onEnd);
	}
	
	private void SkipAct_GameScore(System.Action _onEnd)
	{
		_onEnd();
	}
	
	
	private Schedule CreateActSchedule_HeartScore()
	{
		return new Schedule(PlayAct_HeartScore, SkipAct_HeartScore);
	}

	private void PlayAct_HeartScore(System.Action _onEnd)
	{
		tweenHeartScore.ResetToBeginning();
		tweenHeartScore.PlayForward();
		// Once the slide-in finishes, both the heart counter and the total count up by heartScore;
		// the act ends when the total finishes, not the heart counter.
		tweenHeartScore.SetOnFinished(delegate(){
			heartScoreActor.Plus(heartScore, DURATION_HEART_SCORE, () => {});
			totalScore.Plus(heartScore, DURATION_HEART_SCORE, missionList, () => {
				_onEnd();
			});
		});
	}
	
	private void SkipAct_HeartScore(System.Action _onEnd)
	{
		tweenHeartScore.enabled = false;
		// Snaps the panel to the tween's end position.
		tweenHeartScore.transform.localPosition = tweenHeartScore.to;
		
		heartScoreActor.Stop();
		heartScoreActor.SetNumberDirectly(heartScore);
		
		_onEnd();
	}


	private Schedule CreateActSchedule_BonusScore()
	{
		return new Schedule(PlayAct_BonusScore, SkipAct_BonusScore);
	}
	
	private void PlayAct_BonusScore(System.Action _onEnd)
	{
		tweenBonusScore.ResetToBeginning();
		tweenBonusScore.PlayForward();
		tweenBonusScore.SetOnFinished(delegate(){
			bonusScoreActor.Plus(bonusScore, DURATION_BONUS_SCORE, () => {});
			totalScore.Plus(bonusScore, DURATION_BONUS_SCORE, missionList, () => {
				_onEnd();
			});
		});
	}
	
	private void SkipAct_BonusScore(System.Action _onEnd)
	{
		tweenBonusScore.enabled = false;
		tweenBonusScore.transform.localPosition = tweenBonusScore.to;
		bonusScoreActor.Stop();
		bonusScoreActor.SetNumberDirectly(bonusScore);
		
		// The coroutine is stopped first, so star events not yet dispatched are not sent on skip.
		StopCheckTotalScore();
		totalScore.Stop();
		// The total jumps to finalScore.score rather than to the sum of the three parts.
		totalScore.SetNumberDirectly(Game.result.finalScore.score);

		_onEnd();
	}


	private void InitBonusScore()
	{
		tweenBonusScore.enabled = false;
		// Starts at the tween's origin so the slide-in begins from its start point.
		tweenBonusScore.transform.localPosition = tweenBonusScore.from;
		
		bonusScore = Game.result.finalScore.bonusScore;
		bonusScoreActor.Init(0);
	}

	private void InitHeartScore()
	{
		tweenHeartScore.enabled = false;
		tweenHeartScore.transform.localPosition = tweenHeartScore.from;
		
		heartScore = Game.result.finalScore.heartScore;
		heartScoreActor.Init(0);
		// With 3 remaining hearts, for example, the label reads "x3".
		lblHeartNum.text = string.Format("x{0}", Game.result.remainHeartNum);
	}
	
	private void StopCheckTotalScore()
	{
		if(totalScoreCheckCoroutine != null)
		{
			StopCoroutine(totalScoreCheckCoroutine);
		}
	}



	/// <summary>
	/// Thresholds are checked in index order, at most one per frame. With [1000, 2000, 3000], once
	/// the total reaches 1000 it dispatches Star_1 and moves to index 1. The loop ends after the
	/// last star; if a threshold is never reached, it runs until stopped.
	/// </summary>
	private IEnumerator CheckTotalScoreForStar()
	{
		List<System.Action> _eventList = new List<System.Action>();
		_eventList.Add(() => G.DispatchEvent<EUIEvent>(EventCreator.GetSuccessStar_1()));
		_eventList.Add(() => G.DispatchEvent<EUIEvent>(EventCreator.GetSuccessStar_2()));
		_eventList.Add(() => G.DispatchEvent<EUIEvent>(EventCreator.GetSuccessStar_3()));
		
		int _curIndex = 0;
		while(true)
		{
			if(missionList[_curIndex] <= totalScore.GetCurNumber())
			{
				_eventList[_curIndex]();
				
				++_curIndex;
				if(missionList.Count <= _curIndex)
					break;
			}
			
			// Sent every frame, including frames where a star fires.
			G.DispatchEvent<EUIEvent>(EventCreator.UpdateAdvClearScore((int)this.totalScore.GetCurNumber()));
			yield return null;
		}
	}

}

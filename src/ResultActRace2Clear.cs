/*
 * Plays the win result sequence as a chain of steps, each built as a Schedule holding a play
 * action and a skip action that both forward the supplied _onEnd. Init first resets every tween,
 * then queues a shared opening list (character, profile, result, coin, rank points) followed by
 * one of two endings chosen by resultGlobalRank.IsRankChanged(). Both endings swap banner tweens
 * in phaseList by index and finish with the reward and button steps. Play waits on a tween
 * callback or on a child component's own PlayAct, while skip jumps ahead and calls _onEnd at once
 * or through the child's SkipAct.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//! エピックレース2クリア演出
public class ResultActRace2Clear : ResultActBase 
{
	// ==================================================================
	// インスペクタ
	// ==================================================================
	[SerializeField]
	private List<TweenPosition>	tweenListCharacter;
	[SerializeField]
	private List<TweenPosition>	tweenListProfile;

	[SerializeField]
	private ResultMyRank		result;
	[SerializeField]
	private ResultCoin			coin;
	[SerializeField]
	private TweenPosition		tweenCoin;
	[SerializeField]
	private ResultRankPoint		rankPoint;
	
	/// <summary>
	/// Banner tweens addressed by fixed index: 0 is hidden first on both endings, 1 is shown and
	/// then reversed only when the rank changed, and 2 is shown before the reward, so the list
	/// needs at least three entries.
	/// </summary>
	[SerializeField]
	private List<TweenScale>	phaseList;
	[SerializeField]
	private ResultGlobalRank	resultGlobalRank;
	[SerializeField]
	private ResultRewardBase	resultReward;

	[SerializeField]
	private List<TweenPosition>	tweenListButton;

	// ==================================================================
	// 親メソッド
	// ==================================================================
	//! 初期化
	public override void Init()
	{
		// 各コンテンツのシーケンス
		InitCharacter();
		// The resets run before any schedule is queued, so every tweened element has StopTween
		// applied before its step plays it.
		InitProfile();
		InitCoin();
		InitPhase();
		InitButtons();

		// 実行
		AddScheduleList( GetScheduleList_1() );
		// With a rank change the queue runs hide banner 0, show banner 1, rank animation, reverse
		// banner 1, show banner 2, reward, buttons; without one it goes straight from hiding
		// banner 0 to showing banner 2.
		if( resultGlobalRank.IsRankChanged() )
		{
			AddScheduleList( GetScheduleList_RankChange_1() );
			AddScheduleList( GetScheduleList_RankChange_2() );
		}
		else
		{
			AddScheduleList( GetScheduleList_2() );
		}
	}

	//! キャラクター初期化
	private void InitCharacter()
	{
		for( var i = 0; i < this.tweenListCharacter.Count; i ++ )
		{
			this.StopTween( this.tweenListCharacter[i] );
		}
	}

	//! プロフィール初期化
	private void InitProfile()
	{
		for( var i = 0; i < this.tweenListProfile.Count; i ++ )
		{
			this.StopTween( this.tweenListProfile[i] );
		}
	}
	//! コイン初期化
	private void InitCoin()
	{
		this.StopTween( this.tweenCoin );
	}
	//！初期化
	private void InitPhase()
	{
		for( var i = 0; i < this.phaseList.Count; i ++ )
		{
			// Each banner is reactivated here because PlayAct_HidePhase_1 switches phaseList[0]'s
			// object off when its tween finishes.
			NGUITools.SetActive( this.phaseList[i].gameObject, true );
			this.StopTween( this.phaseList[i] );
		}
	}
	//! ボタン初期化
	private void InitButtons()
	{
		for( var i = 0; i < this.tweenListButton.Count; i ++ )
		{
			this.StopTween( this.tweenListButton[i] );
		}
	}
	
	// ==================================================================
	//! スケジュールリスト取得：1
	private List<Schedule> GetScheduleList_1()
	{
		// The six opening steps are added in the order shown, and the chosen ending list is queued
		// after them by Init.
		var ret = new List<Schedule>();

		// キャラクター表示
		ret.Add( CreateActSchedule_ShowCharacter() );
		// プロフィール表示
		ret.Add( CreateActSchedule_ShowProfile() );
		// 結果表示
		ret.Add( CreateActSchedule_ShowResult() );
		// コイン表示
		ret.Add( CreateActSchedule_ShowCoin() );
		// コイン演出
		ret.Add( CreateActSchedule_Coin() );
		// 順位pt演出
		ret.Add( CreateActSchedule_RankPoint() );
		return ret;
	}
	//! スケジュールリスト取得：ランクチェンジ1
	private List<Schedule> GetScheduleList_RankChange_1()
	{
		var ret = new List<Schedule>();

		// 勝利横幕非表示
		ret.Add( CreateActSchedule_HidePhase_1() );
		// ランク横幕表示
		ret.Add( CreateActSchedule_ShowPhase_2() );
		// ランク順位演出
		ret.Add( CreateActSchedule_RankChange() );

		return ret;
	}
	//! スケジュールリスト取得：ランクチェンジ2
	private List<Schedule> GetScheduleList_RankChange_2()
	{
		var ret = new List<Schedule>();

		// ランク横幕非表示
		ret.Add( CreateActSchedule_HidePhase_2() );
		// 報酬横幕表示
		ret.Add( CreateActSchedule_ShowPhase_3() );
		// 報酬演出
		ret.Add( CreateActSchedule_Reward() );
		// ボタン演出
		ret.Add( CreateActSchedule_ShowButton() );

		return ret;
	}
	//! スケジュールリスト取得：2
	private List<Schedule> GetScheduleList_2()
	{
		var ret = new List<Schedule>();

		// 勝利横幕非表示
		ret.Add( CreateActSchedule_HidePhase_1() );
		// 報酬横幕表示
		ret.Add( CreateActSchedule_ShowPhase_3() );
		// 報酬演出
		ret.Add( CreateActSchedule_Reward() );
		// ボタン演出
		ret.Add( CreateActSchedule_ShowButton() );

		return ret;
	}
	// ==================================================================
	//! スケジュール設定：キャラクター表示
	private Schedule		CreateActSchedule_ShowCharacter()
	{
		// Both lambdas forward the caller's _onEnd; each play and skip method here either hands it
		// to a tween callback or child component, or calls it directly.
		return new Schedule(
				( _onEnd ) => { PlayAct_ShowCharacter( _onEnd ); },
				( _onEnd ) => { SkipAct_ShowCharacter( _onEnd ); } );
	}
	//! 再生：キャラクター表示
	private void			PlayAct_ShowCharacter( Action _onEnd )
	{
		// 自分光演出。
		for( var n = 0; n < this.tweenListCharacter.Count; n ++ )
		{
			if( n == 0 )
			{
				// Only the first tween's callback forwards _onEnd, so the step ends when tween 0
				// finishes whatever the other tweens' durations; an empty list never calls _onEnd.
				this.PlayTween( this.tweenListCharacter[n], () => { _onEnd(); } );
			}
			else
			{
				this.PlayTween( this.tweenListCharacter[n], () => {} );
			}
		}
	}
	//! スキップ：キャラクター表示
	private void			SkipAct_ShowCharacter( Action _onEnd )
	{
		for( var n = 0; n < this.tweenListCharacter.Count; n ++ )
		{
			this.SkipTween( this.tweenListCharacter[n] );
		}
		// Skip finishes every tween synchronously and reports completion immediately instead of
		// waiting on a callback.
		_onEnd();
	}
	
	// ==================================================================
	//! スケジュール設定：プロフィール表示
	private Schedule		CreateActSchedule_ShowProfile()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_ShowProfile( _onEnd ); },
				( _onEnd ) => { SkipAct_ShowProfile( _onEnd ); } );
	}
	//! 再生：プロフィール表示
	private void			PlayAct_ShowProfile( Action _onEnd )
	{
		// プロフィール演出。
		for( var n = 0; n < this.tweenListProfile.Count; n ++ )
		{
			if( n == 0 )
			{
				this.PlayTween( this.tweenListProfile[n], () => { _onEnd(); } );
			}
			else
			{
				this.PlayTween( this.tweenListProfile[n], () => {} );
			}
		}
	}
	//! スキップ：プロフィール表示
	private void			SkipAct_ShowProfile( Action _onEnd )
	{
		for( var n = 0; n < this.tweenListProfile.Count; n ++ )
		{
			this.SkipTween( this.tweenListProfile[n] );
		}
		_onEnd();
	}
	
	// ==================================================================
	//! スケジュール設定：リザルト表示
	private Schedule		CreateActSchedule_ShowResult()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_ShowResult( _onEnd ); },
				( _onEnd ) => { SkipAct_ShowResult( _onEnd ); } );
	}
	//! 再生：リザルト表示
	private void			PlayAct_ShowResult( Action _onEnd )
	{
		// Completion is delegated: result.PlayAct receives _onEnd and decides when this step ends.
		this.result.PlayAct( _onEnd );
	}
	//! スキップ：リザルト表示
	private void			SkipAct_ShowResult( Action _onEnd )
	{
		this.result.SkipAct( _onEnd );
	}
	
	// ==================================================================
	//! スケジュール設定：コイン表示
	private Schedule		CreateActSchedule_ShowCoin()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_ShowCoin( _onEnd ); },
				( _onEnd ) => { SkipAct_ShowCoin( _onEnd ); } );
	}
	//! 再生：コイン表示
	private void			PlayAct_ShowCoin( Action _onEnd )
	{
		// This only slides the coin panel in with tweenCoin; the counting animation is the
		// separate following step on coin.
		this.PlayTween( this.tweenCoin, () => { _onEnd(); } );
	}
	//! スキップ：コイン表示
	private void			SkipAct_ShowCoin( Action _onEnd )
	{
		this.SkipTween( this.tweenCoin );
		_onEnd();
	}

	// ==================================================================
	//! スケジュール設定：コイン演出
	private Schedule		CreateActSchedule_Coin()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_Coin( _onEnd ); },
				( _onEnd ) => { SkipAct_Coin( _onEnd ); } );
	}
	//! 再生：コイン演出
	private void			PlayAct_Coin( Action _onEnd )
	{
		this.coin.PlayAct( _onEnd );
	}
	//! スキップ：コイン演出
	private void			SkipAct_Coin( Action _onEnd )
	{
		this.coin.SkipAct( _onEnd );
	}
	
	// ==================================================================
	//! スケジュール設定：順位pt演出
	private Schedule		CreateActSchedule_RankPoint()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_RankPoint( _onEnd ); },
				( _onEnd ) => { SkipAct_RankPoint( _onEnd ); } );
	}
	//! 再生：順位pt演出
	private void			PlayAct_RankPoint( Action _onEnd )
	{
		// The lambda wrapper forwards completion unchanged, so it behaves the same as passing
		// _onEnd directly.
		this.rankPoint.PlayAct(
				() =>
				{
					_onEnd();
				} );
	}
	//! スキップ：順位pt演出
	private void			SkipAct_RankPoint( Action _onEnd )
	{
		this.rankPoint.SkipAct(
				() =>
				{
					_onEnd();
				} );
	}

	// ==================================================================
	//! スケジュール設定：横幕非表示1
	private Schedule		CreateActSchedule_HidePhase_1()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_HidePhase_1( _onEnd ); },
				( _onEnd ) => { SkipAct_HidePhase_1( _onEnd ); } );
	}
	//! 再生：横幕非表示1
	private void			PlayAct_HidePhase_1( Action _onEnd )
	{
		// Hiding banner 0 plays its scale tween and then switches the object off before ending the
		// step; the skip path calls SkipTween only.
		this.PlayTween( this.phaseList[0],
					() =>
					{
						this.phaseList[0].gameObject.SetActive( false );
						_onEnd();
					} );
	}
	//! スキップ：横幕非表示1
	private void			SkipAct_HidePhase_1( Action _onEnd )
	{
		this.SkipTween( this.phaseList[0] );
		_onEnd();
	}

	// ==================================================================
	//! スケジュール設定：横幕表示2
	private Schedule		CreateActSchedule_ShowPhase_2()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_ShowPhase_2( _onEnd ); },
				( _onEnd ) => { SkipAct_ShowPhase_2( _onEnd ); } );
	}
	//! 再生：横幕表示2
	private void			PlayAct_ShowPhase_2( Action _onEnd )
	{
		this.PlayTween( this.phaseList[1], () => { _onEnd(); } );
	}
	//! スキップ：横幕表示2
	private void			SkipAct_ShowPhase_2( Action _onEnd )
	{
		this.SkipTween( this.phaseList[1] );
		_onEnd();
	}
	
	// ==================================================================
	//! スケジュール設定：ランクチェンジ
	private Schedule		CreateActSchedule_RankChange()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_RankChange( _onEnd ); },
				( _onEnd ) => { SkipAct_RankChange( _onEnd ); } );
	}
	//! 再生：ランクチェンジ
	private void			PlayAct_RankChange( Action _onEnd )
	{
		this.resultGlobalRank.PlayAct( _onEnd );
	}
	//! スキップ：ランクチェンジ
	private void			SkipAct_RankChange( Action _onEnd )
	{
		this.resultGlobalRank.SkipAct( _onEnd );
	}
	
	// ==================================================================
	//! スケジュール設定：横幕非表示2
	private Schedule		CreateActSchedule_HidePhase_2()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_HidePhase_2( _onEnd ); },
				( _onEnd ) => { SkipAct_HidePhase_2( _onEnd ); } );
	}
	//! 再生：横幕非表示2
	private void			PlayAct_HidePhase_2( Action _onEnd )
	{
		// Banner 1 is hidden by running the tween shown in ShowPhase_2 backwards, with the finish
		// hook set first so the reversed run's end completes the step.
		this.phaseList[1].SetOnFinished( () => { _onEnd(); } );
		this.phaseList[1].PlayReverse();
	}
	//! スキップ：横幕非表示2
	private void			SkipAct_HidePhase_2( Action _onEnd )
	{
		this.SkipTween( this.phaseList[1] );
		_onEnd();
	}

	// ==================================================================
	//! スケジュール設定：横幕表示3
	private Schedule		CreateActSchedule_ShowPhase_3()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_ShowPhase_3( _onEnd ); },
				( _onEnd ) => { SkipAct_ShowPhase_3( _onEnd ); } );
	}
	//! 再生：横幕表示3
	private void			PlayAct_ShowPhase_3( Action _onEnd )
	{
		// Banner 2 is shown on both endings, directly before the reward step.
		this.PlayTween( this.phaseList[2], () => { _onEnd(); } );
	}
	//! スキップ：横幕表示3
	private void			SkipAct_ShowPhase_3( Action _onEnd )
	{
		this.SkipTween( this.phaseList[2] );
		_onEnd();
	}


	// ==================================================================
	//! スケジュール設定：報酬演出
	private Schedule		CreateActSchedule_Reward()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_Reward( _onEnd ); },
				( _onEnd ) => { SkipAct_Reward( _onEnd ); } );
	}
	//! 再生：報酬演出
	private void			PlayAct_Reward( Action _onEnd )
	{
		this.resultReward.PlayAct( _onEnd );
	}
	//! スキップ：報酬演出
	private void			SkipAct_Reward( Action _onEnd )
	{
		this.resultReward.SkipAct( _onEnd );
	}
	
	// ==================================================================
	//! スケジュール設定：ボタン表示
	private Schedule		CreateActSchedule_ShowButton()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_ShowButton( _onEnd ); },
				( _onEnd ) => { SkipAct_ShowButton( _onEnd ); } );
	}
	//! 再生：ボタン表示
	private void			PlayAct_ShowButton( Action _onEnd )
	{
		// ボタン演出。
		for( var n = 0; n < this.tweenListButton.Count; n ++ )
		{
			if( n == 0 )
			{
				// As with the character and profile lists, button 0's finish alone ends the step,
				// so an empty button list never calls _onEnd.
				this.PlayTween( this.tweenListButton[n], () => { _onEnd(); } );
			}
			else
			{
				this.PlayTween( this.tweenListButton[n], () => {} );
			}
		}
	}
	//! スキップ：ボタン表示
	private void			SkipAct_ShowButton( Action _onEnd )
	{
		for( var n = 0; n < this.tweenListButton.Count; n ++ )
		{
			this.SkipTween( this.tweenListButton[n] );
		}
		_onEnd();
	}
}

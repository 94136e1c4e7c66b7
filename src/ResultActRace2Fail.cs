/*
 * Plays the loss result sequence as one fixed list of Schedule steps, each a play and skip pair
 * that ends by forwarding _onEnd. Init hides the light and the player's characters, puts profile,
 * coin and button tweens back at their from positions and stops the enemy tweens, then queues
 * character, profile, result, coin, rank points, lucky reward and buttons in that order. The
 * character step brings the light and player characters back only after the enemy tweens have run,
 * using the first enemy tween's duration as the delay. Later steps either wait on a tween callback
 * or hand _onEnd to a child component's PlayAct or SkipAct.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//! エピック2敗北演出
public class ResultActRace2Fail : ResultActBase 
{
	// ==================================================================
	// インスペクタ
	// ==================================================================
	[SerializeField]
	private ResultLight				resultLight;
	[SerializeField]
	private List<Base3DView>		myCharacterList;
	[SerializeField]
	private List<TweenPosition>		tweenListEnemy;
	[SerializeField]
	private List<TweenPosition>		tweenListProfile;
	[SerializeField]
	private ResultMyRank			result;
	[SerializeField]
	private ResultCoin				coin;
	[SerializeField]
	private TweenPosition			tweenCoin;
	[SerializeField]
	private ResultRankPoint			rankPoint;
	
	[SerializeField]
	private ResultRewardLucky		rewardLucky;

	[SerializeField]
	private List<TweenPosition>		tweenListButton;

	// ==================================================================
	// 親メソッド
	// ==================================================================
	//! 初期化
	public override void Init()
	{
		// 各コンテンツ初期化
		this.SetLightActive( false );
		// Light and player characters start hidden; the character step's play and skip both turn
		// them back on.
		this.SetCharacterActive( false );
		this.InitProfile();
		this.InitEnemy();
		this.InitCoin();
		this.InitButtons();

		// 実行
		this.AddScheduleList( this.GetScheduleList_1() );
	}

	//! スケジュールリスト取得：1
	private List<Schedule> GetScheduleList_1()
	{
		var ret = new List<Schedule>();

		// キャラクター表示
		ret.Add( this.CreateActSchedule_ShowCharacter() );
		// プロフィール表示
		ret.Add( this.CreateActSchedule_ShowProfile() );
		// 結果表示
		ret.Add( this.CreateActSchedule_ShowResult() );
		// コイン表示
		ret.Add( this.CreateActSchedule_ShowCoin() );
		// コイン演出
		ret.Add( this.CreateActSchedule_Coin() );
		// 順位pt演出
		ret.Add( this.CreateActSchedule_RankPoint() );
		// ラッキー演出
		ret.Add( this.CreateActSchedule_LuckyReward() );
		// ボタン演出
		ret.Add( this.CreateActSchedule_ShowButton() );

		return ret;
	}
	//------------------------------------------------------------------
	//! ライトの表示
	private void SetLightActive( bool _enabled )
	{
		this.resultLight.SetActive( _enabled );
	}
	//! 自分キャラの表示
	private void SetCharacterActive( bool _enabled )
	{
		for( var i = 0; i < this.myCharacterList.Count; i ++ )
		{
			if( _enabled )
			{
				this.myCharacterList[i].Show();
			}
			else
			{
				this.myCharacterList[i].Hide();
			}
		}
	}

	//! プロフィール初期化
	private void InitProfile()
	{
		for( var i = 0; i < this.tweenListProfile.Count; i ++ )
		{
			this.tweenListProfile[i].enabled = false;
			// Disabling the tween and snapping to from resets the position by hand rather than
			// through StopTween; the coin and button skips likewise set the to position directly.
			this.tweenListProfile[i].transform.localPosition = this.tweenListProfile[i].from;
		}
	}
	//! 敵初期化
	private void InitEnemy()
	{
		for( var i = 0; i < this.tweenListEnemy.Count; i ++ )
		{
			this.StopTween( this.tweenListEnemy[i] );
		}
	}
	//! コイン初期化
	private void InitCoin()
	{
		this.tweenCoin.enabled = false;
		this.tweenCoin.transform.localPosition = this.tweenCoin.from;
	}
	//! ボタン初期化
	private void InitButtons()
	{
		for( var i = 0; i < this.tweenListButton.Count; i ++ )
		{
			this.tweenListButton[i].enabled = false;
			this.tweenListButton[i].transform.localPosition = this.tweenListButton[i].from;
		}
	}

	// ==================================================================
	//! スケジュール設定：キャラクター表示
	private Schedule		CreateActSchedule_ShowCharacter()
	{
		return new Schedule(
				( _onEnd ) => { this.PlayAct_ShowCharacter( _onEnd ); },
				( _onEnd ) => { this.SkipAct_ShowCharacter( _onEnd ); } );
	}
	//! 再生：キャラクター表示
	private void			PlayAct_ShowCharacter( Action _onEnd )
	{
		for( var n = 0; n < this.tweenListEnemy.Count; n ++ )
		{
			this.PlayTween( tweenListEnemy[n], () => {} );
		}
		// Enemy tweens get empty callbacks; the step instead waits tweenListEnemy[0].duration
		// before lighting up and showing the player's characters, so tweenListEnemy must hold at
		// least one entry.
		this.DoAfterDelay( this.tweenListEnemy[0].duration, () =>
		{
			this.SetLightActive( true );
			this.SetCharacterActive( true );
			_onEnd();
		} );
	}
	//! スキップ：キャラクター表示
	private void			SkipAct_ShowCharacter( Action _onEnd )
	{
		// Skip reveals the light and characters first, then jumps the enemy tweens ahead, and
		// reports completion at once.
		this.SetLightActive( true );
		this.SetCharacterActive( true );
		for( var n = 0; n < this.tweenListEnemy.Count; n ++ )
		{
			this.SkipTween( this.tweenListEnemy[n] );
		}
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
				// Only tween 0's finish ends the step, so an empty profile list never calls
				// _onEnd.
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
		this.PlayTween( this.tweenCoin, () => { _onEnd(); } );
	}
	//! スキップ：コイン表示
	private void			SkipAct_ShowCoin( Action _onEnd )
	{
		this.tweenCoin.enabled = false;
		// Skip disables the coin tween so NGUI stops updating it, then places the panel at the
		// tween's to position, where a full play ends.
		this.tweenCoin.transform.localPosition = this.tweenCoin.to;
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
		this.rankPoint.PlayAct( _onEnd );
	}
	//! スキップ：順位pt演出
	private void			SkipAct_RankPoint( Action _onEnd )
	{
		this.rankPoint.SkipAct( _onEnd );
	}

	// ==================================================================
	//! スケジュール設定：ラッキー演出
	private Schedule		CreateActSchedule_LuckyReward()
	{
		return new Schedule(
				( _onEnd ) => { PlayAct_LuckyReward( _onEnd ); },
				( _onEnd ) => { SkipAct_LuckyReward( _onEnd ); } );
	}
	//! 再生：ラッキー演出
	private void			PlayAct_LuckyReward( Action _onEnd )
	{
		// The lucky reward step runs between rank points and buttons and is timed by rewardLucky,
		// which receives _onEnd.
		this.rewardLucky.PlayAct( _onEnd );
	}
	//! スキップ：ラッキー演出
	private void			SkipAct_LuckyReward( Action _onEnd )
	{
		this.rewardLucky.SkipAct( _onEnd );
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
				// EventDelegate.Set replaces any delegates already on onFinished, so button 0's
				// finish ends the step and a handler from an earlier run is not left behind.
				EventDelegate.Set( this.tweenListButton[n].onFinished, () => { _onEnd(); } );
			}

			this.tweenListButton[n].enabled = true;
			// ResetToBeginning then PlayForward restarts each button tween from its from position,
			// matching the reset done in InitButtons.
			this.tweenListButton[n].ResetToBeginning();
			this.tweenListButton[n].PlayForward();
		}
	}
	//! スキップ：ボタン表示
	private void			SkipAct_ShowButton( Action _onEnd )
	{
		for( var n = 0; n < this.tweenListButton.Count; n ++ )
		{
			// Skip moves each button straight to its to position without touching the tween
			// components, then ends the step immediately.
			this.tweenListButton[n].transform.localPosition = this.tweenListButton[n].to;
		}
		_onEnd();
	}
}

/*
 * Drives an auto-logout heartbeat. GSHeartBeat's static constructor installs GSHeartBeat433 as
 * impl, and GSHeartBeatControl uses its timings and its Ping. Reset(All) sets a deadline duration
 * seconds ahead and starts DoCheck once. DoCheck polls every second and, once the deadline passes
 * while logged in, sends a plain heartbeat and ends. Stop halts DoCheck and, unless logged out or
 * throttled, sends a logout ping.
 */
using System.Collections;
using UnityEngine;

/**
 *  ハートビートAPIを管理するためのモジュールです。
 *  
 *  ゲーム終了時や、ゲーム中一定時間アクセスがない場合にオートログアウトを行いたい場合に使用します。
 *  
 *  使用方法は以下となります。(GSHeartBeatControl のメソッドを呼び出す)
 *  
 *  //  ログイン時
 *  Stop ();
 *  Reset (GSHeartBeat.HeartBeatResetType.All);
 *  
 *  //  アプリがポーズしたとき
 *  Reset (GSHeartBeat.HeartBeatResetType.OnlyLastRequestedTime);
 *  
 *  //  ゲーム終了時
 *  Stop ();
 */
public sealed class GSHeartBeat
{
	///
	///	定数宣言
	///
	public readonly static GSHeartBeatImpl impl;

	static GSHeartBeat ()
	{
		impl = new GSHeartBeat433 ();
	}

	///
	///	Enum宣言
	///
	public enum HeartBeatResetType
	{
		All,					//	タイマー全体をリセットする
		OnlyLastRequestedTime	//	最終リクエスト時間のみをリセットする
	}
}

/**
 *  リモート処理に依存しない処理
 */
public sealed class GSHeartBeatControl : SingletonMB<GSHeartBeatControl>
{
	//	定数宣言
	private const float 			TIME_SPAN		= 	60f;

	// private members
	private bool 					isStarted			=	false;
	/// <summary>
	/// lastHeartBeatTime is measured on UnityEngine.Time.realtimeSinceStartup, while
	/// lastRequestedTime and lastLogOutTime come from TimeUtil.GetTimeStamp. The -1 start values
	/// switch off the throttle checks in Stop until a first timestamp is set.
	/// </summary>
	private float					lastHeartBeatTime	=	0f;
	private float					lastRequestedTime	=	-1f;
	private float 					lastLogOutTime		=	-1f;

	//	ハートビートタイマーをリセットする
	//	想定ユーザーアクティビティ (ユーザインタラクション、セッションの開始、バックグランド終了時、フォアグラウンド遷移時）の際に呼び出す
	public void Reset (GSHeartBeat.HeartBeatResetType type)
	{
		this.lastRequestedTime = TimeUtil.GetTimeStamp ();

		// 最終リクエスト時間のみをリセットする場合はここで終了する
		if (type == GSHeartBeat.HeartBeatResetType.OnlyLastRequestedTime)
		{
			return;
		}

		//	待機終了時間を設定する
		this.lastHeartBeatTime = UnityEngine.Time.realtimeSinceStartup + GSHeartBeat.impl.duration;

		//	コルーチンが開始されているかどうかをチェックして開始する
		//	実行は一回のみ
		if (this.isStarted == false)
		{
			this.StartCoroutine ("DoCheck");
			this.isStarted = true;
		}
	}

	//	ハートビートを停止する
	//	セッション終了時 (ユーザーログアウト、アプリケーション終了時) に呼び出す
	public void Stop ()
	{
		//	コルーチンを停止し、コルーチンをリセット可能な状態とする
		this.StopCoroutine ("DoCheck");
		this.isStarted = false;

		// ユーザがログインしていない場合は行わない
		if (GSLogin.impl.isLoggedIn == false)
		{
			return;
		}
		
		//	間隔が短い場合は処理をしない
		float currentTime = TimeUtil.GetTimeStamp ();
		// With the 20-second requestDurationMin, a request at timestamp 100 and Stop at 110 gives
		// 110 < 120, so no logout is sent.
		if (this.lastRequestedTime > 0f && currentTime < this.lastRequestedTime + GSHeartBeat.impl.requestDurationMin)
		{
			return;
		}
		
		//間隔が短い場合は処理をしない
		if (this.lastLogOutTime > 0f && currentTime < this.lastLogOutTime + GSHeartBeat.impl.logoutDurationMin)
		{
			return;
		}
		
		//	GSアプリからログアウトする
		this.Ping (true);
	}

	//	コルーチン関数
	private IEnumerator DoCheck ()
	{
		//	コルーチンで実行する
		while (true)
		{
			yield return new WaitForSeconds (1f);
			
			//	ログアウト状態に入ったらハートビートのリセット処理を行う
			//	ログアウト状態のときはハートビートを送信し続ける意味が無いため
			if (GSLogin.impl.isLoggedIn == false)
			{
				// Reset(All) here keeps moving the deadline forward while logged out, so the
				// timeout never fires. Because isStarted is still true, no second coroutine
				// starts.
				this.Reset (GSHeartBeat.HeartBeatResetType.All);
				continue;
			}
			
			//	一定時間内に操作が行われない場合は自動でアプリからログアウトを行う
			if (this.lastHeartBeatTime - UnityEngine.Time.realtimeSinceStartup <= 0)
			{
				break;
			}
		}
		this.isStarted = false;
		
		//	ハートビートを送信する
		this.Ping (false);
	}

	//	ハートビート処理
	private void Ping (bool isLogout)
	{
		//	ネットワーク状態が良くない場合は処理を行わない
		if (GSHeartBeat.impl.canUseService == false)
		{
			return;
		}

		//	処理時間を格納する
		this.lastRequestedTime	=	TimeUtil.GetTimeStamp ();
		
		//	ログアウト時間を格納する
		if (isLogout == true)
		{
			this.lastLogOutTime = TimeUtil.GetTimeStamp ();
		}
		
		GSHeartBeat.impl.Ping (isLogout);
	}
}

/*
 * Holds the single login implementation: the static constructor installs GSLogin433 as impl.
 * GSLoginImpl supplies the isLoggedIn flag plus overridable account checks, login and logout,
 * whose base versions never invoke their callbacks. GSHeartBeatControl reads isLoggedIn to decide
 * whether heartbeats and logout pings are sent.
 */
using System;
using UnityEngine;

//	GS全般のログインで使用するモジュール
//	用途に合わせてGSLoginImplを作成する

public sealed class GSLogin
{
	///
	///	定数宣言
	///
	public readonly static GSLoginImpl impl;

	static GSLogin ()
	{
		impl = new GSLogin433 ();
	}
	
	// enum

	public enum LoginStatus
	{
		Login,
		UnregistCancel,
		SleepCancel,
		BanEnd,
		SanctionEnd
	}
}

public class GSLoginImpl
{
	///
	///	プロパティ系
	///
	
	/// <summary>
	/// ログイン中かどうか
	/// </summary>
	public bool isLoggedIn { get; protected set; }

	///
	///	一般関数
	///

	// ログインステータス破棄
	public virtual void ClearLoginStatus ()
	{
		this.isLoggedIn = false;
	}
	
	//	アカウント整合性チェック
	public virtual void CheckAccounts (Action<bool, DAccount> onComplete) { }
	
	//	端末ごとのプラットフォームチェック
	public virtual void CheckPlatforms (DAccount account, Action<bool, DAccount> onComplete) { }
	
	//	ログイン処理
	public virtual void Login (DAccount account, Action<GSLogin.LoginStatus, bool> onComplete) { }
	
	//	ログアウト処理
	public virtual void Logout (Action<bool> onComplete) { }
}

/*
 * Login screen that first runs the platform's social setup and then, on Start, checks stored
 * accounts and logs in. Social setup is a chain: each SocialControl callback only records a
 * ProcSocialState, and Update runs the next step (auth, then profile info) on a later frame,
 * resetting the state to Pass so each step fires once. When the chain ends, the loading indicator
 * is hidden, the buttons are set and the open tween starts. A successful login sets loggedIn and
 * destroys the panel; LazyDestroy then reports the result through the callback given to Init, so
 * Init must run before the panel is destroyed.
 */
using UnityEngine;
using System;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// PanelLogin.cs
/// 
/// 1. [로그인 성공] (이메일 OR 소셜 OR 게스트) 계정의 정보로 버튼 세팅
/// 2. [로그인 실패] 리소스 제거 및 스플레시 화면으로 복귀!
///////////////////////////////////////////////////////////////////////////////////////////////////

public class PanelLogin : BasePanel
{
	[Serializable]
	public class LoginButtonGroup
	{
		public GameObject widRoot;		// 버튼을 포함하는 최상위 부모 오브젝트
		public UIWidget widLoginXX;
		public UIWidget widLoginGX;
		public UIWidget widLoginXF;
		public UIWidget widLoginGF;
	}

	public LoginButtonGroup aosButtonGroup;
	public LoginButtonGroup iosButtonGroup;
	/// <summary>
	/// Copied from aosButtonGroup in InitPanel; the iOS group's widgets are never copied here.
	/// </summary>
	private UIWidget widLoginXX;
	private UIWidget widLoginGX;
	private UIWidget widLoginXF;
	private UIWidget widLoginGF;

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Members
	///////////////////////////////////////////////////////////////////////////////////////////////

	private bool loggedIn;
	/// <summary>
	/// Set by Init and invoked by LazyDestroy with loggedIn.
	/// </summary>
	private Action<bool> onComplete;
	/// <summary>
	/// Steps of the social setup chain. Pass, 0 and so the field's default, means Update has
	/// nothing to do.
	/// </summary>
	private enum ProcSocialState
	{
		Pass = 0,
		InitFinished,
		AuthFinished,
		Info,
	}
	
	private ProcSocialState procSocialState;
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Public methods
	///////////////////////////////////////////////////////////////////////////////////////////////	
	
	public void Init(Action<bool> onComplete)
	{
		this.onComplete = onComplete;
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// UnityOverride
	///////////////////////////////////////////////////////////////////////////////////////////////
		
	protected override void InitPanel()
	{
		autoStartTween = false;
		
		// Hide Button Groups
		// 배경 이미지/안내문구 등이 적용된 거대한 UI 갯수를 줄이고자
		// 가장 작은 크기의 Logo Root 에 게임 시작 버튼을 포함할 경우
		// Hide/Show UI 변경시 startTween, stopTween 이 발생하지 않기 때문에
		// iOS, Android 그룹으로 나눠서 처리한다
		// Show 로 사용되는 임의의 widget 을 끌어다 Setting
		
		if (iosButtonGroup != null && iosButtonGroup.widRoot != null)
		NGUITools.SetActive(iosButtonGroup.widRoot, false);
		
		if (aosButtonGroup != null && aosButtonGroup.widRoot != null)
		NGUITools.SetActive(aosButtonGroup.widRoot, false);
		
		// Only the Android group is cached and shown again; the iOS root stays hidden.
		widLoginXX = aosButtonGroup.widLoginXX;
		widLoginGX = aosButtonGroup.widLoginGX;
		widLoginXF = aosButtonGroup.widLoginXF;
		widLoginGF = aosButtonGroup.widLoginGF;
		
		if (aosButtonGroup != null && aosButtonGroup.widRoot != null)
		NGUITools.SetActive(aosButtonGroup.widRoot, true);
				
		base.InitPanel();
				
		// Runs after base setup, showing the loading indicator and starting the chain.
		ProcSocial_Init();
	}

	void Update()
	{
		// Early exit on every frame while no step is pending.
		if (procSocialState == ProcSocialState.Pass)
			return;
		
		switch (procSocialState)
		{
		case ProcSocialState.InitFinished:
			// Reset before calling on, so this branch runs once per callback and a later callback
			// can set a new state.
			procSocialState = ProcSocialState.Pass;
			
			// Marked once social init has reported back, whatever its success flag.
			UserStorage.User.isFirstRun = false;
			
			ProcSocial_Auth();
			break;
		case ProcSocialState.AuthFinished:
			procSocialState = ProcSocialState.Pass;

			ProcSocial_Info();
			break;
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	// 1. PLATFORM Init/Auth/Info
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	private void ProcSocial_Init()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		SingletonMB<SocialControl>.instance.Init(ProcSocial_InitComplete);
	}

	private void ProcSocial_InitComplete(bool _success)
	{
		// The success flag is not read; the chain goes on to auth either way.
		procSocialState = ProcSocialState.InitFinished;
	}

	private void ProcSocial_Auth()
	{
		SingletonMB<SocialControl>.instance.CheckAuth(ProcSocial_AuthComplete);
    }

	private void ProcSocial_AuthComplete(bool _authorized)
	{
		// The authorized flag is not read; the chain goes on to the info step.
		procSocialState = ProcSocialState.AuthFinished;
    }

	private void ProcSocial_Info()
	{
		SingletonMB<SocialControl>.instance.GetMyInfo(ProcSocial_InfoComplete);
	}

	private void ProcSocial_InfoComplete(bool _success)
	{
		// The success flag is not read.
		ProcSocial_OnComplete();
	}

	private void ProcSocial_OnComplete()
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		// After the first pass the tween has completed, so a later run of the chain, for example
		// from OnLogin_Platform's re-auth, only hides the loading indicator.
		if (!isTweenCompleted)
		{
			UpdateLoginStatus();

			StartTweenDelay(() =>
			{
			});
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// 종료 처리
	///////////////////////////////////////////////////////////////////////////////////////////////

	public override void LazyDestroy()
	{
		// Reports before the base destroy; loggedIn stays false unless ProcLogin_Complete saw a
		// successful Login status.
		onComplete(loggedIn);

		base.LazyDestroy();
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// 계정 정보에 따라 버튼 변경
	///////////////////////////////////////////////////////////////////////////////////////////////
	private void UpdateLoginStatus()
	{
		// Whatever the account state, only the XX widget ends up visible and the other three
		// hidden; unassigned widgets are skipped.
		if (widLoginXX != null)
			NGUITools.SetActive(widLoginXX.gameObject, true);
		
		if (widLoginGX != null)
			NGUITools.SetActive(widLoginGX.gameObject, false);
		
		if (widLoginXF != null)
			NGUITools.SetActive(widLoginXF.gameObject, false);
		
		if (widLoginGF != null)
			NGUITools.SetActive(widLoginGF.gameObject, false);
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Callback
	///////////////////////////////////////////////////////////////////////////////////////////////

	public void OnClick_PlatformGame()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		SingletonMB<SocialControl>.instance.LogInGameSocial(OnLogin_Platform);
	}
	
	public void OnClick_PlatformFriend()
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		SingletonMB<SocialControl>.instance.LogInFriendSocial(OnLogin_Platform);
	}
	
	private void OnLogin_Platform(bool _success)
	{
		PopupControl.ToggleMiniLoadingPopup(false);

		// On success the buttons are reset and auth runs again, which through Update leads to the
		// info step and ProcSocial_OnComplete. On failure only the loading indicator is hidden.
		if (_success)
		{
			UpdateLoginStatus();
			ProcSocial_Auth();
		}
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void OnClick_Start()
	{
		ProcCheck();
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Process Login Step-3: Check accounts
	///////////////////////////////////////////////////////////////////////////////////////////////

	private void ProcCheck()
	{
		GSLogin.impl.CheckAccounts(ProcCheck_CompleteAccounts);
	}
	
	private void ProcCheck_CompleteAccounts(bool _success, DAccount _account)
	{
		// With no stored account, login is tried with null and the platform check is skipped;
		// otherwise the account first goes through CheckPlatforms. _success is not read here.
		if (_account == null)
		{
			ProcLogin(_account);
		}
		else
		{
			GSLogin.impl.CheckPlatforms(_account, ProcCheck_CompletePlatforms);
		}
	}
	
	private void ProcCheck_CompletePlatforms(bool _success, DAccount _account)
	{
		// Logs in with the account the platform check hands back, whatever _success says.
		ProcLogin(_account);
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Process Login Step-4: Process Login
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	private void ProcLogin(DAccount _account)
	{
		GSLogin.impl.Login(_account, ProcLogin_Complete);
	}

	private void ProcLogin_Complete(GSLogin.LoginStatus _type, bool _success)
	{
		switch (_type)
		{
		// Success records the login, sets loggedIn and destroys the panel, so LazyDestroy reports
		// true. Failure clears user storage and returns to the splash scene.
		case GSLogin.LoginStatus.Login:
			if (_success)
			{
				AnalyticService.impl.TrackLogin(DRequestDefaultParam.PF_TYPE, G.ME.uid);
				loggedIn = true;
				DestroyWithTween();
			}
			else
			{
				UserStorage.Clear();
				SceneChanger.ChangeToSplash();
			}
			break;
		// For these four statuses a success restarts the whole account check from ProcCheck; a
		// failure, like any other status, does nothing further here.
		case GSLogin.LoginStatus.UnregistCancel:
		case GSLogin.LoginStatus.SleepCancel:
		case GSLogin.LoginStatus.BanEnd:
		case GSLogin.LoginStatus.SanctionEnd:
			if (_success)
			{
				ProcCheck();
			}
			break;
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Process Login END
	///////////////////////////////////////////////////////////////////////////////////////////////
}

/*
 * Countdown panel for a banned account. Init stores the account and confirm callback and starts
 * the open tween. After that tween completes, Update recomputes the remaining time every frame and
 * shows days plus hh:mm:ss. When the time runs out a ban-cancel-done popup opens, and closing it
 * reports true; closing this panel by hand reports false.
 */
using UnityEngine;
using System;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// PanelLoginBan
///////////////////////////////////////////////////////////////////////////////////////////////////

public class PanelLoginBan : BasePanel
{
	[SerializeField]
	private UIButton btnClose;
	[SerializeField]
	private UILabel lblDay;
	[SerializeField]
	private UILabel lblTime;
	[SerializeField]
	private UIButton btnFaq;
	
	private DAccount account;
	private Action<bool> onConfirm;
	
	/// <summary>
	/// Cleared when the countdown reaches zero, so the done popup is opened only once.
	/// </summary>
	private bool isReady = true;
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Public methods
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public override void Close()
	{
		// The callback hears false before the destroy tween starts.
		onConfirm(false);
		DestroyWithTween();
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// UnityOverride
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	protected override void InitPanel()
	{
		autoStartTween = false;
		
		EventDelegate.Set(btnClose.onClick, OnClick_Close);
		EventDelegate.Set(btnFaq.onClick, OnClick_Faq);
		
		base.InitPanel();
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Public methods
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public void Init(DAccount _account, Action<bool> _onConfirm)
	{
		account = _account;
		onConfirm = _onConfirm;
		
		StartTweenDelay(() =>
		{
		});
	}
	
	void Update()
	{
		if (!isTweenCompleted)
		{
			return;
		}
		
		if (!isReady)
		{
			return;
		}
		
		// Block 된 기간
		long sec = account.expire == 0L
		        ? 0
		        : Mathf.Max(0, Mathf.RoundToInt(account.expire - (Time.realtimeSinceStartup - account.updated)));
		
		// Block 기간 끝 처리
		if (sec <= 0)
		{
			isReady = false;
		
			// The callback is not called here; ProcDone reports true only when this popup closes.
			PopupControl.OpenPopup(TYPE_POPUP.loginBanCancelDone).OnClosePanel = ProcDone;
			
			return;
		}
		
		// Remaining seconds are account.expire minus the real time elapsed since account.updated,
		// rounded and clamped at 0; an expire of 0 counts as already over. Example: 90061 seconds
		// gives day 1 and 3661 left, so hour 1, min 1, Sec 1, and the labels read "1" and
		// "01:01:01".
		int day = Mathf.FloorToInt(sec / (60 * 60 * 24));
		sec -= day * (60 * 60 * 24);
		int hour = Mathf.FloorToInt(sec / (60 * 60));
		int min = Mathf.FloorToInt(sec / 60 % 60);
		int Sec = Mathf.FloorToInt(sec % 60);
		
		lblDay.text = day.ToString();
		lblTime.text = string.Format("{0:00}:{1:00}:{2:00}", hour, min, Sec);
	}

	private void ProcDone()
	{
		onConfirm(true);
		
		DestroyWithTween();
	}

	private void OnClick_Close()
	{
		Close();
	}
	
	private void OnClick_Faq()
	{
		// The FAQ URL is built from the account uid with an empty second argument.
		string url = GSStatus.impl.GetFaqUrl(account.uid.ToString(), string.Empty);
		DeviceService.OpenUrl(url);
	}
}

/*
 * Countdown panel for an account pending unregistration that also offers to cancel it. Init stores
 * the account and callback and starts the open tween; afterwards Update shows the remaining days
 * and hh:mm:ss each frame. Cancel sends the uid to the UnregistCancel request. Success opens a
 * done popup whose closing reports true. An error reports false and closes the panel. Reaching
 * zero reports false and removes the panel at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// PanelLoginUnregist
///////////////////////////////////////////////////////////////////////////////////////////////////

public class PanelLoginUnregist : BasePanel
{	
	[SerializeField]
	private UIButton btnClose;
	[SerializeField]
	private UILabel lblDay;
	[SerializeField]
	private UILabel lblTime;
	[SerializeField]
	private UIButton btnCancel;

	private DAccount account;
	private Action<bool> onConfirm;

	/// <summary>
	/// Cleared on expiry so the callback and the destroy happen only once.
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
		EventDelegate.Set(btnCancel.onClick, OnClick_Cancel);
		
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
			
			// On expiry the result is false, unlike a successful cancel, and the panel is removed
			// without its tween.
			onConfirm(false);
			
			DestroyWithoutTween();

			return;
		}
		
		// Remaining seconds are expire minus real time elapsed since updated, clamped at 0.
		// Example: 259200 seconds gives day 3 and 0 left, so the labels read "3" and "00:00:00".
		int day = Mathf.FloorToInt(sec / (60 * 60 * 24));
		sec -= day * (60 * 60 * 24);
		// With whole days taken out, hour is always below 24; min takes total minutes modulo 60.
		int hour = Mathf.FloorToInt(sec / (60 * 60));
		int min = Mathf.FloorToInt(sec / 60 % 60);
		int Sec = Mathf.FloorToInt(sec % 60);
		
		lblDay.text = day.ToString();
		lblTime.text = string.Format("{0:00}:{1:00}:{2:00}", hour, min, Sec);
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Private methods
	///////////////////////////////////////////////////////////////////////////////////////////////

	private void OnClick_Close()
	{
		Close();
	}
	
	private void OnClick_Cancel()
	{
		ProcCancel(account.uid);
	}

	private void ProcCancel(int _uid)
	{
		PopupControl.ToggleMiniLoadingPopup(true);
		
		DRequestParam rp = new DRequestParam();
		
		// The request carries the uid under the key "aid".
		rp.Add("aid", _uid);
		
		GSApi.impl.UnregistCancel(rp, ProcCancel_Complete, ProcCancel_Error);
	}
	
	private void ProcCancel_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[SOLVONOR::{0}] {1}:: {2}", "PanelLoginUnregist", "ProcCancel_Error", _type));
		
		PopupControl.ToggleMiniLoadingPopup(false);

		// A failed request is reported as false and the panel closes.
		onConfirm(false);
		
		DestroyWithTween();
	}
	
	private void ProcCancel_Complete(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		
		// The callback is not called yet; ProcCancel_Done reports true only when the done popup
		// closes.
		PopupControl.OpenPopup(TYPE_POPUP.loginUnregistCancelDone).OnClosePanel = ProcCancel_Done;
	}
	
	private void ProcCancel_Done()
	{
		onConfirm(true);
		
		DestroyWithTween();
	}
}

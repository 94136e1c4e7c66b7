/*
 * Panel for a dormant account that shows its last login time and offers to cancel dormancy. Init
 * stores the account and callback, formats lastLogin and starts the open tween. Cancel sends the
 * account uid to the SleepCancel request while the loading indicator shows. On success a
 * cancel-done popup opens, and closing it reports true; on error the panel logs, reports false and
 * closes. Closing it by hand also reports false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// PanelLoginSleep
///////////////////////////////////////////////////////////////////////////////////////////////////

public class PanelLoginSleep : BasePanel
{
	[SerializeField]
	private UIButton btnClose;
	[SerializeField]
	private UILabel lblTime;
	[SerializeField]
	private UIButton btnCancel;

	private DAccount account;
	private Action<bool> onConfirm;

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Public methods
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	public override void Close()
	{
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

		System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// lastLogin is multiplied by 100 and added as ticks of 100 ns to the Unix epoch in UTC, so
		// each unit of lastLogin counts as 10 microseconds; the text is shown in UTC.
		lblTime.text = string.Format("{0:yyyy-MM-dd HH:mm}", epoch.AddTicks(account.lastLogin * 100));

		StartTweenDelay(() =>
		{
		});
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
		
		GSApi.impl.SleepCancel(rp, ProcCancel_Complete, ProcCancel_Error);
	}

	private void ProcCancel_Error(TYPE_ERROR_MSG _type)
	{
		Debug.LogError(string.Format("[SOLVONOR::{0}] {1}:: {2}", "PanelLoginSleep", "ProcCancel_Error", _type));
		
		PopupControl.ToggleMiniLoadingPopup(false);

		// A failed request is reported as false and the panel closes, so the caller does not go on
		// waiting.
		onConfirm(false);
		
		DestroyWithTween();
	}

	private void ProcCancel_Complete(Dictionary<string, object> _json)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		
		// The callback is not called yet; ProcCancel_Done reports true only when the done popup
		// closes.
		PopupControl.OpenPopup(TYPE_POPUP.loginSleepCancelDone).OnClosePanel = ProcCancel_Done;;
	}
	
	private void ProcCancel_Done()
	{
		onConfirm(true);
		
		DestroyWithTween();
	}
}

/*
 * Warning popup shown before a guest pays. Close dismisses it with a tween. Pay removes it, then
 * runs onClick_Play. Login opens the settings panel on the Account tab and forwards that panel's
 * close to onCloseSettingPopup.
 */
using UnityEngine;

public class PanelWarnGuestPay : BasePanel {
    [SerializeField]
	UIButton btnClose;
    [SerializeField]
	UIButton btnPay;
    [SerializeField]
	UIButton btnLogin;
	
	public System.Action onClick_Play = () => {};
	public System.Action onCloseSettingPopup = () => {};
	
	public override void Close() {
		DestroyWithTween();
	}
	
	private void Awake() {
		EventDelegate.Set(btnClose.onClick, Close);
		EventDelegate.Set(btnPay.onClick, OnClick_Pay);
		EventDelegate.Set(btnLogin.onClick, OnClick_Login);
	}
	
	private void OnClick_Pay() {
		// The popup is destroyed before the callback, so the purchase flow it starts runs without
		// this popup on screen.
		DestroyWithoutTween();
		onClick_Play();
	}
	
	private void OnClick_Login() {
		var panel = PopupControl.OpenPopup(TYPE_POPUP.setting) as PanelSetting;
		panel.Init(PanelSetting.TabType.Account);
		panel.OnClosePanel = OnClosePanel_Setting;
		DestroyWithoutTween();
	}

	private void OnClosePanel_Setting() {
		onCloseSettingPopup();
	}
}

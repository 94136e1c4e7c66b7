/*
 * Credits panel that closes through its close button and runs all game time five times faster
 * while the skip button is held, restoring normal speed on release.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelCredits : BasePanel
{
	[SerializeField] UIButton btnClose;

	public override void Close()
	{
		DestroyWithTween();
	}

	protected override void InitPanel()
	{
		EventDelegate.Set(btnClose.onClick, OnClick_Close);

		base.InitPanel();
    }

	void OnClick_Close()
	{
		Close();
	}

	public void OnPress_BtnSkip()
	{
		Time.timeScale = 5.0f;
	}

	public void OnRelease_BtnSkip()
	{
		Time.timeScale = 1.0f;
	}
}

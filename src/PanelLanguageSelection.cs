/*
 * Language picker whose close button is shown and wired only when Init got true, the default.
 * useClose is read inside the delayed tween callback, so Init must run before that callback fires;
 * picking a language also closes the panel.
 */
using UnityEngine;
using UnityEngine.Events;

public class PanelLanguageSelection : BasePanel
{
	[SerializeField] LanguageList languageList;
	[SerializeField] UIButton btnClose;
	bool useClose;

	public override void Close()
	{
		DestroyWithTween();
	}

	public void Init(bool _useClose = true)
	{
		useClose = _useClose;
	}

	protected override void InitPanel()
	{
		autoStartTween = false;

		base.InitPanel();

		StartTweenDelay(()=>
		{
			NGUITools.SetActive(btnClose.gameObject, useClose);
			if (useClose)
			{
				EventDelegate.Set(btnClose.onClick, OnClick_Close);
			}

			languageList.Init(OnClick_Close);
		});

	}

	void OnClick_Close()
	{
		Close();
	}
}

/*
 * Review prompt whose link button opens the configured review URL and then closes. Each close runs
 * the Init callback, which is stored only when the delayed tween starts, so a close before that
 * runs the no-op default.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class PanelReviewInduction : BasePanel
{
	[SerializeField] UIButton btnLink;
	[SerializeField] UIButton btnClose;

	System.Action onClose = ()=>{ };

	public override void Close()
	{
		DestroyWithTween();
		onClose();
	}

	public void Init(System.Action _onClose)
	{
		StartTweenDelay(()=>
		{
			onClose = _onClose;
		});
	}

	protected override void InitPanel()
	{
		autoStartTween = false;

		EventDelegate.Set(btnLink.onClick, OnClick_Link);
		EventDelegate.Set(btnClose.onClick, Close);

		base.InitPanel();
	}

	void OnClick_Link()
	{
		DeviceService.OpenUrl(CDSettings.config.review.GetUrl());
		Close();
	}
}

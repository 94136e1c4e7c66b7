/*
 * Shows the lobby's start-up notices as a chain of popups, then reports completion once. Open
 * stores the UI root and callback, then walks the notice list, goes straight to the web notice, or
 * finishes at once. Each popup's close callback drives the next step, and OnEndAll clears the
 * shared index and callback for the next Open.
 */
using System;
using UnityEngine;

public class LobbyNoticeOpener : MonoBehaviour
{
	private GameObject uiRoot;
	private int noticeIdx;
	private Action onComplete = () => { };

	public void Open(GameObject _uiRoot, Action _onComplete)
	{
		uiRoot = _uiRoot;
		onComplete = _onComplete;

		if (G.openNoticeAndEvent)
		{
			// The flag is cleared before showing, so the notice panels appear for this Open only,
			// until something sets it again.
			G.openNoticeAndEvent = false;
			OpenNoticePanel();
		}
		else if (G.NOTICE.hasLobbyNotice)
		{
			OpenNoticeWeb();
		}
		else
		{
			OnEndAll();
		}
	}
	
	private void OpenNoticePanel()
	{
		if (G.NOTICE.infos.IsNullOrEmpty())
		{
			OnEndNoticePanel();
			return;
		}

		DNotice notice = G.NOTICE.infos[noticeIdx];
		// A blocked notice is skipped by going straight to the end handler, which advances
		// noticeIdx and tries the next one.
		if (G.NOTICE.IsBlocked(notice.id))
		{
			OnEndNoticePanel();
		}
		else
		{
			PanelNotice panelNotice = PopupControl.OpenPopup(TYPE_POPUP.notice, uiRoot) as PanelNotice;
			panelNotice.OnClosePanel = OnEndNoticePanel;
			panelNotice.Init(notice, notice.type != TYPE_NOTICE.notice);
		}
	}

	private void OnEndNoticePanel()
	{
		noticeIdx++;

		if (noticeIdx < G.NOTICE.infos.Count)
		{
			OpenNoticePanel();
		}
		else if (G.NOTICE.hasLobbyNotice)
		{
			OpenNoticeWeb();
		}
		else
		{
			OnEndAll();
		}
	}

	private void OpenNoticeWeb()
	{
		string noticePopupUrl = GSStatus.impl.GetNoticePopupUrl();
		PanelWebViewBase panelWebView = PopupControl.OpenPopup(TYPE_POPUP.webview) as PanelWebViewBase;
		panelWebView.OnClosePanel = OnEndNoticeWeb;
		panelWebView.Init(noticePopupUrl, true);
	}

	private void OnEndNoticeWeb()
	{
		OnEndAll();
	}

	private void OnEndAll()
	{
		uiRoot = null;
		noticeIdx = 0;
		// The callback is replaced after it runs, so a later OnEndAll cannot invoke the same
		// callback twice.
		onComplete();
		onComplete = () => { };
	}
}

/*
 * Panel listing the crazy chapters. Init sets up the close button, event listeners and star total
 * in the StartTweenDelay callback. It builds the list around the focus chapter once the open tween
 * completes, then calls _onOpen. GoToChapter shows a mini loading popup and dispatches a chapter
 * click; the CREATE_CRAZY_MAP event hides that loading popup and closes the panel. Close
 * dispatches ClosePanelCrazyWorld with G.LOBBY_CRA.id.
 */
using System;
using UnityEngine;

public class PanelCrazyWorld : BasePanel
{
    [SerializeField] private UILabel lblAmtStar = null;

    [SerializeField] CrazyWorldList crazyWorldList = null;

    [SerializeField] UIButton btnClose = null;

    [SerializeField] TweenScale focusTween = null;

    public override void Close()
    {
        DestroyWithTween();
        G.DispatchEvent(EventCreator.ClosePanelCrazyWorld(G.LOBBY_CRA.id));
    }

    /// <summary>
    /// Defaults the focus to the current crazy lobby id with no open callback.
    /// </summary>
    public void Init()
    {
        Init(G.LOBBY_CRA.id, () => { });
    }

    public void Init(int _focusChapterID, Action _onOpen)
    {
        StartTweenDelay(() =>
        {
            EventDelegate.Set(btnClose.onClick, OnClick_Close);
            AddListeners();

            lblAmtStar.text = string.Format("{0}", G.ME.totalStar);
        });

        DoAfterTweenCompleted(() =>
        {
            crazyWorldList.Init(this, _focusChapterID);
            _onOpen();
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        // Disabled so it plays only when OnChangeChapterFocus restarts it.
        focusTween.enabled = false;

        base.InitPanel();
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    void AddListeners()
    {
        G.ED.AddEventListener<EUIEvent>(
            SolvonorEventType.CREATE_CRAZY_MAP,
            OnCreateCrazyMap
            );

        G.ED.AddEventListener<EUIEvent>(
            SolvonorEventType.CHANGE_CHAPTER_FOCUS,
            OnChangeChapterFocus
            );
    }

    void RemoveListeners()
    {
        // G.ED may already be gone during teardown, so removal is skipped then.
        if (null != G.ED)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CREATE_CRAZY_MAP, OnCreateCrazyMap);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
        }
    }

    void OnClick_Close()
    {
        Close();
    }

    void OnCreateCrazyMap(EUIEvent _e)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        OnClick_Close();
    }

    private void OnChangeChapterFocus(EUIEvent _e)
    {
        focusTween.ResetToBeginning();
        focusTween.PlayForward();
    }

    public void GoToChapter(int _chapterID)
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        G.ED.DispatchEvent(EventCreator.ClickCrazyChapter(_chapterID));
    }
}

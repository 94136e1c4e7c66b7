/*
 * Runs the stage world panel. Init registers the close button and listeners at the tween delay.
 * After the tween, it sets up StageWorldList, can hide itself, and raises the init-complete event.
 * GoToChapter shows the loading popup and dispatches a chapter click, and the
 * map-creation-complete event then clears that popup and closes the panel. Each chapter focus
 * change replays the focus tween from its start.
 */
using UnityEngine;

public class PanelStageWorld : BasePanel
{
	[SerializeField] private StageWorldList stageWorldList;
	[SerializeField] private UIButton btnClose;

	[SerializeField] private TweenScale focusTween;

	public override void Close()
	{
		DestroyWithTween();
	}

	public void Init()
	{
		Init(false);
	}

	public void InitWithHide()
	{
		Init(true);
	}

	public void HideCloseButton()
	{
		NGUITools.SetActive(btnClose.gameObject, false);
	}

	public void PlayFocusedChapterUnlockAct(System.Action _onEnd)
	{
		stageWorldList.PlayUnlockAct(_onEnd);
	}

    public void GoToChapter(int _chapterID)
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        G.ED.DispatchEvent<EUIEvent>(EventCreator.ClickStageChapter(_chapterID));
    }

    protected override void InitPanel()
	{
		autoStartTween = false;
		// Disabled at start so the tween only plays when a focus change arrives.
		focusTween.enabled = false;
		base.InitPanel();
	}

	private void Init(bool _hideAfterInit)
	{
		StartTweenDelay(() =>
		{
			EventDelegate.Set(btnClose.onClick, OnClick_Close);
			AddListeners();
		});

		DoAfterTweenCompleted(() =>
		{
			stageWorldList.Init(this);
		
			if(_hideAfterInit)
			{
				// Deactivation does not trigger OnDestroy, so the hidden panel keeps its
				// listeners.
				gameObject.SetActive(false);
			}

			G.DispatchEvent<EUIEvent>(EventCreator.CompleteStageWorldInit());
		});
	}

	private void OnDestroy()
	{
		RemoveListeners();
	}

	private void AddListeners()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_STAGE_MAP_CREATION, OnCompleteStageMapCreation);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
	}

	private void RemoveListeners()
	{
		if(G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_STAGE_MAP_CREATION, OnCompleteStageMapCreation);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_CHAPTER_FOCUS, OnChangeChapterFocus);
		}
	}

	private void OnClick_Close()
	{
		Close();
	}


	private void OnCompleteStageMapCreation(EUIEvent _e)
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		Close();
	}

	private void OnChangeChapterFocus(EUIEvent _e)
	{
		// Rewinding first lets the pulse replay even if the previous one is still playing.
		focusTween.ResetToBeginning();
		focusTween.PlayForward();
	}
}

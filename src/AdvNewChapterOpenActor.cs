/*
 * Plays the new-chapter unlock sequence in three steps linked by events. Play blocks input, hides
 * the character, creates the pumpkin, switches off the stage-map effects and opens the stage world
 * popup hidden. COMPLETE_STAGE_WORLD_INIT then shows the popup, plays the focused chapter's unlock
 * act, closes it and starts the stone send act. HIDE_PUMPKIN_AFTER_SEND_SOLVONOR_STONE turns the
 * effects back on, shows the character and drops it in, then calls onEnd. Play must come first,
 * because both handlers use the reactionObj and the panel that it stores.
 */
using UnityEngine;
using System;

public class AdvNewChapterOpenActor : MonoBehaviour
{
	ReactionObjOnStageMapMgr reactionObj;
    PanelStageWorld panelStageWorld;

    Action onEnd = () => { };

	public void Play (ReactionObjOnStageMapMgr _reactionObj, Action _onEnd)
	{
        // Closed only in OnHidePumpkinAfterSendSolvonorStone, so input stays blocked across all the
        // events in between.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

		this.reactionObj = _reactionObj;
        this.onEnd = _onEnd;
        
        reactionObj.HideCharacter();
        reactionObj.CreatePumpkin();
        // The stage effects stay off until the pumpkin-hide event turns them back on.
        MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(false);
        MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(false);
        OpenStageWorld();
	}
	
	void Awake ()
	{
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_STAGE_WORLD_INIT, OnCompleteStageWorldInit);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.HIDE_PUMPKIN_AFTER_SEND_SOLVONOR_STONE, OnHidePumpkinAfterSendSolvonorStone);
	}
	
	void OnDestroy ()
	{
        if (G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.COMPLETE_STAGE_WORLD_INIT, OnCompleteStageWorldInit);
		    G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.HIDE_PUMPKIN_AFTER_SEND_SOLVONOR_STONE, OnHidePumpkinAfterSendSolvonorStone);
        }
	}

    void OpenStageWorld()
    {
        panelStageWorld = PopupControl.OpenPopup(TYPE_POPUP.stageWorld) as PanelStageWorld;
        // Opened hidden. It is shown only after COMPLETE_STAGE_WORLD_INIT arrives.
        panelStageWorld.InitWithHide();
        panelStageWorld.HideCloseButton();
    }
    
    void OnCompleteStageWorldInit(EUIEvent _e)
    {
        PopupControl.CloseLoadingPopup();
        panelStageWorld.Show();
        panelStageWorld.PlayFocusedChapterUnlockAct(() =>
        {
            panelStageWorld.Close();
            panelStageWorld = null;

            // The chain goes on when HIDE_PUMPKIN_AFTER_SEND_SOLVONOR_STONE arrives.
            reactionObj.PlaySolvonorStoneSendAct();
        });
    }
    
	void OnHidePumpkinAfterSendSolvonorStone (EUIEvent _e)
	{
        MapHolderManagerBase<StageMapHolderManager>.SetLastStageEffectActive(true);
        MapHolderManagerBase<StageMapHolderManager>.SetNewStageOpenEffectActive(true);
		reactionObj.ShowCharacter();
		reactionObj.FallCharacter(() => {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
			onEnd();
		});
	}
}

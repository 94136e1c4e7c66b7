/*
 * Extends the confirm panel with a reward tween. Every UITweener on rewardTweener reports its
 * finish to OnEnd_RewardTween, and until then the close button is hidden behind a block screen.
 * With no tweeners, the button and block screen are left unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelRewardConfirmWithTween : PanelRewardConfirmBase
{
    [SerializeField]
    GameObject rewardTweener;

    private List<UITweener> rewardTweenList;

    protected override void InitPanel()
    {
        base.InitPanel();

        InitRewardTweenList();
    }

    protected void StopRewardTweens()
    {
        // The list is built in InitPanel, so this must not be called before it.
        for (int i = 0; i < this.rewardTweenList.Count; ++i)
        {
            this.rewardTweenList[i].enabled = false;
        }
    }

    private void InitRewardTweenList()
    {
        // rewardTweener must be assigned, or this throws.
        this.rewardTweenList = new List<UITweener>(rewardTweener.GetComponents<UITweener>());
        if (this.rewardTweenList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < this.rewardTweenList.Count; ++i)
        {
            // Any tween that finishes shows the button. With several tweens the first unblocks,
            // and the later ones repeat the call.
            this.rewardTweenList[i].SetOnFinished(OnEnd_RewardTween);
        }

        HideCloseButton();
    }

    private void OnEnd_RewardTween()
    {
        ShowCloseButton();
    }

    private void ShowCloseButton()
    {
        // Pairs with the OpenBlockPopup in HideCloseButton.
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        NGUITools.SetActive(btnClose.gameObject, true);
    }

    private void HideCloseButton()
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        NGUITools.SetActive(btnClose.gameObject, false);
    }
}

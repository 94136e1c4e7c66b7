/*
 * Shows reward cards one after another and lets the player dismiss them singly or all at once.
 * curIndex points at the most recently opened card. AddItemInfo advances it and opens the next
 * ItemInfo slot. The Ok path closes the current card and steps back, while the AllOk path closes
 * cards in a chain from the last back to the first. A block popup covers the screen while a close
 * runs, and the panel destroys itself once curIndex drops below zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelSkillRewardItem : BasePanel
{
    #region Serialize Variables
    [SerializeField]
    private List<ItemInfo> itemInfoList;
    [SerializeField]
    private UIButton btnAllOk;
    [SerializeField]
    private UIButton btnOk;
    [SerializeField]
    private Transform trfCards;
    #endregion

    #region Private Variables
    /// <summary>
    /// A value of -1 means no card is open; after three AddItemInfo calls it is 2.
    /// </summary>
    private int curIndex = -1;
    #endregion

    #region Public Method
    public void Init()
    {
        StartTweenDelay(delegate ()
       {

       });
    }

    public void SetCardTable(int _count)
    {
        // Shifts the card row left by 44 units per card, so 5 cards move it 220 units.
        trfCards.localPosition = trfCards.localPosition - new Vector3(_count * 44f, 0f, 0f);
    }

    public void AddItemInfo(DReward _reward)
    {
        curIndex++;

        // Rewards beyond the available slots are dropped and curIndex is pinned at the last slot;
        // with 4 slots, a fifth call leaves it at 3.
        if (itemInfoList.Count <= curIndex)
        {
            curIndex = itemInfoList.Count - 1;
            return;
        }

        // 코인과 큐브만 재화가 획득되는 액션이 있다.
        if (IsRewardAct(_reward.type) == true)
        {
            // The target position is looked up from the matching lobby widget each time such a
            // card opens.
            itemInfoList[curIndex].Init(_reward, GetRewardActFinalTargetPos(_reward.type));
        }
        else
        {
            itemInfoList[curIndex].Init(_reward);
        }

        itemInfoList[curIndex].Open();
    }

    public void HideOkBtns()
    {
        HideBtn_Ok();
        HideBtn_AllOk();
    }

    public void ShowOkBtns()
    {
        ShowBtn_Ok();
        ShowBtn_AllOk();
    }
    #endregion

    #region Panel Method
    protected override void InitPanel()
    {
        // Buttons start hidden and stay so until a caller runs ShowOkBtns after adding the cards.
        autoStartTween = false;

        HideAllItemInfo();
        HideOkBtns();

        EventDelegate.Set(btnAllOk.onClick, OnClick_AllOk);
        EventDelegate.Set(btnOk.onClick, OnClick_Ok);

        base.InitPanel();
    }
    #endregion

    #region Helper Method
    private bool IsRewardAct(TYPE_REWARD _rewardType)
    {
        return _rewardType == TYPE_REWARD.coin ||
               _rewardType == TYPE_REWARD.cube;
    }

    private Vector3 GetRewardActFinalTargetPos(TYPE_REWARD _rewardType)
    {
        Vector3 _pos = Vector3.zero;

        switch (_rewardType)
        {
            case TYPE_REWARD.coin:
                // Requires a LobbyCoin in the scene, because FindObjectOfType returns null
                // otherwise.
                _pos = FindObjectOfType<LobbyCoin>().GetIconPos();
                break;
            case TYPE_REWARD.cube:
                _pos = FindObjectOfType<LobbyCubistal>().GetIconPos();
                break;
        }

        return _pos;
    }

    private void HideBtn_Ok()
    {
        NGUITools.SetActive(btnOk.gameObject, false);
    }

    private void ShowBtn_Ok()
    {
        NGUITools.SetActive(btnOk.gameObject, true);
    }

    private void HideBtn_AllOk()
    {
        NGUITools.SetActive(btnAllOk.gameObject, false);
    }

    private void ShowBtn_AllOk()
    {
        NGUITools.SetActive(btnAllOk.gameObject, true);
    }

    private void HideAllItemInfo()
    {
        for (int i = 0; i < itemInfoList.Count; i++)
        {
            NGUITools.SetActive(itemInfoList[i].gameObject, false);
        }
    }

    private void OnClick_Ok()
    {
        HideBtn_Ok();

        // Index 0 is the last remaining card, so AllOk is hidden along with Ok.
        if (curIndex == 0)
        {
            HideBtn_AllOk();
        }

        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        itemInfoList[curIndex].Close(OnCloseItemInfoWhenClickOk);
    }

    private void OnClick_AllOk()
    {
        HideBtn_Ok();
        HideBtn_AllOk();

        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        itemInfoList[curIndex].Close(OnCloseItemInfoWhenClickAllOk);
    }

    /// <summary>
    /// Lifts the block popup after each single close. When curIndex goes from 0 to -1 the panel is
    /// destroyed; otherwise Ok reappears for the previous card.
    /// </summary>
    private void OnCloseItemInfoWhenClickOk()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        curIndex--;

        if (curIndex < 0)
        {
            DestroyWithoutTween();
        }
        else
        {
            ShowBtn_Ok();
        }
    }

    /// <summary>
    /// Each close triggers the next one down, so with curIndex at 2, cards 2, 1 and 0 close in
    /// turn, and the block popup stays up until the last one.
    /// </summary>
    private void OnCloseItemInfoWhenClickAllOk()
    {
        curIndex--;

        if (curIndex < 0) {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            DestroyWithoutTween();
        }
        else {
            itemInfoList[curIndex].Close(OnCloseItemInfoWhenClickAllOk);
        }
    }
    #endregion
}

/*
 * Drives the scrolling list of mail items. Init loads the item data under a fixed prefab path and
 * starts a coroutine that, every 0.1 seconds, removes entries whose remaining time has run out. A
 * shared flag pauses that sweep from the moment a confirm-click event arrives until the popup
 * opened for a successfully read mail is closed, so expired entries are not swept while that flow
 * runs. When the read succeeds, the mail's type picks either the key-send confirm popup or the
 * reward popup, and closing it removes the entry and resumes the sweep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MessageList : ScrollViewBase
{
    public void Init(List<ScrollViewItemBase.DataBase> _itemDataList)
    {
        Init("Scene/PanelItems/ItemMessageList", _itemDataList);

        // StartCoroutine runs the loop's first pass right away, before TurnOn_CheckExpiredMsg
        // below clears the pause flag; each call to Init starts another sweep coroutine.
        StartCoroutine(CheckExpiredMsg());

        TurnOn_CheckExpiredMsg();
    }

    /// <summary>
    /// Set by a confirm click and cleared by Init or by closing the read-result popup; while it is
    /// true the sweep only yields each frame.
    /// </summary>
    private bool stopCheckingExpiredMsg;

    private void Awake()
    {
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.SUCCESS_MSG_READ, OnSuccessMsgRead);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_MSG_CONFIRM, OnClick_MsgConfirm);
    }

    private void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.SUCCESS_MSG_READ, OnSuccessMsgRead);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_MSG_CONFIRM, OnClick_MsgConfirm);
        }
    }

    private IEnumerator CheckExpiredMsg()
    {
        // Ids are collected first and removed in a second loop, so RemoveData does not change
        // itemDataList while the first loop is indexing it.
        List<string> _tempRemoveIdList = new List<string>();

        while (true)
        {
            if (null == itemDataList || stopCheckingExpiredMsg == true)
            {
                yield return null;
                continue;
            }

            for (int i = 0; i < itemDataList.Count; i++)
            {
                ItemMessageList.Data _itemInfo = itemDataList[i] as ItemMessageList.Data;

                // A RemainTime at or below zero marks a mail as expired, so both 0 and -5 qualify.
                if (_itemInfo._mailInfo.RemainTime <= 0)
                {
                    _tempRemoveIdList.Add(_itemInfo._mailInfo.mailId);
                }
            }

            for (int i = 0; i < _tempRemoveIdList.Count; i++)
            {
                // Data ids are looked up by mail id at removal time, because earlier removals in
                // this loop can shift list positions.
                int _removeID = FindDataID(_tempRemoveIdList[i]); 
                RemoveData(_removeID);
            }

            _tempRemoveIdList.Clear();

            yield return new WaitForSeconds(0.1f);
        }
    }

    private int FindDataID(string _msgID)
    {
        int _index = FindDataIndex(_msgID);

        return itemDataList[_index].dataID;
    }

    /// <summary>
    /// List.FindIndex returns -1 when no item carries that mail id.
    /// </summary>
    private int FindDataIndex(string _msgID)
    {
        return itemDataList.FindIndex(e => (e as ItemMessageList.Data)._mailInfo.mailId == _msgID);
    }

    private void TurnOn_CheckExpiredMsg()
    {
        stopCheckingExpiredMsg = false;
    }

    private void TurnOff_CheckExpiredMsg()
    {
        stopCheckingExpiredMsg = true;
    }

    private void OnClick_MsgConfirm(EUIEvent _e)
    {
        TurnOff_CheckExpiredMsg();
    }

    private void OnSuccessMsgRead(EUIEvent _e)
    {
        string _msgID = _e.msgID;
        int _dataIndex = FindDataIndex(_msgID);
        ItemMessageList.Data _itemInfo = itemDataList[_dataIndex] as ItemMessageList.Data;

        BasePanel _panel = null;

        // KeyRequest mails open the key-send confirm popup with no mail data, while every other
        // type opens the reward popup with the mail itself.
        if (_itemInfo._mailInfo.type == MsgType.KeyRequest)
        {
            _panel = PopupControl.OpenPopup(TYPE_POPUP.keySendConfirm);
            var _panelKeySendConfirm = _panel as PanelKeySendConfirm;
            _panelKeySendConfirm.Init();
        }
        else
        {
            _panel = PopupControl.OpenPopup(TYPE_POPUP.messageReward);
            var _panelMessageReward = _panel as PanelMsgReward;
            _panelMessageReward.Init(_itemInfo._mailInfo);
        }

        // The entry is found again by mail id when the popup closes, since the list may have
        // changed while the popup was open.
        _panel.OnClosePanel = () =>
        {
            RemoveData(FindDataID(_msgID));
            TurnOn_CheckExpiredMsg();
        };
    }
}

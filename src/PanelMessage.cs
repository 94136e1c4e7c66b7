/*
 * Hosts the mail list popup. Inside the StartTweenDelay callback it requests the mail list, binds
 * the close button and listens for read-failure events, which close the panel. The success and
 * error callbacks both wait for the tween to complete before hiding the loading popup. On success,
 * each entry of the JSON "items" array becomes list data for MessageList, and the empty notice is
 * shown when there are none; on failure, the panel is torn down.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelMessage : BasePanel
{
    [SerializeField]
    private UIButton btnClose;
    #region Attributes for Empty Message
    [SerializeField]
    private GameObject emptyMsgNotice;
    #endregion
    [SerializeField]
    private MessageList messageList;

    public override void Close()
    {
        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        autoStartTween = false;
        base.InitPanel();

        StartTweenDelay(() =>
        {
            RequestMailInfo();
            CheckField();

            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            G.ED.AddEventListener<EUIEvent>(SolvonorEventType.ERROR_MSG_READ, OnErrorMsgRead);
        });
    }

    /// <summary>
    /// Removes the listener added in InitPanel's tween callback; the null check skips removal when
    /// G.ED is already gone.
    /// </summary>
    private void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.ERROR_MSG_READ, OnErrorMsgRead);
        }
    }

    #region Init Method
    private void CheckField()
    {
        if (null == btnClose) { Debug.LogError("btnClose is null"); }
    }

    private List<ScrollViewItemBase.DataBase> ParseMailInfo(Dictionary<string, object> _json)
    {
        var messageInfoList = new List<ScrollViewItemBase.DataBase>();
        var mailInfoJson    = _json["items"] as List<object>;

        for (int i = 0; i < mailInfoJson.Count; i++)
        {
            // Data ids are the positions in the "items" array, so the first mail gets 0, the
            // second 1, and so on.
            var data = new ItemMessageList.Data(i);
            data._mailInfo = new DMail(mailInfoJson[i] as Dictionary<string, object>);

            messageInfoList.Add(data);
        }

        return messageInfoList;
    }

    private void RequestMailInfo()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        GSApi.impl.GetMailList(OnSuccess_RequestMailInfo, OnError_RequestMailInfo);
    }

    private void OnError_RequestMailInfo(TYPE_ERROR_MSG _type)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            LazyDestroy();
        });
    }

    private void OnSuccess_RequestMailInfo(Dictionary<string, object> _json)
    {
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);

            var msgInfoList = ParseMailInfo(_json);
            messageList.Init(msgInfoList);

            // An empty result shows the notice; for example, zero items leave the list empty and
            // the notice visible.
            NGUITools.SetActive(emptyMsgNotice, msgInfoList.IsNullOrEmpty());
        });
    }
    #endregion

    private void OnErrorMsgRead(EUIEvent _e)
    {
        Close();
    }

    private void OnClick_Close()
    {
        Close();
    }
}

/*
 * Renders one mail entry in a scrolling message list and sends the read request when its confirm
 * button is pressed. SetData casts the incoming data to the nested Data holder, then fills the
 * title and remaining-time labels from its DMail. Awake binds the confirm button once. A click
 * first dispatches a confirm-click UI event, then calls ReadMail with the mail's id. A mini
 * loading popup stays up until either callback clears it and dispatches a success or error event
 * for the list and panel to handle.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemMessageList : ScrollViewItemBase
{
    public class Data : DataBase
    {
        public DMail _mailInfo;

        public Data(int _dataID) : base(_dataID) { }
    }

    [SerializeField]
    private UISprite imgIcon;
    [SerializeField]
    private UILabel lbMessage;
    [SerializeField]
    private UIButton btnConfirm;
    [SerializeField]
    private UILabel lbRemainTime;

    private Data realData;
    private List<string> messageIconNames;

    public override void SetData(DataBase _data)
    {
        base.SetData(_data);
        // Callers must pass an ItemMessageList.Data, because the as cast leaves realData null
        // otherwise and every later method reads _mailInfo through this field.
        realData = _data as Data;

        SetMessage();
        SetRemainTime();
    }

    private void Awake()
    {
        CheckField();

        InitMessageIconNames();
        InitConfirmButton();
    }

    #region Init Method
    private void CheckField()
    {
        if (null == imgIcon) { Debug.LogError("imgIcon is null"); }
        if (null == lbMessage) { Debug.LogError("lbMessage is null"); }
        if (null == btnConfirm) { Debug.LogError("btnConfirm is null"); }
        if (null == lbRemainTime) { Debug.LogError("lbRemainTime is null"); }
    }

    private void InitMessageIconNames()
    {
        messageIconNames = new List<string>();
    }

    private void InitConfirmButton()
    {
        EventDelegate.Set(btnConfirm.onClick, OnClick_Confirm);
    }
    #endregion

    #region Helper Method
    private void SetMessageIcon()
    {
        // Indexes the list by the numeric value of the mail type, so it needs one sprite name per
        // type in enum order.
        imgIcon.spriteName = messageIconNames[(int)realData._mailInfo.type];
    }

    private void SetMessage()
    {
        lbMessage.text = realData._mailInfo.title;
    }

    private void SetRemainTime()
    {
        string timeUnit = string.Empty;
        timeUnit = TimeUtil.ConvertTimeToDay(realData._mailInfo.RemainTime);

        // The strings "1" and "0" use one localized format and any other day count uses the other;
        // for example, "3" takes the second branch.
        if (timeUnit == "1" || timeUnit == "0")
        {
            lbRemainTime.text = string.Format(Localization2.Get("@AD_0306"), timeUnit);
        }
        else
        {
            lbRemainTime.text = string.Format(Localization2.Get("@AD_0251"), timeUnit);;
        }

    }
    #endregion

    #region Event Handler
    private void OnClick_Confirm()
    {
        G.DispatchEvent<EUIEvent>(EventCreator.ClickMsgConfirm());

        // Dispatching the click event first lets listeners react before the network call begins.
        RequestMsgRead();
    }
    #endregion

    #region Request
    private void RequestMsgRead()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        var _param = new DRequestParam();
        _param.Add("mail", realData._mailInfo.mailId);

        GSApi.impl.ReadMail(_param, OnSuccess_RequestMsgRead, OnError_RequestMsgRead);
    }

    private void OnError_RequestMsgRead(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        G.DispatchEvent<EUIEvent>(EventCreator.ErrorMsgRead());
    }

    private void OnSuccess_RequestMsgRead(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // Only the mail id travels with the success event, so listeners look the entry up again by
        // that id.
        G.DispatchEvent<EUIEvent>(EventCreator.SuccessMsgRead(realData._mailInfo.mailId));
    }
    #endregion
}

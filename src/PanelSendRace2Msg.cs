/*
 * Confirmation popup for sending a race message to a friend. OK sends the friend's pid with the
 * next turn number and closes on success, while Cancel closes at once.
 */
using UnityEngine;

public class PanelSendRace2Msg : BasePanel
{
    [SerializeField] private UIButton btnOK;
    [SerializeField] private UIButton btnCancel;

    private DUserFriend friendInfo;

    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init(DUserFriend _friendInfo)
    {
        this.friendInfo = _friendInfo;

        // The empty callback only starts the opening tween, because InitPanel turns off the
        // automatic start.
        StartTweenDelay(() => { });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        EventDelegate.Set(btnOK.onClick, OnClick_OK);
        EventDelegate.Set(btnCancel.onClick, OnClick_Cancel);

        base.InitPanel();
    }

    private void OnClick_OK()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        SocialControl.instance.SendMessage_SendRaceMessage(
            friendInfo.pid,
            G.LOBBY_RAC.stage.turn + 1,
            _success => {
                PopupControl.ToggleMiniLoadingPopup(false);
                
                // On failure the popup stays open with the loading indicator hidden, so OK can be
                // pressed again.
                if (_success == true) { Close(); }
            });
    }

    private void OnClick_Cancel()
    {
        Close();
    }
}

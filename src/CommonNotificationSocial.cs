/*
 * Shows a notification whose text is a localized string chosen by message id and filled with up to
 * three parameters. After a wait it closes itself without a tween.
 */
using System.Collections;

using UnityEngine;

public class CommonNotificationSocial : BasePanel
{
    public UILabel lblMessage;

    float waitDuration;

    protected override void InitPanel()
    {
        autoStartTween = false;

        base.InitPanel();
    }

    public void Init(int _msgId, string[] _params, float _waitDuration = 2)
    {
        waitDuration = _waitDuration;
        SetText(_msgId, _params);

        StartTweenDelay(delegate
        {
        });
    }

    public override void LazyStart()
    {
        base.LazyStart();

        ProcAutoClose();
    }

    public void ProcAutoClose()
    {
        StartCoroutine(ProcAutoClose_Internal());
    }

    IEnumerator ProcAutoClose_Internal()
    {
        yield return new WaitForSeconds(waitDuration);

        DestroyWithoutTween();
    }

    public void OnClickClose()
    {
        DestroyWithoutTween();
    }

    void SetText(int _msgId, string[] _params)
    {
        if (!_params.IsNullOrEmpty())
        {
            // The key is "@UI_DYN_NOTI_" plus the id. For example, id 5 with one parameter formats
            // the text of "@UI_DYN_NOTI_5" with _params[0]. More than three parameters match no
            // case and leave the label unchanged.
            switch (_params.Length)
            {
                case 1:
                    lblMessage.text = string.Format(Localization.Get("@UI_DYN_NOTI_" + _msgId), _params[0]);
                    break;
                case 2:
                    lblMessage.text = string.Format(Localization.Get("@UI_DYN_NOTI_" + _msgId), _params[0], _params[1]);
                    break;
                case 3:
                    lblMessage.text = string.Format(Localization.Get("@UI_DYN_NOTI_" + _msgId), _params[0], _params[1], _params[2]);
                    break;
            }
        }
        else
        {
            // Parameter arrays that IsNullOrEmpty rejects use the localized text as is.
            lblMessage.text = Localization.Get("@UI_DYN_NOTI_" + _msgId);
        }
    }
}

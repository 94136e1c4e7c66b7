/*
 * Agreement screen that loads the terms and privacy texts from streaming assets in Korean or
 * English, shows them in two scroll views, and moves on once both toggles are checked. A mini
 * loading popup stays up until both texts have been placed, which CheckReceivingAllText detects
 * through two flags. In Korea, agreeing opens a push-consent popup; otherwise a completion event
 * is dispatched.
 */
using UnityEngine;

/// <summary>
/// 동의 화면.
/// </summary>
public class PanelAgreement : BasePanel
{
    [SerializeField] private UIToggle btnAgreement  = null;
    [SerializeField] private UIToggle btnPrivacy    = null;

    [SerializeField] private UILabel txt1               = null;
    [SerializeField] private UIScrollBar bar1           = null;

    [SerializeField] private UILabel txt2               = null;
    [SerializeField] private UIScrollBar bar2           = null;

    [SerializeField] private UIScrollView view1         = null;
    [SerializeField] private UIScrollView view2         =null;

    /// <summary>
    /// Cap on shown characters; longer text is cut and gets a localized note appended.
    /// </summary>
    [SerializeField]
    private int maxLength = 17000;


    private bool agreementReceive = false;
    private bool privacyReceive = false;

    protected override void InitPanel()
    {
        // The panel tween is started by StartTweenDelay rather than automatically, so the text is
        // filled in after the tween, through DoAfterTweenCompleted.
        autoStartTween = false;

        RequestInfo();

        base.InitPanel();

        StartTweenDelay(() =>
        {

        });
    }

    #region Requestaments
    private void RequestInfo()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        // The files are read right away rather than requested, so both Complete handlers run
        // synchronously here.
        RequestAgreement_Complete(StreamingAssetService.impl.ReadText(
            string.Format("unit5_tos_{0}.txt", G.IsKorea() ? "kr" : "en"), false));
        RequestPrivacy_Complete(StreamingAssetService.impl.ReadText(
            string.Format("unit5_privacy_{0}.txt", G.IsKorea() ? "kr" : "en"), false));
    }

    /// <summary>
    /// On error the text is treated as empty, so the loading popup still closes.
    /// </summary>
    private void RequestAgreement_Error(TYPE_ERROR_MSG _type)
    {
        RequestAgreement_Complete(string.Empty);
    }

    private void RequestAgreement_Complete(string _response)
    {
        // The label is set after the open tween ends, presumably so the scroll view measures its
        // final size.
        DoAfterTweenCompleted(() =>
        {
            // Korean terms are never truncated; only the English terms and both privacy texts are
            // capped.
            if (G.IsKorea())   // Korean
            {
                txt1.text = _response;
            }
            else   // English
            {
                // Example: with maxLength 17000, a 20000-character text is cut to 17000 characters
                // and the note is appended; a 5000-character text is shown whole.
                txt1.text = _response.Substring(0, _response.Length < maxLength ? _response.Length : maxLength);
                if (_response.Length > maxLength)
                {
                    txt1.text += " ... ( " + Localization.Get("@RS_0013") + " )";
                }
            }           
            view1.UpdateScrollbars(true);
            // Scrolls back to the top after the scroll bars are recomputed for the new text.
            bar1.value = 0f;
            agreementReceive = true;
            CheckReceivingAllText();
        });
    }

    private void RequestPrivacy_Error(TYPE_ERROR_MSG _type)
    {
        RequestPrivacy_Complete(string.Empty);
    }

    private void RequestPrivacy_Complete(string _response)
    {
        DoAfterTweenCompleted(() =>
        {
            txt2.text = _response.Substring(0, _response.Length < maxLength ? _response.Length : maxLength);
            if (_response.Length > maxLength)
            {
                txt2.text += " ... ( " + Localization.Get("@RS_0013") + " )";
            }
            view2.UpdateScrollbars(true);
            bar2.value = 0f;
            privacyReceive = true;
            CheckReceivingAllText();
        });
    }

    private void CheckReceivingAllText()
    {
        // The loading popup closes only when the second text arrives, whichever one that is.
        if (agreementReceive && privacyReceive)
        {
            PopupControl.ToggleMiniLoadingPopup(false);
        }
    }
    #endregion Requestaments

    public void OnClick_Agreement()
    {
        // 동의 조건을 만족하지 않아 진행 불가.
        if (false == btnAgreement.value || false == btnPrivacy.value)
        {
            return;
        }

        // This panel is removed before the next step, so it cannot be tapped twice.
        DestroyWithoutTween();

        if (G.IsKorea())
        {
            PanelAgreementPush panel = 
                PopupControl.OpenPopup(TYPE_POPUP.agreementOk) as PanelAgreementPush;
            panel.Init(PushType.Push);
        }
        else
        {
            G.DispatchEvent(EventCreator.CompleteAgreement());
        }
    }

    public void OnClick_Tos()
    {
        string url = GSStatus.impl.GetExternalUrl(GSStatus.ExternalUrlType.Tos);
        PanelWebViewBase panel = PopupControl.OpenPopup(type: TYPE_POPUP.webview)
            as PanelWebViewBase;
        panel.Init(url, false);
    }

    public void OnClick_Privacy()
    {
        string url = GSStatus.impl.GetExternalUrl(GSStatus.ExternalUrlType.Privacy);
        PanelWebViewBase panel = PopupControl.OpenPopup(type: TYPE_POPUP.webview)
            as PanelWebViewBase;
        panel.Init(url, false);
    }
}

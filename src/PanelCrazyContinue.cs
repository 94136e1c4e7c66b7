/*
 * Offers to continue the current crazy-mode run, paid with a retry item or cubes, or by watching
 * an ad. InitPrice picks the free or cube display before the base panel initializes, and the ad
 * buttons and sound are set up in the StartTweenDelay callback. Each paid path opens a blocking
 * popup, waits for the server call or ad result, and closes the popup on every exit. Success
 * clears the failed flag, marks the run as continued and returns to the lobby with the ready
 * screen; a server error just closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelCrazyContinue : BasePanel
{
    [SerializeField]
    UIWidget widAdValid = null;
    [SerializeField]
    UIWidget widAdInvalid = null;
    [SerializeField]
    UIButton btnMoney = null;

    [SerializeField]
    Transform pivotNoAds = null;

    [SerializeField]
    AudioSource sfxContinue = null;

    [SerializeField]
    GameObject freeRoot = null;
    [SerializeField]
    UILabel lblFreeCount = null;
    [SerializeField]
    GameObject noFreeRoot = null;
    [SerializeField]
    LabelStyleBuyable noFreePrice = null;
    [SerializeField]
    UILabel lblNoFreePrice = null;

    /// <summary>
    /// Closing skips the exit tween and destroys the panel immediately.
    /// </summary>
    public override void Close()
    {
        DestroyWithoutTween();
    }

    protected override void InitPanel()
    {
        // Must be set before base.InitPanel so the open tween waits for StartTweenDelay.
        autoStartTween = false;
        InitPrice();
        base.InitPanel();

        StartTweenDelay(() =>
        {
            sfxContinue.Play();
            InitButtons();
        });
    }

    /// <summary>
    /// Held retryCrazy items take priority and show their count. Otherwise the cube price is read
    /// from lblNoFreePrice's own text, which must therefore hold an integer for int.Parse.
    /// </summary>
    private void InitPrice()
    {
        NGUITools.SetActive(freeRoot, false);
        NGUITools.SetActive(noFreeRoot, false);

        int freeCount = G.ME.GetItemCount(TYPE_REWARD.retryCrazy);

        if (0 < freeCount)
        {
            NGUITools.SetActive(freeRoot, true);
            lblFreeCount.text = freeCount.ToString();
        }
        else
        {
            NGUITools.SetActive(noFreeRoot, true);
            noFreePrice.Init(lblNoFreePrice);
            noFreePrice.SetData(TYPE_MONEY.cube, int.Parse(lblNoFreePrice.text));
        }
    }

    void InitButtons()
    {
        NGUITools.SetActive(widAdValid.gameObject, false);
        NGUITools.SetActive(widAdInvalid.gameObject, false);
        // A failed ad request resets the ad service and shows the unavailable variant; otherwise
        // the watchable variant is shown.
        if (AdService.impl.IsFailedRequest())
        {
            AdService.impl.Reset();
            NGUITools.SetActive(widAdInvalid.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(widAdValid.gameObject, true);
        }
    }

    public void OnClick_Close()
    {
        Close();
    }

    /// <summary>
    /// Free items are spent first, then cubes if G.PRICE.retryRevive is affordable; both go through
    /// the same server call, but only the cube purchase is tracked as a buy. With neither, the
    /// need-cube popup opens.
    /// </summary>
    public void OnClick_Play()
    {
        if (G.ME.GetItemCount(TYPE_REWARD.retryCrazy) > 0)
        {
            ProcBuy();
        }
        else if (G.MONEY.IsBuyable(G.PRICE.retryRevive))
        {
            AnalyticService.impl.TrackBuy("RETRY_CRAZY", 1, G.stageId.ToString());
            ProcBuy();
        }
        else
        {
            PopupControl.OpenPopup(TYPE_POPUP.needCube);
        }
    }

    public void OnClick_Watch()
    {

        ProcWatch();
    }

    void ProcBuy()
    {
        // Blocks input until ProcBuy_Complete or ProcBuy_Error closes this popup.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        var param = new DRequestParam();
        param.Add("crazy", G.LOBBY_CRA.id);

        // The server call identifies the crazy lobby by G.LOBBY_CRA.id under the "crazy" key.
        GSApi.impl.BuyRetryCrazyMode(param, ProcBuy_Complete, ProcBuy_Error);
    }

    void ProcBuy_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        Close();
    }

    void ProcBuy_Complete(Dictionary<string, object> _json)
    {
        AnalyticService.impl.TrackUse("RETRY_CRAZY", 1, G.stageId.ToString());
        OnSuccess_Continue();
    }

    void ProcWatch()
    {
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        AnalyticService.impl.TrackWatch("RETRY_CRAZY", G.LOBBY_CRA.id.ToString());
        AdService.impl.WatchAd(ProcWatch_Complete);
    }

    /// <summary>
    /// Only a successful ad is reported to the server; the continue happens in ProcClaim_Complete.
    /// Other results unblock input, and only an Error result shows the ad error popup.
    /// </summary>
    void ProcWatch_Complete(AdService.AdResultType _result)
    {
        if (_result == AdService.AdResultType.Success)
        {
            var param = new DRequestParam();
            param.Add("scene", (int)TYPE_AD_SCENE.retryCrazy);
            param.Add("pcode", G.LOBBY_CRA.id);

            GSApi.impl.ReportWatchAd(param, ProcClaim_Complete, ProcClaim_Error);
        }
        else
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

            if (_result == AdService.AdResultType.Error)
            {
                PopupControl.OpenPopup(TYPE_POPUP.adError);
            }
        }
    }

    void ProcClaim_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        Close();
    }

    void ProcClaim_Complete(Dictionary<string, object> _json)
    {
        AnalyticService.impl.TrackWatchComplete("RETRY_CRAZY", G.LOBBY_CRA.id.ToString());
        OnSuccess_Continue();
    }

    /// <summary>
    /// The popup is closed and the panel destroyed before the static flags are set. The lobby then
    /// opens the ready screen for Game.gameMode with Continue set to true.
    /// </summary>
    void OnSuccess_Continue()
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        DestroyWithoutTween();
        DCrazyLobby.IsCrazyFailed = false;
        DCrazyLobby.Continue = true;

        SceneChanger.ChangeIntoLobbyAndOpenReady(Game.gameMode);
    }
}

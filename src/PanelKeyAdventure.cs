/*
 * Shows the normal battery count and refill timer and offers two refills: buying at the configured
 * price or watching an ad. After the open tween, the display is drawn once and then refreshed
 * every frame by a coroutine. A successful ad report or purchase closes this panel and opens a
 * purchase confirmation with the callback given to Init, passing a count of 1 for an ad and the
 * maximum count for a purchase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelKeyAdventure : BasePanel
{
    [SerializeField]
    private UISprite moneyIcon;
    [SerializeField]
    private GameObject btnBuy;
    [SerializeField]
    private GameObject btnAd;
    [SerializeField]
    private GameObject btnInvaildAd;
    [SerializeField]
    private UIWidget widBattery0;
    [SerializeField]
    private UIWidget widBattery1234;
    [SerializeField]
    private UIWidget widBattery5;
    [SerializeField]
    private Transform pivotNoAds;
    [SerializeField]
    private UILabel[] lblCount = null;
    [SerializeField]
    private UILabel[] lblRemain = null;
    [SerializeField]
    private UILabel lblPrice = null;

    private LabelStyleBuyable labelStyleBuyable;
    /// <summary>
    /// Maximum normal battery count, read once in InitPanel; it picks the battery widget and
    /// decides whether the timer runs.
    /// </summary>
    private int keyMaxCount;

    /// <summary>
    /// Last count drawn; -1 differs from any non-negative count, so the first SetBatteryState call
    /// redraws.
    /// </summary>
    private int batteryCount = -1;

    /// <summary>
    /// Set once the refresh coroutine starts, so OnEnable restarts it only after the first start.
    /// </summary>
    private bool batteryCheck;

    /// <summary>
    /// No-op default so OpenPanel_Purchase always has a callback to pass on.
    /// </summary>
    private System.Action onFinishPurchasingKey = () =>
    {
    };

    public override void Close()
    {
        DestroyWithTween();
    }

    public void Init()
    {
        Init(() => { });
    }

    public void Init(System.Action _onFinishPurchasingKey)
    {
        onFinishPurchasingKey = _onFinishPurchasingKey;

        StartTweenDelay(() =>
        {
            // battery
            SetBatteryState();

            StartCoroutine(CheckBatteryState());
        });
    }

    protected override void InitPanel()
    {
        autoStartTween = false;

        // Price styling is added at runtime and bound to lblPrice before SetPrice uses it.
        labelStyleBuyable = gameObject.AddComponent<LabelStyleBuyable>();
        labelStyleBuyable.Init(lblPrice);

        keyMaxCount = G.BATTERY.GetMax(TYPE_BATTERY.normal);

        base.InitPanel();
    }

    public override void LazyStart()
    {
        base.LazyStart();

        // 팝업이 나오면 열려있는 비동기 팝업을 닫는다 / 바로 뜰수도 있기 때문에 LazyStart 에 추가
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
    }

    private void OnEnable()
    {
        // Tween 이 끝난후부터 코루틴 돌려야함
        if (batteryCheck)
        {
            StopCoroutine(CheckBatteryState());
            StartCoroutine(CheckBatteryState());
        }
    }

    /// <summary>
    /// Loops until Unity stops it, which it does when the object is disabled; OnEnable starts it
    /// again.
    /// </summary>
    private IEnumerator CheckBatteryState()
    {
        batteryCheck = true;

        while (true)
        {
            SetBatteryState();

            yield return null;
        }
    }
    private void SetBatteryState()
    {
        // The local count shadows the field; widgets are redrawn only when it differs from the
        // last drawn value.
        int batteryCount = G.BATTERY.GetCount(TYPE_BATTERY.normal);
        if (this.batteryCount != batteryCount)
        {
            this.batteryCount = batteryCount;
            // Three display states: zero shows widBattery0 with the max count, an ad button and
            // the price; below max shows widBattery1234; at or above max shows widBattery5.
            // Example: with a max of 5, a count of 3 picks widBattery1234.
            if (this.batteryCount is 0)
            {
                NGUITools.SetActive(widBattery1234.gameObject, false);
                NGUITools.SetActive(widBattery5.gameObject, false);
                NGUITools.SetActive(widBattery0.gameObject, true);

                lblCount[0].text = keyMaxCount.ToString();

                btnAd.SetActive(false);
                btnInvaildAd.SetActive(false);
                // After a failed ad request btnInvaildAd is shown instead of btnAd.
                if (AdService.impl.IsFailedRequest())
                {
                    btnInvaildAd.SetActive(true);
                }
                else
                {
                    btnAd.SetActive(true);
                }

                // 버튼 가격 변환
                SetPrice();
            }
            else if (this.batteryCount < keyMaxCount)
            {
                NGUITools.SetActive(widBattery0.gameObject, false);
                NGUITools.SetActive(widBattery5.gameObject, false);
                NGUITools.SetActive(widBattery1234.gameObject, true);
                NguiUtil.SetText(lblCount, this.batteryCount.ToString());
            }
            else
            {
                NGUITools.SetActive(widBattery0.gameObject, false);
                NGUITools.SetActive(widBattery1234.gameObject, false);
                NGUITools.SetActive(widBattery5.gameObject, true);
                NguiUtil.SetText(lblCount, this.batteryCount.ToString());
            }
        }

        // The timer reads 00:00 when full or when the remaining time is not positive, else the
        // formatted remaining seconds.
        string batteryRemainTime = "00:00";

        if (this.batteryCount < keyMaxCount)
        {
            int time = G.BATTERY.GetRemainTime(TYPE_BATTERY.normal);
            if (time > 0)
            {
                batteryRemainTime = TimeUtil.ConvertTime(time);
            }
        }

        NguiUtil.SetText(lblRemain, batteryRemainTime);
    }

    public void OnClick_Close()
    {
        Close();
    }

    public void OnClick_Buy()
    {
        // If affordable, a confirmation popup calls ProcBuy; if not, cube prices open the
        // need-cube popup and other prices the need-coin popup with the price.
        if (G.MONEY.IsBuyable(G.PRICE.key1))
        {
            (PopupControl.OpenPopup(TYPE_POPUP.buyConfirm) as PanelBuyConfirm).InitKey(G.PRICE.key1.type, G.PRICE.key1.price, ProcBuy);
        }
        else
        {
            if (G.PRICE.key1.type is TYPE_MONEY.cube)
            {
                PopupControl.OpenPopup(TYPE_POPUP.needCube);
            }
            else
            {
                var panel = PopupControl.OpenPopup(TYPE_POPUP.needCoin);
                if (panel != null && panel is PanelNeedCoin)
                {
                    PanelNeedCoin needCoinPanel = panel as PanelNeedCoin;
                    needCoinPanel.Init(G.PRICE.key1.price);
                }
            }
        }
    }

    public void OnClick_Watch()
    {
        ProcWatch();
    }

    public void OnClick_Ask()
    {
        PopupControl.OpenPopup(TYPE_POPUP.keyAsk);

        DestroyWithoutTween();
    }
    #region WATCH

    private void SetPrice()
    {
        SetMoneyIcon();

        int price = G.PRICE.key1.price;
        lblPrice.text = price.ToString();

        labelStyleBuyable.SetData(G.PRICE.key1.type, price);
    }

    /// <summary>
    /// Only coin and cube prices change the icon; any other type keeps the current sprite.
    /// </summary>
    private void SetMoneyIcon()
    {
        switch (G.PRICE.key1.type)
        {
            case TYPE_MONEY.coin:
                moneyIcon.spriteName = "Icon_Coin";
                break;
            case TYPE_MONEY.cube:
                moneyIcon.spriteName = "Icon_Gem";
                break;
        }
    }

    private void ProcWatch()
    {
        // The block popup is closed on each result: at once for a failed or skipped view, in the
        // claim callbacks otherwise.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);


        AnalyticService.impl.TrackWatch(string.Format("KEY_{0}", 1), string.Empty);

        bool canvasReady = AdService.impl.available;

        // The ad service is reset first when it reports itself unavailable.
        if (!canvasReady)
        {
            AdService.impl.Reset();
        }

        AdService.impl.WatchAd(ProcWatch_Complete);
    }

    private void ProcWatch_Complete(AdService.AdResultType _result)
    {
        // Only a successful view is reported to the server; other results just unblock, with an
        // error popup for Error.
        if (_result == AdService.AdResultType.Success)
        {
            DRequestParam param = new DRequestParam();
            param.Add("scene", (int)TYPE_AD_SCENE.battery);
            param.Add("pcode", (int)TYPE_BATTERY.normal);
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

    public void ProcClaim_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        Close();
    }

    public void ProcClaim_Complete(Dictionary<string, object> _json)
    {
        AnalyticService.impl.TrackWatchComplete(string.Format("KEY_{0}", 1), string.Empty);

        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        Close();

        // Opened after Close, passing a count of 1.
        OpenPanel_Purchase(1); // refill Count
    }

    #endregion

    #region BUY
    private void ProcBuy()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        AnalyticService.impl.TrackBuy(string.Format("KEY_{0}", 1), 1, string.Empty);

        DRequestParam param = new DRequestParam();
        param.Add("bt", (int)TYPE_BATTERY.normal);
        GSApi.impl.BuyKey(param, ProcBuy_Complete, ProcBuy_Error);
    }

    /// <summary>
    /// The loading pop-up opened in ProcBuy is closed on this path too.
    /// </summary>
    private void ProcBuy_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithTween();
    }

    private void ProcBuy_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        AnalyticService.impl.TrackBuyComplete(string.Format("KEY_{0}", 1), 1, string.Empty);

        Close();

        // A purchase passes keyMaxCount as the count.
        OpenPanel_Purchase(keyMaxCount); // refill Count
    }
    #endregion

    private void OpenPanel_Purchase(int _purchaseCount)
    {
        var panel = PopupControl.OpenPopup(TYPE_POPUP.keyPurchaseConfirm) as PanelKeyPurchaseConfirm;
        // The callback given to Init reaches the confirmation panel.
        panel.Init(TYPE_BATTERY.normal, _purchaseCount, onFinishPurchasingKey);
    }
}

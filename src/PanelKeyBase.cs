/*
 * Base popup for one key type. It shows keys held against the maximum, a refill countdown, a
 * purchase price, and an ad option when no keys remain. Subclasses supply the counts, limits,
 * timer, key type and price, and the base turns them into one of three display modes. Init waits
 * for the opening tween before it wires buttons and fills labels. Buying goes through a confirm
 * popup and a server call; watching an ad goes through AdService and a server report. Both success
 * paths close the panel and open PanelKeyPurchaseConfirm with the amount granted.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PanelKeyBase : BasePanel
{
    private enum Mode
    {
        /// <summary>
        /// None is only SetMode's starting value; every key count maps to one of the other three
        /// modes.
        /// </summary>
        None = -1,
        Zero,
        LessThanMax,
        Full
    }

    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private UIButton btnBuy;

    [SerializeField]
    private UIButton btnAD;

    [SerializeField]
    private GameObject btnInvailidAd;

    [SerializeField]
    private GameObject modeZero;

    [SerializeField]
    private GameObject modeLessThanMax;

    [SerializeField]
    private GameObject modeFull;

    [SerializeField]
    private UILabel lblPrice;

    [SerializeField]
    private UILabel[] lblCountList;

    [SerializeField]
    private UILabel[] lblRemainList;

    [SerializeField]
    private UISprite moneyIcon;

    [SerializeField]
    private Transform pivotNoAds;

    private LabelStyleBuyable labelStyleBuyable;

    /// <summary>
    /// Defaults to a no-op so PanelKeyPurchaseConfirm always receives a callable close action.
    /// </summary>
    private System.Action onFinishPurchasingKey = () => { };

    protected abstract int GetKeyAmount();

    protected abstract int GetMaxKeyAmount();

    protected abstract int GetBuyableAmount();

    protected abstract int GetRemainTime();

    protected abstract TYPE_BATTERY GetKeyType();

    protected abstract bool IsMoneyEnough();

    protected abstract TYPE_MONEY GetMoneyTypeToBuyKey();

    protected abstract int GetPriceToBuyKey();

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
        // The callback is stored at once, but field checks, component creation and button wiring
        // wait for StartTweenDelay. Update runs from the start, so the countdown labels refresh
        // even before that setup.
        onFinishPurchasingKey = _onFinishPurchasingKey;

        StartTweenDelay(() =>
        {
            CheckField();
            labelStyleBuyable = gameObject.AddComponent<LabelStyleBuyable>();
            labelStyleBuyable.Init(lblPrice);

            EventDelegate.Set(btnClose.onClick, OnClick_Close);
            EventDelegate.Set(btnBuy.onClick, OnClick_Buy);
            EventDelegate.Set(btnAD.onClick, OnClick_AD);

            SetMode();
            SetKeyPrice();
        });
    }

    protected override void InitPanel()
    {
        // Cleared before base.InitPanel so the base setup sees the automatic tween switched off.
        autoStartTween = false;
        base.InitPanel();
    }
    
    private void Update()
    {
        SetRemainTime();
    }

    private void CheckField()
    {
        if (null == btnClose) { Debug.LogError("btnClose is null"); }
        if (null == btnBuy) { Debug.LogError("btnBuy is null"); }
        if (null == modeZero) { Debug.LogError("modeZero is null"); }
        if (null == modeLessThanMax) { Debug.LogError("modeLessThanMax is null"); }
        if (null == modeFull) { Debug.LogError("modeFull is null"); }
        if (null == lblPrice) { Debug.LogError("lblPrice is null"); }
        if (null == lblCountList) { Debug.LogError("lblCountList is null"); }
        if (null == lblRemainList) { Debug.LogError("lblRemainList is null"); }
    }

    private void SetMode()
    {
        NGUITools.SetActive(modeZero, false);
        NGUITools.SetActive(modeLessThanMax, false);
        NGUITools.SetActive(modeFull, false);

        // Zero keys gives Zero, fewer than the maximum gives LessThanMax, and anything else,
        // including counts above the maximum, gives Full. Example: maximum 5 and 3 held gives
        // LessThanMax.
        int keyAmount = GetKeyAmount();
        Mode mode = Mode.None;

        if (keyAmount == 0)
        {
            mode = Mode.Zero;
        }
        else if (keyAmount < GetMaxKeyAmount())
        {
            mode = Mode.LessThanMax;
        }
        else
        {
            mode = Mode.Full;
        }

        switch (mode)
        {
            case Mode.Zero:
                {
                    // In Zero mode, the first count label shows how many keys a purchase gives
                    // rather than the number held.
                    lblCountList[0].text = GetBuyableAmount().ToString();
                    NGUITools.SetActive(modeZero, true);
                    btnAD.gameObject.SetActive(false);
                    btnInvailidAd.SetActive(false);

                    // After a failed earlier ad request, the service is reset and the inactive
                    // placeholder is shown instead of the ad button.
                    if (AdService.impl.IsFailedRequest())
                    {
                        AdService.impl.Reset();
                        btnInvailidAd.SetActive(true);
                    }
                    else
                    {
                        btnAD.gameObject.SetActive(true);
                    }
                }
                break;
            case Mode.LessThanMax:
                {
                    NGUITools.SetActive(modeLessThanMax, true);
                    SetKeyAmount();
                }
                break;
            case Mode.Full:
                {
                    NGUITools.SetActive(modeFull, true);
                    SetKeyAmount();
                }
                break;
        }
    }
    
    /// <summary>
    /// Called every frame. Shows "00:00" when keys are at the maximum or the timer is not positive;
    /// otherwise it shows the remaining time formatted by TimeUtil.
    /// </summary>
    private void SetRemainTime()
    {
        string time = "00:00";
        
        if (GetKeyAmount() < GetMaxKeyAmount())
        {
            int remainTime = GetRemainTime();
            
            if (0 < remainTime)
            {
                time = TimeUtil.ConvertTime(remainTime);
            }
        }

        NguiUtil.SetText(lblRemainList, time);
    }
    
    private void SetKeyAmount()
    {
        NguiUtil.SetText(lblCountList, GetKeyAmount().ToString());
    }

    private void SetKeyPrice()
    {
        SetMoneyIcon();

        int price = GetPriceToBuyKey();
        lblPrice.text = price.ToString();
        labelStyleBuyable.SetData(GetMoneyTypeToBuyKey(), price);
    }

    private void SetMoneyIcon()
    {
        // Only coin and cube set an icon here; any other money type leaves the sprite as it is.
        switch (GetMoneyTypeToBuyKey())
        {
            case TYPE_MONEY.coin:
                moneyIcon.spriteName = "Icon_Coin";
                break;
            case TYPE_MONEY.cube:
                moneyIcon.spriteName = "Icon_Gem";
                break;
        }
    }

    private void OpenPanel_Purchase(int _purchaseCount)
    {
        PanelKeyPurchaseConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.keyPurchaseConfirm) as PanelKeyPurchaseConfirm;
        panel.Init(GetKeyType(), _purchaseCount, onFinishPurchasingKey);
    }

    #region Event

    private void OnClick_Close()
    {
        Close();
    }
    
    private void OnClick_Buy()
    {
        TYPE_MONEY type = GetMoneyTypeToBuyKey();
        
        // With enough money, the confirm popup calls RequestToBuyKey once the player approves.
        // Otherwise the cube or coin shortage popup opens, and the coin one is given the price.
        if (IsMoneyEnough())
        {
            PanelBuyConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.buyConfirm) as PanelBuyConfirm;
            panel.InitKey(type, GetPriceToBuyKey(), RequestToBuyKey);
        }
        else
        {
            if (type == TYPE_MONEY.cube)
            {
                PopupControl.OpenPopup(TYPE_POPUP.needCube);
            }
            else
            {
                BasePanel panel = PopupControl.OpenPopup(TYPE_POPUP.needCoin);
                if (null != panel && panel is PanelNeedCoin)
                {
                    PanelNeedCoin _panel = panel as PanelNeedCoin;
                    _panel.Init(GetPriceToBuyKey());
                }
            }
        }
    }
    
    private void RequestToBuyKey()
    {
        PopupControl.ToggleMiniLoadingPopup(true);
        // The key type's integer value goes into the analytics label "KEY_n" and into the server's
        // "bt" parameter.
        AnalyticService.impl.TrackBuy("KEY_" + (int)GetKeyType(), 1);
        DRequestParam param = new DRequestParam();
        param.Add("bt", (int)GetKeyType());
        GSApi.impl.BuyKey(param, OnSuccess_RequestToBuyKey, OnError_RequestToBuyKey);
    }
    
    private void OnError_RequestToBuyKey(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        Close();
    }
    
    private void OnSuccess_RequestToBuyKey(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        AnalyticService.impl.TrackBuyComplete("KEY_" + (int)GetKeyType(), 1);
        // Closes this panel first, then opens the confirmation showing GetBuyableAmount keys, with
        // onFinishPurchasingKey as its close action.
        Close();
        OpenPanel_Purchase(GetBuyableAmount());
    }
    
    private void OnClick_AD()
    {
        ProcWatch();
    }

    private void ProcWatch()
    {
        // The block popup covers the screen until ProcWatch_Complete or one of the claim callbacks
        // closes it.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
        AnalyticService.impl.TrackWatch("KEY_" + (int)GetKeyType());
        bool isAvailable = AdService.impl.available;

        // An unavailable ad service is reset, and the ad is requested anyway.
        if (!isAvailable)
            AdService.impl.Reset();

        AdService.impl.WatchAd(ProcWatch_Complete);
    }

    private void ProcWatch_Complete(AdService.AdResultType _result)
    {
        // Only a successful view is reported to the server, with scene 1 and the key type. The
        // blocker stays up until the claim answers.
        if (_result == AdService.AdResultType.Success)
        {
            //	보상하기
            DRequestParam param = new DRequestParam();
            param.Add("scene", 1);
            param.Add("pcode", (int)GetKeyType());

            GSApi.impl.ReportWatchAd(param, ProcClaim_Complete, ProcClaim_Error);
        }
        else
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

            // Results other than Success and Error just close the blocker without an error popup.
            if (_result == AdService.AdResultType.Error)
            {
                //	유저한테 광고 시청 실패 팝업 노출~
                PopupControl.OpenPopup(TYPE_POPUP.adError);
            }
        }
    }

    private void ProcClaim_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        Close();
    }

    private void ProcClaim_Complete(Dictionary<string, object> _json)
    {
        AnalyticService.impl.TrackWatchComplete("KEY_" + (int)GetKeyType());
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
        Close();
        // An ad reward is shown as a single key.
        OpenPanel_Purchase(1);
    }

    #endregion Event
}

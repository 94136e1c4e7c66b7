/*
 * Offers to cover a coin shortfall with cubes: Init works out the missing coins and their cube
 * cost. The buy button either spends cubes through a server request or, when cubes are short,
 * opens the need-cube popup. If that popup's purchase completes, a flag is set. The next time this
 * panel is shown with no coin or cube shop open, it checks the cube balance again and calls
 * onPurchaseNeededCube. Shop open and close events keep the two shop flags current while the panel
 * exists.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class PanelNeedCoin : BasePanel
{
    [SerializeField]
    private UIButton btnBuy;
    [SerializeField]
    private UIButton btnShop;
    [SerializeField]
    private UIButton btnClose;

    [SerializeField]
    private UILabel lblCoinToBuy;
    [SerializeField]
    private UILabel lbCubePrice;

    /// <summary>
    /// Set in Init: the coins missing from the price and the cube count that covers them.
    /// </summary>
    private Int32   needCoin;
    private Int32   needCube;

    /// <summary>
    /// Raised by the need-cube popup's purchase callback and consumed once by Show.
    /// </summary>
    private Boolean     purchaseCubeForCoin;

    /// <summary>
    /// The callbacks start as empty lambdas, so they are invoked without null checks unless a
    /// caller assigns null.
    /// </summary>
    public System.Action    onPurchase = () => {};
    public System.Action    onPurchaseByCube = () => {};
    public System.Action    onPurchaseNeededCube = () => {};

    /// <summary>
    /// Track whether the cube or coin shop is currently open, driven by the shop open and close
    /// events.
    /// </summary>
    private bool            openShopCube = false;
    private bool            openShopCoin = false;


    public override void Close()
    {
        DestroyWithTween();
    }

    public override void Show()
    {
        base.Show();

        // Skipped while either shop still reports open, so the cube check runs only once both have
        // closed.
        if (!openShopCoin && !openShopCube && purchaseCubeForCoin)
        {
            purchaseCubeForCoin = false;

            if (needCube <= G.MONEY.cube)
            {
                onPurchaseNeededCube();
            }
        }
    }

    //////////////////////////////////////////////////

    public void Init(Int32 _price)
    {
        StartTweenDelay(() =>
        {
            // Example: a price of 1000 with 250 coins gives needCoin 750; with a cube price of
            // 100, needCube is ceil(7.5) = 8, and lblCoinToBuy shows 800, the coins those 8 cubes
            // buy.
            needCoin = _price - G.MONEY.coin;

            needCube = Mathf.CeilToInt((float)needCoin / (float)G.PRICE.cube.price);

            lbCubePrice.text = needCube.ToString("N0");

            int value = needCube * G.PRICE.cube.price;
            lblCoinToBuy.text = value.ToString("N0");

            var label = lbCubePrice.gameObject.AddComponent<LabelStyleBuyable>();
            label.Init(lbCubePrice);
            label.SetData(TYPE_MONEY.cube, needCube);
        });
    }

    public void ClickBtn_Buy()
    {
        OnClickBuy();
    }

    //////////////////////////////////////////////////

    protected override void InitPanel()
    {
        autoStartTween = false;

        CheckField();

        EventDelegate.Set(btnBuy.onClick, OnClickBuy);
        EventDelegate.Set(btnShop.onClick, OnClickShop);
        EventDelegate.Set(btnClose.onClick, OnClickClose);

        // The listeners registered here are removed in OnDestroy using the same handlers.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);

        base.InitPanel();
    }

    private void OnDestroy()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        }
    }

    void CheckField()
    {
        if(null == btnBuy)              Debug.LogError("btnBuy is null");
        if(null == btnShop)             Debug.LogError("btnShop is null");
        if(null == btnClose)            Debug.LogError("btnClose is null");
        if(null == lblCoinToBuy)  Debug.LogError("lbLackingCoinNum is null");
        if(null == lbCubePrice)         Debug.LogError("lbCubePrice is null");
    }

    //////////////////////////////////////////////////



    private void OnClickShop()
    {
        var popup = PopupControl.OpenPopup(TYPE_POPUP.coinShop) as PanelShopCoin;
        popup.onPurchase = onPurchase;
    }

    private void OnClickBuy()
    {

        // Compares the live cube balance with needCube: when it falls short the player goes
        // through the need-cube popup, and when it suffices the coins are bought directly.
        if (G.MONEY.cube < needCube)
        {
            var popup = PopupControl.OpenPopup(TYPE_POPUP.needCube);
            if (popup != null && popup is PanelNeedCube)
            {
                PanelNeedCube popupNeedCube = popup as PanelNeedCube;

                // Only raises the flag; the follow-up happens in Show.
                popupNeedCube.onPurchase = () =>
                {
                    purchaseCubeForCoin = true;
                };
            }
        }
        else
        {
            RequestBuyCoinByCube();
        }
    }

    void RequestBuyCoinByCube()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        AnalyticService.impl.TrackBuy("COIN_CUSTOM", needCoin, string.Empty);


        DRequestParam _param = new DRequestParam();
        // The server request carries needCoin, the missing coins, and not the full price.
        _param.Add("amount", needCoin);

        GSApi.impl.BuyCoinAmount(_param, OnSuccess_RequestBuyCoinByCube, OnError_RequestBuyCoinByCube);
    }

    private void OnError_RequestBuyCoinByCube(TYPE_ERROR_MSG _type)
    {
        // On failure the loading popup is hidden and this panel closes without firing any purchase
        // callback.
        PopupControl.ToggleMiniLoadingPopup(false);

        OnClickClose();
    }

    private void OnSuccess_RequestBuyCoinByCube(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        AnalyticService.impl.TrackBuyComplete("COIN_CUSTOM", needCoin, string.Empty);

        // onPurchaseByCube runs before the panel starts closing.
        onPurchaseByCube.Invoke();

        OnClickClose();
    }

    //////////////////////////////////////////////////

    public void OnClickClose()
    {
        Close();
    }

    private void OnOpenShopCube(EUIEvent _e)
    {
        openShopCube = true;
    }

    private void OnCloseShopCube(EUIEvent _e)
    {
        openShopCube = false;
    }

    private void OnOpenShopCoin(EUIEvent _e)
    {
        openShopCoin = true;
    }

    private void OnCloseShopCoin(EUIEvent _e)
    {
        openShopCoin = false;
    }
}

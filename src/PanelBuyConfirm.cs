/*
 * Confirmation panel for a purchase set up through InitCoin or InitKey: it fills in the title,
 * message, price icon and formatted price. It runs the caller's completion action when the panel
 * is torn down after the buy button. The close button clears that action first, so only the buy
 * path reaches it.
 */
using System;

using UnityEngine;

public class PanelBuyConfirm : BasePanel
{
    [SerializeField]
    private UIButton btnClose;
    [SerializeField]
    private UIButton btnBuy;
    [SerializeField]
    private UILabel lblTitle;
    [SerializeField]
    private UILabel lblMessage;
    [SerializeField]
    private UISprite sprPrice;
    [SerializeField]
    private UILabel lblPrice;

    private Action onComplete;

    /// <summary>
    /// Fires the stored action once as the panel is destroyed; OnClick_Buy reaches this through
    /// DestroyWithTween, while OnClick_Close has already set the action to null.
    /// </summary>
    public override void LazyDestroy()
    {
        if (onComplete != null) onComplete();

        base.LazyDestroy();
    }

    public override void Close()
    {
        DestroyWithTween();
    }

    private void Init(TYPE_MONEY moneyType, String title, String message, int price, Action onComplete)
    {
        this.onComplete = onComplete;

        EventDelegate.Set(btnClose.onClick, OnClick_Close);
        EventDelegate.Set(btnBuy.onClick, OnClick_Buy);

        lblTitle.text = title;
        lblMessage.text = message;

        // Cube prices show the gem icon; every other money type falls back to the coin icon.
        if (moneyType == TYPE_MONEY.cube)
            sprPrice.spriteName = "Icon_Gem";
        else
            sprPrice.spriteName = "Icon_Coin";

        // N0 adds group separators and no decimals, so 12345 shows as 12,345 under an English
        // culture.
        lblPrice.text = price.ToString("N0");
    }

    public void InitCoin(DProdCoin prod, Action onComplete)
    {
        Init(
            prod.moneyType,
            Localization.Get("@UI_DYN_SHOP_BUY_COIN_1", true),
            Localization.Get("@UI_DYN_SHOP_BUY_COIN_2", true),
            prod.price,
            onComplete
        );
    }

    public void InitKey(TYPE_MONEY moneyType, int price, Action onComplete)
    {
        Init(
            moneyType,
            Localization.Get("@UI_DYN_SHOP_BUY_BATTERY_1", true),
            Localization.Get("@UI_DYN_SHOP_BUY_BATTERY_2", true),
            price,
            onComplete
        );
    }

    //////////////////////////////////////////////////

    private void OnClick_Close()
    {
        this.onComplete = null;
        this.Close();
    }

    private void OnClick_Buy()
    {
        DestroyWithTween();
    }
}

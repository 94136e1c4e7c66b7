/*
 * Adds a buy button to a money display that opens the shop popup matching the display's money
 * type.
 */
using UnityEngine;

public class BuyableMoneyState : MoneyState
{
    [SerializeField]
    private UIButton btnBuy;

    protected override void Init()
    {
        base.Init();

        // The button is optional; without it Init only performs the base setup.
        if (btnBuy != null)
        {
            EventDelegate.Set(btnBuy.onClick, OnClick_Buy);
        }
    }

    private void OnClick_Buy()
    {
        // Money types other than coin and cube leave the popup as none, and that value is still
        // passed to OpenPopup.
        var popupName = TYPE_POPUP.none;
        switch (moneyType)
        {
            case TYPE_MONEY.coin:
                popupName = TYPE_POPUP.coinShop;
                break;
            case TYPE_MONEY.cube:
                popupName = TYPE_POPUP.cubeShop;
                break;
        }

        PopupControl.OpenPopup(popupName, gameObject);
    }
}

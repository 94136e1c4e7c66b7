/*
 * Popup shown when cubes run short: the buy button destroys it at once and opens the cube shop,
 * handing over onPurchase so that the shop's purchase reaches the original caller. The close
 * button starts the tween and then runs onClickClose.
 */
using System;

using UnityEngine;

public class PanelNeedCube : BasePanel
{
    public System.Action    onPurchase = () => {};
    public System.Action    onClickClose = () => {};

    //////////////////////////////////////////////////

    public override void Close()
    {
        DestroyWithTween();
    }

    //////////////////////////////////////////////////

    public void OnClickBuy()
    {
        DestroyWithoutTween();

        var popup = PopupControl.OpenPopup(TYPE_POPUP.cubeShop);
        if (popup != null && popup is PanelShopCube)
        {
            PanelShopCube   popupCubeShop = popup as PanelShopCube;

            popupCubeShop.onPurchase = onPurchase;
        }
    }

    public void OnClickClose()
    {
        this.Close();

        onClickClose();
    }
}

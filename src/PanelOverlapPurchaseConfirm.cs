/*
 * Message popup built from a reward and an event shop product. When canBuy is false it shows a
 * fixed text; otherwise the text names the reward's solvonor or pet. Closing it opens the package
 * purchase confirm for that product only when canBuy is true.
 */
using UnityEngine;

public class PanelOverlapPurchaseConfirm : PanelConfirmBase {
    private ItemEventShopList.Data productInfo;
    private bool canBuy;

    public override void Close() {
        OnBeforeClosing();

        DestroyWithoutTween ();
    }

    public void Init(DReward _overlapInfo, ItemEventShopList.Data _productInfo, bool _canBuy) {
        productInfo = _productInfo;
        canBuy = _canBuy;

        // canBuy must be stored before GetDesc runs, because GetDesc reads it.
        InitWithDesc(GetDesc(_overlapInfo));
    }

    protected override void OnBeforeClosing() {
        if (canBuy) {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.packagePurchaseConfirm) as PanelPackagePurchaseConfirm;
            panel.Init(productInfo);
        }
    }

    private string GetDesc(DReward _overlapInfo) {
        // 구입하지 못할 경우 보유 혹은 남은 개수가 없다는 메세지를 나타냄.
        if (false == canBuy) {
            return Localization2.Get("@AD_0262");
        }

        var name = string.Empty;

        if (_overlapInfo.type == TYPE_REWARD.car) {
            name = SolvonorUtil.GetSolvonorName(_overlapInfo.param);
        } else if (_overlapInfo.type == TYPE_REWARD.pet) {
            name = SolvonorUtil.GetPetName(_overlapInfo.param);
        }

        // The name is appended to the key after '|'; reward types other than car and pet leave it
        // empty.
        return Localization2.Get("@AD_0082|" + name);
    }
}

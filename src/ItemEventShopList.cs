/*
 * Displays one event-shop product in a scroll list and runs its purchase. SetData keeps the given
 * Data in realData and then sets the buy button, the owned-item mark, the countdown, the name, the
 * image and the purchase-way widget. Every later step reads realData, so SetData must run before
 * any click. A click goes through productBuyer, indexed by productType, either to the random-box
 * path (a free server purchase for bube, or an ad followed by a watch report for ad) or to the
 * package path, which checks for cars and pets the player already owns before opening a confirm
 * popup.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 이벤트 상점.
/// </summary>
public class ItemEventShopList : ScrollViewItemBase
{
    /// <summary>
    /// 상품의 타입.<br/>
    /// 상품의 보상을 구분합니다.
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// The values double as list indexes: RandomBox is 0 and Package is 1, matching the order
        /// in which Awake fills productBuyer.
        /// </summary>
        None = -1,
        RandomBox,
        Package
    }

    /// <summary>
    /// 구입 방식.
    /// </summary>
    public enum PurchaseWay
    {
        None = -1,
        Normal,
        Free,
        Ad
    }

    /// <summary>
    /// 항목에 표기할 정보입니다.
    /// </summary>
    public class Data : DataBase
    {
        /// <summary>
        /// id is sent to the server as "pcode" and forms the analytics key "EVENT_{id}".
        /// </summary>
        public string id        = string.Empty;
        public string sid       = string.Empty;
        public ProductType productType = ProductType.None;
        public string imgUrl    = string.Empty;
        public int price        = 0;
        /// <summary>
        /// remainFree and remainAd are passed unchanged to RemainTimer.Set as countdown values.
        /// </summary>
        public int remainFree   = 0;
        public int remainAd     = 0;
        public TYPE_MONEY moneyType = TYPE_MONEY.bube;
        public List<DReward> rewardList = new List<DReward>();
        public string name      = string.Empty;
        /// <summary>
        /// When true, SetData disables the buy button, and SetRemainTime shows a countdown for
        /// ad-priced items.
        /// </summary>
        public bool block       = false;


        public Data (int _dataID) : base(_dataID)
        {
        }
    }

    [SerializeField] private UILabel lbName             = null;
    [SerializeField] private GameObject remainTimeObj   = null;
    [SerializeField] private UIButton btnBuy            = null;
    [SerializeField] private GameObject block           = null;
    [SerializeField] private EventShopProductImage productImage = null;
    [SerializeField] private GameObject overlapMark     = null;

    private Data realData = null;

    /// <summary>
    /// Purchase handlers indexed by (int)ProductType, so the order of the Add calls in Awake must
    /// follow the enum order.
    /// </summary>
    private List<Action> productBuyer   = new List<Action>();


    /// <summary>
    /// realData must be set before the helpers run, because each helper reads it.
    /// </summary>
    public override void SetData(DataBase _data)
    {
        base.SetData(_data);
        realData = _data as Data;

        // A blocked product is disabled; SetActive may also disable an unblocked one if its price
        // is an ad.
        SetActive(!realData.block);
        SetOverlapMark();
        SetRemainTime();

        SetName();
        SetProductImage();

        SetPurchaseWay();
    }

    /// <summary>
    /// Runs once on creation, before any SetData, so the handler list and the button listener exist
    /// before the first click; the countdown stays hidden until SetRemainTime shows it.
    /// </summary>
    private void Awake()
    {
        productBuyer.Add(OnClickBuy_RandomBox);
        productBuyer.Add(OnClickBuy_Package);

        EventDelegate.Set(btnBuy.onClick, OnClick_Buy);

        // When the countdown reaches zero, OnEnd_RemainTime is called.
        GetComponent<RemainTimer>().Init(
            _onEnd: OnEnd_RemainTime
        );

        remainTimeObj.SetActive(false);
    }

    /// <summary>
    /// 버튼 활성화/비활성화.<br/>
    /// 광고 로딩 실패시 무료 제공을 제외하고 비활성화.
    /// </summary>
    /// <param name="_enabled"></param>
    private void SetActive(bool _enabled)
    {
        // An ad-priced product cannot be bought while the ad request is in a failed state, even if
        // it is not blocked.
        if(realData.moneyType == TYPE_MONEY.ad && AdService.impl.IsFailedRequest())
        {
            _enabled = false;
        }

        // The block overlay is the inverse of the button state, so exactly one of them appears
        // active.
        block.SetActive(!_enabled);
        btnBuy.isEnabled = _enabled;
    }

    /// <summary>
    /// 패키지에 중복된 상품이 있으면, 마크 표시.
    /// </summary>
    private void SetOverlapMark()
    {

        // Any owned car or pet among the rewards shows the mark, for random boxes as well as
        // packages.
        List<DReward> overlapedList = GetOverlapProductInfo();

        bool haveOverlap = 0 < overlapedList.Count;
        NGUITools.SetActive(overlapMark, haveOverlap);
    }

    private void SetRemainTime()
    {
        // Hidden first so that a reused list item does not keep the previous product's timer.
        remainTimeObj.SetActive(false);

        // 시간으로 구입여부가 결정되지 않는 항목.
        if(realData.moneyType != TYPE_MONEY.ad)
        {
            return;
        }

        // 무료 구입 기능이 막혀있다면, 광고 기능 시간을 표시.
        if(realData.block)
        {
            // 무료 보상으로 요청했다가 실패했을 경우.
            if(AdService.impl.IsFailedRequest())
            {
                // 무료구입 시간 사용.
                GetComponent<RemainTimer>().Set(GetRemainToNextFree());
            }
            // 광고 제한 시간
            else
            {
                // Example: with remainFree 300 and remainAd 120, the timer shows 120, the sooner
                // of the two waits.
                GetComponent<RemainTimer>().Set(GetShortRemainBetweenFreeAndAd());
            }

            remainTimeObj.SetActive(true);
        }
        // 무료 버튼이 노출되어있고, 광고 요청이 실패했을 경우 무료 버튼을 누를 수 있도록 광고 로딩 시간을 표시.
        else if(AdService.impl.IsFailedRequest())
        {
            remainTimeObj.SetActive(true);
            // The product is not blocked, but the ad failed to load, so the countdown to the next
            // free use is shown.
            GetComponent<RemainTimer>().Set(GetRemainToNextFree());
        }
    }

    private int GetRemainToNextFree()
    {
        return realData.remainFree;
    }


    private int GetRemainToNextAd()
    {
        return realData.remainAd;
    }

    /// <summary>
    /// 구입 가능 시간 계산 중 짧은 시간 구하기.
    /// </summary>
    /// <returns></returns>
    private int GetShortRemainBetweenFreeAndAd()
    {
        // Math.Min picks the earlier unlock, for example Min(45, 600) = 45.
        return Math.Min(realData.remainFree, realData.remainAd);
    }

    private void SetProductImage()
    {
        // With no image URL the image is left as it was; it is not cleared.
        if(string.Empty == realData.imgUrl)
        {
            return;
        }

        productImage.Set(realData.imgUrl, realData.rewardList);
    }

    /// <summary>
    /// 구입방식 정보 (일반 구입, 무료 구입, 광고 구입) 표시.
    /// </summary>
    private void SetPurchaseWay()
    {
        // EventShopPurchaseWay reads the whole Data to choose its own display.
        GetComponent<EventShopPurchaseWay>().Init(realData);
    }

    /// <summary>
    /// 상품 별 이름 표시.
    /// </summary>
    private void SetName()
    {
        // For bube and ad prices the first reward's name stands in for the product name; any other
        // money type always uses Data.name.
        if(TYPE_MONEY.bube == realData.moneyType || TYPE_MONEY.ad == realData.moneyType)
        {
            // 보상이 없으면 상품 이름, 있으면 첫 보상의 이름을 표기함.
            if(true == realData.rewardList.IsNullOrEmpty())
            {
                lbName.text = realData.name;
            }
            else
            {
                lbName.text = realData.rewardList[0].name;
            }
        }
        // 상품 이름 표시.
        else
        {
            lbName.text = realData.name;
        }
    }

    /// <summary>
    /// 상품 중 중복된 정보.
    /// </summary>
    /// <returns></returns>
    private List<DReward> GetOverlapProductInfo()
    {
        // A reward counts as a duplicate only if it is a car or pet whose param matches the pid of
        // an already purchased one; all other reward types never match because findIndex stays -1.
        List<DReward> overlapList = new List<DReward>();
        for(int i = 0; i < realData.rewardList.Count; i++)
        {
            DReward reward = realData.rewardList[i];

            int findIndex = -1;
            if(TYPE_REWARD.car == reward.type)
            {
                // The reward's param is compared with the purchased entries' pid.
                findIndex = G.ME.purchasedCarList.FindIndex((a)=> a.pid == reward.param);
            }
            else if(TYPE_REWARD.pet == reward.type)
            {
                findIndex = G.ME.purchasedPetList.FindIndex((a) => a.pid == reward.param);
            }

            // 중복된 보상
            if(-1 != findIndex)
            {
                overlapList.Add(realData.rewardList[i]);
            }
        }

        // 보상 타입 순으로 정렬.
        overlapList.Sort((_a, _b) =>
        {
            return (int)_a.type - (int)_b.type;
        });

        return overlapList;
    }

    private void OpenPanel_OverlapPurchaseConfirm(DReward _data, bool _canBuy)
    {
        PanelOverlapPurchaseConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.overlapPurchaseConfirm) as PanelOverlapPurchaseConfirm;

        panel.Init(
            _data,
            realData,
            _canBuy
            );
    }

    private void OpenPanel_PackagePurchaseConfirm()
    {
        PanelPackagePurchaseConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.packagePurchaseConfirm) as PanelPackagePurchaseConfirm;

        panel.Init(realData);
    }

    private void WatchAd()
    {
        // The block popup stays open until OnComplete_WatchAd closes it.
        PopupControl.OpenBlockPopup();

        AnalyticService.impl.TrackWatch($"EVENT_{realData.id}", string.Empty);

        // If the ad service reports nothing available, it is reset before WatchAd is called, so
        // the call goes ahead either way.
        bool available = AdService.impl.available;

        if (!available)
        {
            AdService.impl.Reset();
        }

        AdService.impl.WatchAd(OnComplete_WatchAd);
    }

    private void RequestPurchaseByFree()
    {
        PopupControl.ToggleMiniLoadingPopup(true);

        // Only the product id is sent; the server decides what is granted.
        DRequestParam param = new DRequestParam();
        param.Add("pcode", realData.id);

        GSApi.impl.BuyEvent(param, OnSuccess_RequestPurchaseFree, OnError_RequestPurchase);
    }

    #region Events
    private void OnClick_Buy()
    {
        // The product type is converted to a list index; RandomBox calls OnClickBuy_RandomBox and
        // Package calls OnClickBuy_Package.
        productBuyer[(int)realData.productType].Invoke();
    }

    private void OnClickBuy_RandomBox()
    {
        // Money types other than bube and ad do nothing on a random-box click.
        if (TYPE_MONEY.bube == realData.moneyType)
        {
            RequestPurchaseByFree();
        }
        else if (TYPE_MONEY.ad == realData.moneyType)
        {
            WatchAd();
        }
    }

    private void OnComplete_WatchAd(AdService.AdResultType _result)
    {
        // The block popup opened in WatchAd is closed for every result; results other than Success
        // and Error show nothing.
        PopupControl.CloseBlockPopup();

        if (_result == AdService.AdResultType.Success)
        {
            PopupControl.ToggleMiniLoadingPopup(true);

            DRequestParam param = new DRequestParam();
            // This panel sends scene 4 with the product code; the spin panel sends scene 5 without
            // one.
            param.Add("scene", 4);
            param.Add("pcode", realData.id);

            // The watch report is what grants the reward, and on success it ends in the same popup
            // as a free purchase.
            GSApi.impl.ReportWatchAd(param
                , OnSuccess_RequestPurchaseWatch, OnError_RequestPurchase);
        }
        else if (AdService.AdResultType.Error == _result)
        {
            PopupControl.OpenPopup(TYPE_POPUP.adError);
        }
    }

    private void OnSuccess_RequestPurchaseFree(Dictionary<string, object> _json)
    {
        AnalyticService.impl.TrackBuyComplete($"EVENT_{realData.id}", 1, string.Empty);

        OnSuccess_RequestPurchase(_json);
    }

    private void OnSuccess_RequestPurchaseWatch(Dictionary<string, object> _json)
    {
        AnalyticService.impl.TrackWatchComplete($"EVENT_{realData.id}", string.Empty);

        OnSuccess_RequestPurchase(_json);
    }

    private void OnSuccess_RequestPurchase(Dictionary<string, object> _json)
    {
        PanelRandomBoxPurchaseResult panel = PopupControl.OpenPopup(type: TYPE_POPUP.randomBoxPurchaseResult)
            as PanelRandomBoxPurchaseResult;

        // Only the first reward is shown in the result popup, whatever the number of rewards.
        panel.Init(realData.rewardList[0]);

        PopupControl.ToggleMiniLoadingPopup(false);

        // Other listeners are told of the purchase; this item does not refresh itself here.
        G.DispatchEvent(EventCreator.SuccessEventShopPurchase());
    }

    private void OnError_RequestPurchase(TYPE_ERROR_MSG _type)
    {
        // Every error type leads to the same popup; _type is not inspected.
        PopupControl.OpenPopup(TYPE_POPUP.purchaseError);

        PopupControl.ToggleMiniLoadingPopup(false);
    }

    private void OnClickBuy_Package()
    {
        List<DReward> overlapedList = GetOverlapProductInfo();

        // 중복된 상품이 있다. 경고창.
        if (0 < overlapedList.Count)
        {
            // 패키지 상품 전체 중 보유하지 않은 상품이 존재하면, 구입 기능 활성화.
            bool canBuy = overlapedList.Count < realData.rewardList.Count;
            OpenPanel_OverlapPurchaseConfirm(overlapedList[0], canBuy);
        }
        // 중복된 상품이 없다. 구입처리.
        else
        {
            OpenPanel_PackagePurchaseConfirm();
        }
    }

    // 구입 제한시간이 끝났다. 활성/비활성화 상태 갱신.
    private void OnEnd_RemainTime()
    {
        // This item does not re-enable itself; it broadcasts an event so that the shop refreshes.
        G.DispatchEvent(EventCreator.EventShopItemEnabled());
    }
    #endregion Events
}

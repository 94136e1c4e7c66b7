/*
 * Runs a timed event shop popup. Once the open tween starts, it subscribes to purchase and
 * item-enabled events, starts a countdown and asks the server for the product list. Each reply's
 * "remain" value sets the timer, and its "items" array becomes the list rows. Later refreshes come
 * from the timer ending, a purchase or an item being enabled, and all go through
 * RequestNewShopInfo. That method uses isRequesting as a shared guard: while a request is in
 * flight, new requests wait in a queue, and each finished refresh starts at most one queued
 * request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class PanelEventShop : BasePanel {
    [SerializeField] private UIButton btnClose;
    [SerializeField] private EventShopList eventShopList;
    [SerializeField] private RemainTimer remainTimer;
    [SerializeField] private UIButton btnReturnInfo;
    [SerializeField] private GameObject returnInfoRoot;
    /// <summary>
    /// Set by RequestShopInfo and cleared by whichever success or error handler the server calls;
    /// RequestNewShopInfo reads it to decide whether to queue or send.
    /// </summary>
    private bool isRequesting = false;
    /// <summary>
    /// Only OnSuccess_RequestNewShopInfo takes entries out, one per reply, so two refreshes that
    /// arrive during one request run one after another.
    /// </summary>
    private List<Action> shopInfoRequestQueue = new List<Action>();

    public override void Close () {
        DestroyWithTween();
    }

    protected override void InitPanel () {
        // Turning off the automatic start lets StartTweenDelay below begin the tween, with all
        // setup placed in its callback.
        autoStartTween = false;

        base.InitPanel();

        // Listeners, buttons, the timer and the first request are only set up once this callback
        // runs.
        StartTweenDelay(() => {
            CheckField();

            // 이벤트 초기화.
            G.ED.AddEventListener<EUIEvent>(SolvonorEventType.SUCCESS_EVENT_SHOP_PURCHASE, OnSuccessEventShopPurchase);
            G.ED.AddEventListener<EUIEvent>(SolvonorEventType.EVENT_SHOP_ITEM_ENABLED, OnEventShopItemEnabled);

            EventDelegate.Set(btnClose.onClick, OnClick_Close);

            remainTimer.Init(OnEndRemainTimeEventShop);

            EventDelegate.Set(btnReturnInfo.onClick, OnClick_ReturnInfo);
            // The return info root is visible only when G.IsKorea() is true.
            NGUITools.SetActive(returnInfoRoot, G.IsKorea());

            // The first load goes through OnSuccess_RequestShopInfo, which calls Init on the list;
            // refreshes call SetDataList instead.
            RequestShopInfo((_json) => OnSuccess_RequestShopInfo(_json));
        });
    }

    void OnDestroy()
	{
        // G.ED may already be gone during teardown, so removal is skipped in that case.
        if(G.ED != null) 
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.SUCCESS_EVENT_SHOP_PURCHASE, OnSuccessEventShopPurchase);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.EVENT_SHOP_ITEM_ENABLED, OnEventShopItemEnabled);
        }   
    }

    private void CheckField () {
        // 버튼들 할당 확인.
        if (null == btnClose) {
            Debug.LogError(string.Empty + "btnClose is null");
        }
    }

    /// <summary>
    /// Shows the loading popup and marks a request as in flight; the success or error handler
    /// undoes both.
    /// </summary>
    private void RequestShopInfo(Action<Dictionary<string, object>> _onSuccess) {
		PopupControl.ToggleMiniLoadingPopup(true);

        isRequesting = true;

		GSApi.impl.GetEventShopProducts(_onSuccess, OnError_RequestShopInfo);
    }

    private void SetRemainTime(Dictionary<string, object> _json) {
        // A "remain" value that is not an integer makes Int32.Parse throw.
        int remainTime = Int32.Parse(_json["remain"].ToString());

        remainTimer.Set(remainTime);
    }

    /// <summary>
    /// Builds one row per "items" entry, in reply order, and passes the entry's index to the Data
    /// constructor.
    /// </summary>
    private List<ScrollViewItemBase.DataBase> ParsingToItemDataList(Dictionary<string, object> _json) {
        var dataList = new List<ScrollViewItemBase.DataBase>();

        var productList = _json["items"] as List<object>;

        for (int i = 0; i < productList.Count; i++) {
            var json = productList[i] as Dictionary<string, object>;

            var moneyType = (TYPE_MONEY)Int32.Parse(json["mt"].ToString());

            var data = new ItemEventShopList.Data(i);
            data.moneyType = moneyType;
            data.id = json["id"].ToString();
            data.sid = json["sid"].ToString();

            // A slot of 1 gives RandomBox; any other value gives Package.
            int slot = Int32.Parse(json["slot"].ToString());
            // 무료 상품은 slot에서 1, 유료 상품은 0.
            data.productType = (slot == 1) ? ItemEventShopList.ProductType.RandomBox : ItemEventShopList.ProductType.Package;
            data.name = Localization2.Get(json["name"].ToString());
            data.price = Int32.Parse(json["price"].ToString());

            // 무료 상품인 경우 구매 가능, 시청한 광고 개수 확인.
            if (data.productType == ItemEventShopList.ProductType.RandomBox) {
                // For example, "2|1" gives remainFree 2 and remainAd 1; a value without '|' throws
                // on index 1.
                string[] remainCount = json["remain"].ToString().Split('|'); // 0은 구매, 1은 광고 시청.

                data.remainFree = Int32.Parse(remainCount[0]);
                data.remainAd = Int32.Parse(remainCount[1]);
            }

            // 이미지가 존재하면 추가.
            if (json.Has("img")) {
                data.imgUrl = json["img"].ToString();
            }

            // 패키지 정보 확인.
            if (json.Has("packages")) {
                var rewardList = json["packages"] as List<object>;
    
                for (int j = 0; j < rewardList.Count; j++) {
                    var reward = new DReward(rewardList[j] as Dictionary<string, object>);

                    data.rewardList.Add(reward);
                }
            }
            
            // A "lock" of 1 blocks the row; when the key is absent, block keeps the default of
            // Data.
            if (json.Has("lock")) {
                data.block = (1 == Int32.Parse(json["lock"].ToString()));
            }

            dataList.Add(data);
        }

        return dataList;
    }

    /// <summary>
    /// On failure the panel hides the loader and closes itself.
    /// </summary>
    private void OnError_RequestShopInfo(TYPE_ERROR_MSG _type) {
        isRequesting = false;

        PopupControl.ToggleMiniLoadingPopup(false);

        OnClick_Close();
    }

    private void OnSuccess_RequestShopInfo(Dictionary<string, object> _json) {
        // 팝업이 열리고, 모두 사용한 이후에 서버 요청 했던 답변.
        DoAfterTweenCompleted(() => {
            isRequesting = false;

            PopupControl.ToggleMiniLoadingPopup(false);

            SetRemainTime(_json);

            eventShopList.Init(ParsingToItemDataList(_json));
        });
    }

    /// <summary>
    /// 상품 정보를 새로 받아오는 Request임.
    /// </summary>
    private void OnSuccess_RequestNewShopInfo(Dictionary<string, object> _json) {
        isRequesting = false;

        PopupControl.ToggleMiniLoadingPopup(false);

        SetRemainTime(_json);

        eventShopList.SetDataList(ParsingToItemDataList(_json));

        // 요청 중에 요청 했던 것이 있다면.
        if (0 < shopInfoRequestQueue.Count) {
            // The oldest queued request runs first, and its own reply then starts the next one.
            var queue = shopInfoRequestQueue[0];
            shopInfoRequestQueue.RemoveAt(0);
            queue.Invoke();
        }
    }

    private void OnClick_Close () {
        Close();
    }

    private void RequestNewShopInfo() {
            // While a request is in flight the refresh is deferred; otherwise it is sent at once.
            if (isRequesting) {
                shopInfoRequestQueue.Add(() => RequestShopInfo((_json) => OnSuccess_RequestNewShopInfo(_json)));
            } else {
                RequestShopInfo((_json) => OnSuccess_RequestNewShopInfo(_json));
            }
    }

    #region Listener.
    /// <summary>
    /// The timer ending, a purchase and an item being enabled each trigger the same refresh.
    /// </summary>
    private void OnEndRemainTimeEventShop() {
        RequestNewShopInfo();
    }

    private void OnSuccessEventShopPurchase(EUIEvent _e) {
        RequestNewShopInfo();
    }

    private void OnEventShopItemEnabled(EUIEvent _e) {
        RequestNewShopInfo();
    }
    #endregion

    private void OnClick_ReturnInfo () {
        // The refund URL opens in a web view popup; Init is called with false as its second
        // argument.
        var url = GSStatus.impl.GetExternalUrl(GSStatus.ExternalUrlType.Refund);
        var panel = PopupControl.OpenPopup(TYPE_POPUP.webview) as PanelWebViewBase;
        panel.Init(url, false);
    }
}

/*
 * Binds one cube-shop product to a row. Products paid in cash show a price and a buy button. Ad
 * products show a watch button, a ticket count or a countdown. An ad product is locked when its
 * cube4H ticket count is zero or the ad service reports a failed request. The watch flow goes
 * OnClick_Ad, then OnComplete_WatchAd, then the server report, then OnSuccess_RequestPurchase,
 * which re-runs the lock-dependent setters. When the countdown ends, an event is raised that
 * PanelShopCube listens for so it can refetch products.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemShopCube : MonoBehaviour {
	[SerializeField]
	UIButton btnAd;
	[SerializeField]
	GameObject btnAdIcon;
	[SerializeField]
	GameObject block;
	[SerializeField]
	RemainTimer remainTimer;
	[SerializeField]
	UILabel lblAdCount;
	[SerializeField]
	GameObject adCountRoot;
	
    public UIButton btnBuy;
    public UILabel lblName;
    public UILabel lblDesc;
    public UILabel lblCount;
    public UILabel lblPrice;
    public UIWidget[] sprIcon;

    public UIWidget widSale;
    public UIWidget widPupular;
    public UIWidget widBest;

    [System.NonSerialized]
    public DProdCube info;
    GameObject owner;

    public void Init(GameObject _owner, DProdCube _info)
    {
        owner = _owner;
        info = _info;

		SetLock();

        lblName.text = info.name;
        lblDesc.text = info.desc;
        lblCount.text = info.amount.ToString("N0");
        lblPrice.text = info.formattedPrice;

        NGUITools.SetActive(widPupular.gameObject, info.icon == "4");
        NGUITools.SetActive(widBest.gameObject, info.icon == "6");
        NGUITools.SetActive(widSale.gameObject, info.desc != string.Empty);

        SetPrice();
        SetPurchaseButton();
        SetIcon();
		SetRemainAdAmount();
		SetNextAdRemainTime();
    }

    public void OnClick_Buy() {
        owner.SendMessage("OnClick_Buy", info, SendMessageOptions.DontRequireReceiver);
    }
    
    /// <summary>
    /// True only for ad products with zero cube4H tickets. It ignores ad request failure, which
    /// each caller adds on its own.
    /// </summary>
    bool IsLock() {
		return info.moneyType == TYPE_MONEY.ad 
			&& 0 == G.AD_TICKET.GetCount(TYPE_REWARD.cube4H);
    }
    
    /// <summary>
    /// Non-ad products are never blocked. An ad product is blocked when it has no tickets or its ad
    /// request has failed.
    /// </summary>
    void SetLock() {
		bool isLock = IsLock();
		if(info.moneyType == TYPE_MONEY.ad 
			&& AdService.impl.IsFailedRequest()) {
			isLock = true;
		}
		
		if (isLock) {
			block.SetActive(true);
		} else {
			block.SetActive(false);
		}
    }
    
    /// <summary>
    /// Ad products have no price, so the label is hidden rather than left showing the text set in
    /// Init.
    /// </summary>
    void SetPrice() {
	    if(info.moneyType == TYPE_MONEY.ad) {
		    lblPrice.gameObject.SetActive(false);
	    } else {
		    lblPrice.gameObject.SetActive(true);
			lblPrice.text = info.formattedPrice;
	    }
    }
    
    /// <summary>
    /// All three controls are hidden first so a row reused for another product keeps no stale
    /// button. A locked row shows none of them. EventDelegate.Set replaces earlier callbacks, so
    /// repeated binds do not stack OnClick_Ad.
    /// </summary>
    void SetPurchaseButton() {
		btnAd.gameObject.SetActive(false);
	    btnBuy.gameObject.SetActive(false);
		btnAdIcon.SetActive(false);
		
		bool isLock = IsLock();
		if(info.moneyType == TYPE_MONEY.ad 
			&& AdService.impl.IsFailedRequest()) {
			isLock = true;
		}
		if(isLock) {
			return;
		}			

		if(info.moneyType == TYPE_MONEY.ad) {
			btnAdIcon.SetActive(true);
			btnAd.gameObject.SetActive(true);
			EventDelegate.Set(btnAd.onClick, OnClick_Ad);
	    } else {
		    btnBuy.gameObject.SetActive(true);
	    }
    }
    
    /// <summary>
    /// Ad products always use sprIcon[0]. Other products use the icon code directly as the index,
    /// so "2" selects sprIcon[2].
    /// </summary>
    void SetIcon() {
		int idx = 0;
		if(info.moneyType == TYPE_MONEY.ad) {
			idx = 0;
		} else {
			idx = int.Parse(info.icon);
		}
		
		for (int i = 0; i < sprIcon.Length; i++)
			NGUITools.SetActive(sprIcon[i].gameObject, false);
		NGUITools.SetActive(sprIcon[idx].gameObject, true);
    }
    
    /// <summary>
    /// The ticket count appears only while the row is unlocked.
    /// </summary>
    void SetRemainAdAmount() {
	    adCountRoot.SetActive(false);

		bool isLock = IsLock();
		if(info.moneyType == TYPE_MONEY.ad 
			&& AdService.impl.IsFailedRequest()) {
			isLock = true;
		}
		if(isLock) {
			return;
		}			

		adCountRoot.SetActive(true);
	    lblAdCount.text = G.AD_TICKET.GetCount(TYPE_REWARD.cube4H) + "";
    }
    
    /// <summary>
    /// The countdown runs only for an ad product that is out of tickets while ads are still
    /// available. It shows the time left until the next cube4H ticket. In every other case it is
    /// stopped and hidden.
    /// </summary>
    void SetNextAdRemainTime() {
		remainTimer.gameObject.SetActive(false);
	    remainTimer.Stop();

	    if(info.moneyType != TYPE_MONEY.ad) {
			return;
		}
	    if(AdService.impl.IsFailedRequest()) {
		    return;
		}
	    if(!IsLock()) {
		    return;
		}
		
		remainTimer.gameObject.SetActive(true);
		
	    remainTimer.Init(OnEnd_RemainTime);
	    remainTimer.Set(G.AD_TICKET.GetRemainTime(TYPE_REWARD.cube4H));
    }
    
    /// <summary>
    /// The block popup covers the screen while the ad plays. If the service reports it is not
    /// available, it is reset before WatchAd is tried.
    /// </summary>
    void OnClick_Ad() {
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);
		AnalyticService.impl.TrackWatch("cube", string.Empty);

		var isAvailableOutgame = AdService.impl.available;
		if (!isAvailableOutgame) {
			AdService.impl.Reset();
		}
		
		AdService.impl.WatchAd(OnComplete_WatchAd);
    }

	/// <summary>
	/// On success, the block popup is swapped for the mini loading popup while the watch is
	/// reported with scene 7 and the product id. An Error result also shows the adError popup. Any
	/// other non-success result only closes the block popup.
	/// </summary>
	void OnComplete_WatchAd(AdService.AdResultType _result) {
	    if(_result == AdService.AdResultType.Success) {
		    PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
		    
		    //purchase
		    PopupControl.ToggleMiniLoadingPopup(true);
		    DRequestParam p = new DRequestParam();
		    p.Add("scene", 7);
		    p.Add("pcode", info.id );
		    GSApi.impl.ReportWatchAd(p, OnSuccess_RequestPurchaseWatch, OnError_RequestPurchase);
	    } else {
		    if(_result == AdService.AdResultType.Error) {
			    PopupControl.OpenPopup(TYPE_POPUP.adError);
		    }
		    
		    PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
	    }
	}
	
	void OnError_RequestPurchase(TYPE_ERROR_MSG _type) {
		PopupControl.OpenPopup(TYPE_POPUP.purchaseError);
		PopupControl.ToggleMiniLoadingPopup(false);
	}

	void OnSuccess_RequestPurchaseWatch(Dictionary<string, object> _json) {
		AnalyticService.impl.TrackWatchComplete("cube", string.Empty);
		
		OnSuccess_RequestPurchase(_json);
	}

	/// <summary>
	/// Only the lock-dependent parts are refreshed, so the row reflects the new ticket count.
	/// Labels and icon keep their bound values.
	/// </summary>
	void OnSuccess_RequestPurchase(Dictionary<string, object> _json) {
		PopupControl.OpenPopup(TYPE_POPUP.buyComplete);
		
		SetLock();
		SetPurchaseButton();
		SetRemainAdAmount();
		SetNextAdRemainTime();
		
		PopupControl.ToggleMiniLoadingPopup(false);
	}
	
	/// <summary>
	/// Raised when the countdown reaches zero. PanelShopCube handles this event by requesting the
	/// product list again.
	/// </summary>
	void OnEnd_RemainTime(){
		G.DispatchEvent(EventCreator.CubeShopAdItemEnabled());
	}
}

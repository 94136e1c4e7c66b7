/*
 * Cube shop panel paid with real money, plus an ad-rewarded product. It fetches products at open
 * and fills a recycling list of at most seven ItemShopCube rows, tracked through info2item.
 * Purchases go through StoreControl, and guests are warned first. When an ad countdown ends, the
 * panel refetches and rebinds only the ad product's row. Closing waits for pending store purchases
 * to be checked when StoreControl is dirty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelShopCube : BasePanel {
	public UIScrollView widItemList;
	public UIWrapContent tblItemList;

	List<DProdCube> infos;
	List<ItemShopCube> items;

	Dictionary<DProdCube, ItemShopCube> info2item;

	DProdCube cacheInfo;
	/// <summary>
	/// Makes Close run once. A second call, for example during the pending-purchase check, is
	/// ignored.
	/// </summary>
	bool isCloseFired;
	
	public System.Action onPurchase = () => {};

	int visibleItemCount = 5;
	int visibleItemCountHalf = Mathf.FloorToInt(5 / 2.0f);
	bool itemUpdatable = true;

	public override void Close() {
		if (isCloseFired) {
			return;
		}
		isCloseFired = true;
		
		// When StoreControl is dirty, destruction waits for the pending-purchase check. The close
		// event is dispatched immediately in both branches.
		if (StoreControl.isDirty) {
			PopupControl.ToggleMiniLoadingPopup(true);
			StoreControl.CheckPendingPurchases(OnComplete_CheckPendingPurchases);
		} else {
			DestroyWithTween();
		}
		G.DispatchEvent(EventCreator.CloseShop_Cube());
	}

	private void OnComplete_CheckPendingPurchases(bool _success) {
		PopupControl.ToggleMiniLoadingPopup(false);
		DestroyWithTween();
	}

	protected override void InitPanel() {
		autoStartTween = false;

		// Registered here and removed in OnDestroy, so the panel hears countdown ends from its
		// rows only while it exists.
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CUBE_SHOP_AD_ITEM_ENABLED, OnCubeShopAdItemEnabled);
		// Unlike the coin shop, the request starts before the open tween. Its results are still
		// applied only after the tween through DoAfterTweenCompleted.
		RequestInfo(ProcInit_Complete, ProcInit_Error);

		base.InitPanel();
		G.DispatchEvent(EventCreator.OpenShop_Cube());
		StartTweenDelay(() => {
			NguiUtil.SetButtonCallback(
				transform, 
				"BottomCenter$/WidReturnInfo$/BtnCancelInfo$",
				OnClick_ReturnInfo);

			// The refund info widget is shown only when G.IsKorea() is true.
			var krInfo = gameObject.transform.Find("BottomCenter$/WidReturnInfo$").gameObject;
			NGUITools.SetActive(krInfo, G.IsKorea());
		});
	}

	void OnDestroy() {
		if (G.ED != null) {
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CUBE_SHOP_AD_ITEM_ENABLED, OnCubeShopAdItemEnabled);
		}
	}

	void RequestInfo(System.Action<Dictionary<string, object>> _onSuccess, System.Action<TYPE_ERROR_MSG> _onError) {
		PopupControl.ToggleMiniLoadingPopup(true);
		GSApi.impl.GetCubeShopProducts(_onSuccess, _onError);
	}

	void ProcInit_Error(TYPE_ERROR_MSG _type) {
		DoAfterTweenCompleted(() => {
			PopupControl.ToggleMiniLoadingPopup(false);
			DestroyWithoutTween();
		});
	}

	void ProcInit_Complete(Dictionary<string, object> _json) {
		DoAfterTweenCompleted(() => {
			PopupControl.ToggleMiniLoadingPopup(false);

			infos = new List<DProdCube>();
			foreach (var v in (List<System.Object>)_json["items"]) {
				var p = new DProdCube( (Dictionary<string, object>)v);
				infos.Add(p);
			} 

			info2item = new Dictionary<DProdCube, ItemShopCube>();

			GameObject go = tblItemList.gameObject;

			tblItemList.maxIndex = infos.Count - 1;
			tblItemList.onInitializeItem = OnPopulateListItem;

			items = new List<ItemShopCube>();
			// Same row cap as the coin shop: 5 + 2, or fewer when there are fewer products.
			for (int i = 0; i < Mathf.Min(visibleItemCount + visibleItemCountHalf, infos.Count); ++i) {
				GameObject child = NGUITools.AddChild(go, 
           		                                  Resources.Load<GameObject>("Scene/PanelItems/ItemShopCube"));
				DProdCube info = infos[i];
				ItemShopCube item = child.GetComponent<ItemShopCube>();
				item.Init(gameObject, info);
				items.Add(item);
				item.transform.SetPositionX(i);
			}	

			tblItemList.SortBasedOnScrollMovement();
		});
	}

	/// <summary>
	/// Rebinds a recycled row. It unmaps the row's previous product before mapping the new one, so
	/// info2item tracks only what is on screen.
	/// </summary>
	void OnPopulateListItem(GameObject _go, int _wrapIndex, int _realIndex) {
		if (!itemUpdatable) {
			_go.GetComponent<ItemShopCube>().info = infos[_realIndex];
			return;
		}

		ItemShopCube item = _go.GetComponent<ItemShopCube>();
		DProdCube oldInfo = item.info;
		if (oldInfo != null && info2item.Has(oldInfo))
			info2item.Remove(oldInfo);

		DProdCube info = infos[_realIndex];
		info2item[info] = item;
		item.Init(gameObject, info);
	}

	public void OnClick_Close() {
		Close();
	}

	public void OnClick_Buy(DProdCube _info) {
		cacheInfo = _info;
		ProcPurchase();
	}

	/// <summary>
	/// A player with neither login gets the guest warning. The purchase starts only if they choose
	/// to pay there.
	/// </summary>
	void ProcPurchase() {
		if (!SocialControl.isGameLoggedIn && !SocialControl.isFriendLoggedIn) {
			// GUEST 예외처리
			var panelControl = PopupControl.OpenPopup(TYPE_POPUP.WarnGuestPay) as PanelWarnGuestPay;
			panelControl.onClick_Play = () => {
				PopupControl.ToggleStoreLoadingPopup(true);
				StoreControl.Purchase(cacheInfo.id, ProcPurchase_Complete, cacheInfo.name);
			};
		} else {
			PopupControl.ToggleStoreLoadingPopup(true);
			StoreControl.Purchase(cacheInfo.id, ProcPurchase_Complete, cacheInfo.name);
		}
	}

	/// <summary>
	/// A failure shows the error popup unless the last purchase state was a cancel.
	/// </summary>
	void ProcPurchase_Complete(bool _success) {
		PopupControl.ToggleStoreLoadingPopup(false);
		if (_success) {
			onPurchase();
			PopupControl.OpenPopup(TYPE_POPUP.buyComplete);
		} else {
			if (StoreControl.lastPurchaseState != TYPE_PURCHASE.cancel)
				PopupControl.OpenPopup(TYPE_POPUP.purchaseError);
		}
	}

	private void OnClick_ReturnInfo() {
		var url = GSStatus.impl.GetExternalUrl(GSStatus.ExternalUrlType.Refund);
		var panel = PopupControl.OpenPopup(TYPE_POPUP.webview) as PanelWebViewBase;
		panel.Init(url, false);
	}

	/// <summary>
	/// Fired when an ad row's countdown ends. The product list is fetched again to get the ad
	/// product with its new ticket state.
	/// </summary>
	void OnCubeShopAdItemEnabled(EUIEvent _e){
		RequestInfo(OnSuccess_RequestForAdItem, OnError_RequestForAdItem);
	}
	
	void OnError_RequestForAdItem (TYPE_ERROR_MSG _type) {
		PopupControl.ToggleMiniLoadingPopup(false);
		DestroyWithoutTween();
	}
	
	/// <summary>
	/// Takes the first ad product in the response. It stops if there is none or if info2item is
	/// still null because the initial list has not been built. infos is updated so later scrolling
	/// binds fresh data. Then the row currently showing the old ad product, if any, is rebound.
	/// </summary>
	void OnSuccess_RequestForAdItem(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);
		
		DProdCube info = null;
		foreach (var v in (List<System.Object>)_json["items"]) {
			var p = new DProdCube((Dictionary<string, object>)v);
			if(p.moneyType == TYPE_MONEY.ad) {
				info = p;
				break;
			}
		}
		if(info == null || info2item == null) {
			return;
		}
		
		int adIndex = infos.FindIndex(p => p.moneyType == TYPE_MONEY.ad);
		if(adIndex >= 0) {
			infos[adIndex] = info;
		}
		
		
		DProdCube oldInfo = null;
		foreach (var pair in info2item) {
			if(pair.Key.moneyType == TYPE_MONEY.ad) {
				oldInfo = pair.Key;
				break;
			}
		}
		// When the ad product is scrolled out of view, no row holds it, and only the infos update
		// applies.
		if(oldInfo == null) {
			return;
		}
		
		// The map is keyed by product object, so the old key is removed and the new product object
		// is added for the same row.
		ItemShopCube item = info2item[oldInfo];
		item.Init(gameObject, info);
		info2item.Remove(oldInfo);
		info2item.Add(info, item);
	}
}

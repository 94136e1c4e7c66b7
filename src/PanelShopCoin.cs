/*
 * Coin shop panel. After the open tween, it fetches products and fills a recycling NGUI list. At
 * most seven rows are created, and UIWrapContent rebinds them to other products as the list
 * scrolls. info2item tracks which row currently shows each product. A buy goes through a balance
 * check, a confirm popup, ProcBuy and the server, and then onPurchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelShopCoin : BasePanel {
	public UIScrollView widItemList;
	public UIWrapContent tblItemList;
	List<DProdCoin> infos;
	List<ItemShopCoin> items;

	Dictionary<DProdCoin, ItemShopCoin> info2item;

	DProdCoin cacheInfo;
	
	public System.Action onPurchase = () => {};

	int visibleItemCount = 5;
	/// <summary>
	/// FloorToInt(2.5) is 2, so up to 5 + 2 = 7 rows are created.
	/// </summary>
	int visibleItemCountHalf = Mathf.FloorToInt(5 / 2.0f);
	bool itemUpdatable = true;

	public override void Close() {
		DestroyWithTween();
		G.DispatchEvent(EventCreator.CloseShop_Coin());
	}

	protected override void InitPanel() {
		autoStartTween = false;

		base.InitPanel();
		G.DispatchEvent(EventCreator.OpenShop_Coin());
		// The product request waits for the open tween's delay. Its callbacks then defer again
		// until the tween completes.
		StartTweenDelay(() => {
			RequestInfo();
		});
	}

	void RequestInfo() {
		PopupControl.ToggleMiniLoadingPopup(true);
		GSApi.impl.GetCoinShopProducts(ProcInit_Complete, ProcInit_Error);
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

			infos = new List<DProdCoin>();
			foreach (var v in (List<System.Object>)_json["items"]) {
				var p = new DProdCoin( (Dictionary<string, object>)v);
				infos.Add(p);
			} 

			info2item = new Dictionary<DProdCoin, ItemShopCoin>();

			GameObject go = tblItemList.gameObject;

			// For 10 products, the wrap content scrolls through real indices 0 to 9. An empty list
			// gives -1 and creates no rows.
			tblItemList.maxIndex = infos.Count - 1;
			tblItemList.onInitializeItem = OnPopulateListItem;

			items = new List<ItemShopCoin>();
			// For example, 10 products give 7 rows, and 3 products give 3 rows. These rows are
			// recycled for every later product.
			for (int i = 0; i < Mathf.Min(visibleItemCount + visibleItemCountHalf, infos.Count); ++i) {
				GameObject child = NGUITools.AddChild(go, 
           		                                  Resources.Load<GameObject>("Scene/PanelItems/ItemShopCoin"));
				DProdCoin info = infos[i];
				ItemShopCoin item = child.GetComponent<ItemShopCoin>();
				item.Init(gameObject, info);
				items.Add(item);
				// This gives a starting position only. SortBasedOnScrollMovement then arranges the
				// rows.
				item.transform.SetPositionX(i);
			}	
			tblItemList.SortBasedOnScrollMovement();
		});
	}

	/// <summary>
	/// Called when a recycled row is given a new real index. The row's previous product is unmapped
	/// before the new one is mapped, so a product never points at a row that shows something else.
	/// With itemUpdatable false, only info is swapped, with no redraw and no map change.
	/// </summary>
	void OnPopulateListItem(GameObject _go, int _wrapIndex, int _realIndex) {
		if (!itemUpdatable) {
			_go.GetComponent<ItemShopCoin>().info = infos[_realIndex];
			return;
		}
		ItemShopCoin item = _go.GetComponent<ItemShopCoin>();
		DProdCoin oldInfo = item.info;
		if (oldInfo != null && info2item.Has(oldInfo))
			info2item.Remove(oldInfo);

		DProdCoin info = infos[_realIndex];
		info2item[info] = item;
		item.Init(gameObject, info);
	} 	

	//buy
	public void OnClick_Buy(DProdCoin _info) { //<-- ItemShopCoin.OnClick_Buy
		// Kept because the confirm popup calls back ProcBuy with no arguments. The completion
		// handlers read it too.
		cacheInfo = _info;
		// Cube-priced products are checked against the cube balance, and every other type against
		// coins. A price equal to the balance passes.
		if (cacheInfo.moneyType == TYPE_MONEY.cube) {
			//cube
			if (cacheInfo.price <= G.MONEY.cube) {
				var npop = PopupControl.OpenPopup(TYPE_POPUP.buyConfirm) as PanelBuyConfirm;
				npop.InitCoin(cacheInfo, ProcBuy);
			} else {
				PopupControl.OpenPopup(TYPE_POPUP.needCube);
			}
		} else {
			//coin
			if (cacheInfo.price <= G.MONEY.coin) {
				var npop = PopupControl.OpenPopup(TYPE_POPUP.buyConfirm) as PanelBuyConfirm;
				npop.InitCoin(cacheInfo, ProcBuy);
			} else {
				//불가 팝업을 띄우지 말고 파는 곳을 열어 바로 구매하게 유도한다.
				var panel = PopupControl.OpenPopup(TYPE_POPUP.needCoin);
				if (panel != null && panel is PanelNeedCoin) {
					PanelNeedCoin type = panel as PanelNeedCoin;
					type.Init(cacheInfo.price);
				}
			}
		}
	}

	public void OnClick_Close() {
		Close();
	}

	void ProcBuy() { //<-- PanelBuyConfirm
		PopupControl.ToggleMiniLoadingPopup(true);
		AnalyticService.impl.TrackBuy("COIN_" + cacheInfo.id, 1, string.Empty);

		DRequestParam p = new DRequestParam();
		p.Add("pcode", cacheInfo.id);
		GSApi.impl.BuyCoin(p, ProcBuy_Complete, ProcBuy_Error);
	}

	/// <summary>
	/// A failed buy closes the whole shop panel.
	/// </summary>
	void ProcBuy_Error(TYPE_ERROR_MSG _type) {
		PopupControl.ToggleMiniLoadingPopup(false);
		DestroyWithTween();
	}

	void ProcBuy_Complete(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);
		AnalyticService.impl.TrackBuyComplete("COIN_" + cacheInfo.id, 1, string.Empty);
		PopupControl.OpenPopup(TYPE_POPUP.buyComplete);
		// onPurchase starts as an empty lambda, so it can be called without a null check.
		onPurchase();
	}
}

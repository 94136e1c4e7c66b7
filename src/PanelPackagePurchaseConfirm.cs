/*
 * Shows a confirmation panel for an event-shop package and carries out its purchase. InitPanel
 * builds two lookup tables keyed by money type. Init fills the reward list, the name and the
 * purchase-way widget after the tween delay. On Buy, purchaseRequester sends cash to the store
 * purchase flow and sends the in-game currencies (bube, coin, cube) to a server BuyEvent call.
 * That call first compares the held amount with the price and opens the matching shortage popup if
 * the player has too little. Both paths end in OnSuccess_RequestPurchase, which destroys this
 * panel and opens the result panel, or in OnError_RequestPurchase.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PanelPackagePurchaseConfirm : BasePanel 
{
	[SerializeField]
	private UIButton btnClose;
	[SerializeField]
	private UIButton btnBuy;

	[SerializeField]
	private UILabel lbName;
	[SerializeField]
	private EventShopPurchaseWay purchaseWay;
	[SerializeField]
	private List<ItemInfo> itemInfoList;
	[SerializeField]
	private UIGrid itemInfoGrid;


	// Data
	private ItemEventShopList.Data data;

	// Variable
	private bool isCloseFired = false;

	// Callback
	private Dictionary<TYPE_MONEY, Action> purchaseRequester = new Dictionary<TYPE_MONEY, Action>();
	/// <summary>
	/// Holds the shortage popups for the in-game currencies. Cash has no entry because its only
	/// reader, RequestPurchaseByGoods, is never mapped to cash.
	/// </summary>
	private Dictionary<TYPE_MONEY, Action> goodsNeedPopupOpener = new Dictionary<TYPE_MONEY, Action>();



	public override void Close() 
	{

		if (isCloseFired)
			return;
		
		isCloseFired = true;

		// When StoreControl.isDirty is set, pending store purchases are checked behind a loading
		// popup, and the panel is destroyed without a tween in the callback. Otherwise it closes
		// at once with the tween.
		if (StoreControl.isDirty)
		{
			PopupControl.ToggleMiniLoadingPopup(true);				

			StoreControl.CheckPendingPurchases(OnComplete_CheckPendingPurchases);
		}
		else
		{
			DestroyWithTween();
		}
	}

	/// <summary>
	/// _success is ignored, so the loading popup is hidden and the panel destroyed whether or not
	/// the check succeeded.
	/// </summary>
	void OnComplete_CheckPendingPurchases(bool _success)
	{
		PopupControl.ToggleMiniLoadingPopup(false);			
		
		DestroyWithoutTween();
	}
	
	public void Init(ItemEventShopList.Data _data)
	{        
		// data is assigned inside the delayed callback, so the widgets and the purchase handlers
		// see it only after the tween delay has passed.
		StartTweenDelay(
			()=>
			{	
				data = _data;				

				InitItemInfoList();		
				SetName();
				SetPurchaseWay();
			}
		);
	}


	protected override void InitPanel()
	{
		// This is set before base.InitPanel, which is the last step here. The panel's tween is
		// started from Init through StartTweenDelay.
		autoStartTween = false;

		//----------------------------------------
		EventDelegate.Set(btnClose.onClick, new EventDelegate.Callback(OnClick_Close));
		EventDelegate.Set(btnBuy.onClick, 	new EventDelegate.Callback(OnClick_Buy));



		// Both tables are filled with Dictionary.Add, so this must run once per instance, because
		// a second run would throw on the duplicate keys.
		InitPurchaseRequester();
		InitGoodsNeedPopupOpener();

		base.InitPanel();
	}

	void InitPurchaseRequester()
	{			
		purchaseRequester.Add(
			TYPE_MONEY.bube, 
			RequestPurchaseByGoods 
		);

		purchaseRequester.Add(
			TYPE_MONEY.coin, 
			RequestPurchaseByGoods 
		);

		purchaseRequester.Add(
			TYPE_MONEY.cube, 
			RequestPurchaseByGoods 
		);

		// Only cash goes through the store, and it is checked against no local balance.
		purchaseRequester.Add(
			TYPE_MONEY.cash , 
			RequestPurchaseByCash
		);
	}

	void InitGoodsNeedPopupOpener()
	{
		goodsNeedPopupOpener.Add(
			TYPE_MONEY.bube, 
			OpenNeedPopup_BlackGem
		);

		goodsNeedPopupOpener.Add(
			TYPE_MONEY.coin, 
			OpenNeedPopup_Coin
		);

		goodsNeedPopupOpener.Add(
			TYPE_MONEY.cube, 
			OpenNeedPopup_Gem
		);	
	}

	/// <summary>
	/// Shows one pooled ItemInfo per reward, moves it under the grid and fills it, then lets the
	/// grid lay out the shown items. With 3 rewards and 5 pooled items, items 0 to 2 are shown and
	/// items 3 and 4 stay hidden. itemInfoList needs at least one entry per reward.
	/// </summary>
	void InitItemInfoList()
	{
		HideAllItemInfo();
		
		for (int i = 0; i < data.rewardList.Count; i++)
		{
			NGUITools.SetActive(itemInfoList[i].gameObject, true);
			itemInfoList[i].transform.parent = itemInfoGrid.transform;
			itemInfoList[i].Init( data.rewardList[i] );
		}
		
		itemInfoGrid.Reposition();
	}	

	void HideAllItemInfo()
	{
		for (int i = 0; i < itemInfoList.Count; i++)
		{
			NGUITools.SetActive(itemInfoList[i].gameObject, false);
		}
	}

	void SetName()
	{
		lbName.text = data.name;
	}

	void SetPurchaseWay()
	{
		purchaseWay.Init(
			data
		);
	}

	/// <summary>
	/// Returns the held amount of data.moneyType. Any other type, cash included, falls through and
	/// returns 0.
	/// </summary>
	int GetGoods()
	{
		int count = 0;

		switch (data.moneyType)
		{
			case TYPE_MONEY.bube:
				count = G.MONEY.bube;
			break;

			case TYPE_MONEY.coin:
				count = G.MONEY.coin;
			break;

			case TYPE_MONEY.cube:
				count = G.MONEY.cube;
			break;
		}

		return count;
	}








	void OpenNeedPopup_BlackGem()
	{
		PopupControl.OpenPopup(TYPE_POPUP.needBlackCube);
	}


	/// <summary>
	/// Only the coin popup receives the price, and only when the opened popup is a PanelNeedCoin. A
	/// null popup or a popup of another type gets nothing.
	/// </summary>
	void OpenNeedPopup_Coin()
	{
		BasePanel popup = PopupControl.OpenPopup(TYPE_POPUP.needCoin);

		if (popup != null)
		{
			if (popup is PanelNeedCoin)
			{
				PanelNeedCoin panleNeedCoin = popup as PanelNeedCoin;
				panleNeedCoin.Init(data.price);
			}
		}
	}

	void OpenNeedPopup_Gem()
	{
		PopupControl.OpenPopup(TYPE_POPUP.needCube);
	}

	
	void RequestPurchaseByGoods()
	{
		// With a price of 500 and 320 held, 320 < 500 opens that currency's shortage popup and
		// sends no request. An amount equal to the price goes through.
		if (GetGoods() < data.price)
		{
			goodsNeedPopupOpener[data.moneyType]();
			return;
		}

		// The loading popup stays up until OnSuccess_RequestPurchase or OnError_RequestPurchase
		// hides it.
		PopupControl.ToggleMiniLoadingPopup(true);

		AnalyticService.impl.TrackBuy("EVENT_" + data.id, 1, string.Empty);


		//----------------------------------------
		DRequestParam param = new DRequestParam();
		param.Add("pcode", data.id);


		// pcode carries the package id. The error type from the server is dropped, so every
		// failure takes the same error path.
		GSApi.impl.BuyEvent(
			param,
			OnSuccess_RequestPurchaseByGoods,
			(TYPE_ERROR_MSG _type) =>
			{
				OnError_RequestPurchase();
			}
		);
	}
	
	void RequestPurchaseByCash()
	{
		// A player logged in to neither service is warned first. From this method, the store
		// purchase then starts only through the panel's onClick_Play.
		if (!SocialControl.isGameLoggedIn && !SocialControl.isFriendLoggedIn)
        {
			PanelWarnGuestPay panel = PopupControl.OpenPopup(TYPE_POPUP.WarnGuestPay) as PanelWarnGuestPay;
			panel.onClick_Play = ()=>{
				
			PopupControl.ToggleStoreLoadingPopup(true);
			StoreControl.Purchase(data.id, OnResult_RequestPurchaseByCash, data.name);
			};

        }       
        else
        {
			PopupControl.ToggleStoreLoadingPopup(true);
			StoreControl.Purchase(data.id, OnResult_RequestPurchaseByCash, data.name);

        }
	}


	void OnResult_RequestPurchaseByCash(bool _success)
	{
		if (_success)
		{
			OnSuccess_RequestPurchase();
		}
		else
		{
			OnError_RequestPurchase();
		}
	}

	/// <summary>
	/// The server reply is not read. Analytics records the completion before the shared success
	/// path runs.
	/// </summary>
	void OnSuccess_RequestPurchaseByGoods(Dictionary<string, object> _json)
	{
		
		AnalyticService.impl.TrackBuyComplete("EVENT_" + data.id, 1, string.Empty);
		

		OnSuccess_RequestPurchase();
	}

	/// <summary>
	/// Both loading popups are hidden because either purchase path may have shown one. data is
	/// passed on to the result panel after this panel's own destroy call.
	/// </summary>
	void OnSuccess_RequestPurchase()
	{
		PopupControl.ToggleMiniLoadingPopup(false);
		PopupControl.ToggleStoreLoadingPopup(false);
		DestroyWithoutTween();

		PanelPackagePurchaseResult panel = PopupControl.OpenPopup(TYPE_POPUP.packagePurchaseResult) as PanelPackagePurchaseResult;		
		panel.Init(data);
	}

	void OnError_RequestPurchase()
	{
		PopupControl.ToggleMiniLoadingPopup(false);		
		PopupControl.ToggleStoreLoadingPopup(false);

		// Shows the purchase error popup unless StoreControl.lastPurchaseState reports a cancel,
		// so a store purchase the player cancelled ends without a popup.
		if(StoreControl.lastPurchaseState != TYPE_PURCHASE.cancel)
			PopupControl.OpenPopup(TYPE_POPUP.purchaseError);		
	}	








	void OnClick_Close()	
	{
		Close();
	}

	/// <summary>
	/// Dispatches on data.moneyType through the table built in InitPurchaseRequester.
	/// </summary>
	void OnClick_Buy()
	{
		purchaseRequester[data.moneyType]();
	}
}

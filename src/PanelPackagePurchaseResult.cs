/*
 * Shows the rewards of a bought event-shop package one card at a time. Init marks new cars and
 * pets in UserStorage, blocks the screen and hides the close button. After the tween delay it lays
 * out the cards and starts the ShowCardEffects coroutine. That coroutine reveals each reward with
 * a sound every 0.3 seconds and opens the buy-complete popup, then unblocks the screen and shows
 * the close button. Close destroys the panel and dispatches the event-shop purchase success event.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelPackagePurchaseResult : BasePanel 
{	
	[SerializeField]
	private UIButton btnClose;

	[SerializeField]
	private GameObject objBtnShadow;

	[SerializeField]
	private UILabel lbName;
	[SerializeField]
	private List<ItemInfo> itemInfoList;
	[SerializeField]
	private UIGrid itemInfoGrid;

	[SerializeField]
	private List<AudioSource> sfxCardAppear;

	[SerializeField]
	private List<GameObject> objCards;

	// Data
	private ItemEventShopList.Data data;



	public override void Close() 
	{
		DestroyWithTween();

		G.DispatchEvent<EUIEvent>(EventCreator.SuccessEventShopPurchase());
	}
	
	
	public void Init(ItemEventShopList.Data _data)
	{        
		data = _data;

		InitNewCharacter();

		HideCloseButton();

		StartTweenDelay(
			()=>
			{	
				InitItemInfoList();		
				
				SetName(_data.name);
				CardEffects();
			}
		);


		DoAfterTweenCompleted(
			()=>
			{
			}
		);
	}	
	
	void CardEffects()
	{
		StartCoroutine("ShowCardEffects");
	}

	/// <summary>
	/// With 3 rewards, the last item appears at 0.1 + 3 × 0.3 = 1.0 seconds and the close button at
	/// 1.3 seconds. sfxCardAppear needs at least one entry per reward.
	/// </summary>
	System.Collections.IEnumerator ShowCardEffects()
	{
		yield return new WaitForSeconds(0.1f);

		for (int i = 0; i < data.rewardList.Count; i++)
		{
			yield return new WaitForSeconds(0.3f);
			itemInfoList[i].gameObject.SetActive(true);

			sfxCardAppear[i].Play();
		}

		yield return new WaitForSeconds(0.3f);

		PopupControl.OpenPopup(TYPE_POPUP.buyCompleteEventShop);


		ShowCloseButton();
	}


	protected override void InitPanel()
	{
		autoStartTween = false;

		//----------------------------------------
		EventDelegate.Set(btnClose.onClick, new EventDelegate.Callback(OnClick_Close));


		//----------------------------------------
		base.InitPanel();
	}


	void InitItemInfoList()
	{
		HideAllItemInfo();
		
		for (int i = 0; i < data.rewardList.Count; i++)
		{			
			// The cards are shown here while their item infos stay hidden, and ShowCardEffects
			// reveals the infos later.
			objCards[i].gameObject.SetActive(true);
			
			objCards[i].transform.parent = itemInfoGrid.transform;
			itemInfoList[i].Init( data.rewardList[i] );			
		}
		
		itemInfoGrid.Reposition();
	}


	/// <summary>
	/// Marks car and pet rewards, gatcha kinds included, as new by reward.param. Other reward types
	/// are skipped.
	/// </summary>
	void InitNewCharacter()
	{
		DReward reward = null;

		for (int i = 0; i < data.rewardList.Count; i++)
		{			
			reward = data.rewardList[i];

			switch (reward.type)
			{
				case TYPE_REWARD.car:
				case TYPE_REWARD.carGatcha:

					UserStorage.SetKey_NewCars(reward.param);
				break;

				case TYPE_REWARD.pet:
				case TYPE_REWARD.petGatcha:

					UserStorage.SetKey_NewPets(reward.param);
				break;
			}
		}		
	}

	/// <summary>
	/// objCards is indexed with itemInfoList's count, so objCards must have at least as many
	/// entries.
	/// </summary>
	void HideAllItemInfo()
	{
		for (int i = 0; i < itemInfoList.Count; i++)
		{
			NGUITools.SetActive(itemInfoList[i].gameObject, false);
			NGUITools.SetActive(objCards[i].gameObject, false);
		}
	}

	void SetName(string _name)
	{
		lbName.text = _name;
	}






	void OnClick_Close()	
	{
		Close();
	}
	
	void ShowCloseButton()
	{
		PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

		////------------------------------
		NGUITools.SetActive(btnClose.gameObject, true);
		NGUITools.SetActive(objBtnShadow.gameObject, true);
	}

	/// <summary>
	/// The block popup opened here is closed in ShowCloseButton, so it stays up until the reveal
	/// finishes.
	/// </summary>
	void HideCloseButton()
	{
		PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

		////------------------------------
		NGUITools.SetActive(btnClose.gameObject, false);
		NGUITools.SetActive(objBtnShadow.gameObject, false);
	}
}

/*
 * Drives one booster slot in the row: it shows the price, the free count and the selected look,
 * and hands clicks to its owner's OnClick_Boost through SendMessage. The owner sets info, count
 * and isSelected, then calls Refresh, which redraws everything unless the slot is locked. Awake
 * must run before Init, because it creates the price label style that Init fills. Awake also
 * listens for game-ready button events, so a slot with free boosters can be selected from
 * elsewhere.
 */
using UnityEngine;

public class ItemShopBoost : MonoBehaviour
{
    [SerializeField] TYPE_BOOST type = TYPE_BOOST.None;

    [SerializeField] private UIButton btnInfo;
    [SerializeField] private UILabel lblFreeCount;
    [SerializeField] private UILabel lblFreeCountSelected;
    [SerializeField] private GameObject freeRoot;
    [SerializeField] private GameObject freeRootSelected;

    public UISprite sprCoinIcon;
    public UILabel lblCoin;
	public UISprite sprBgNormal;
	public UISprite sprBgSelected;
	public UIWidget sprCheck;
	public UIWidget widPriceCoin;
	public UIWidget widPriceFree;
	public UIWidget widPriceDone;

	public UIWidget widBoostLock;

	[System.NonSerialized]
	public DProdItemBoost info;

    [System.NonSerialized]
    public int count;

	[System.NonSerialized]
	public bool isSelected;
	private GameObject owner;

	private LabelStyleBuyable labelStyleBuyable;

	#region Initialize
	public void Init(GameObject _owner, DProdItemBoost _info)
    {
    	owner = _owner;
        info = _info;
        isSelected = false;
        count = info.count;

        labelStyleBuyable.SetData(info.moneyType, info.price);

		Refresh();
    }

	public void Refresh()
	{
		// A locked slot keeps its lock and shows no price.
		if (IsLock())
		{
			return;
		}

		sprCoinIcon.spriteName = info.moneyType == TYPE_MONEY.coin ? "Icon_Coin" : "Icon_Gem";
		lblCoin.text = info.price.ToString("N0");

		bool showPriceCoinWid = false;
		int tmp_count = info.count;
		if (count != info.count)
		{
			tmp_count = count;
		}

		// The price shows when no free booster is left, except when this selection took the only
		// one. For example, info.count 0 gives count 0 and shows the price, while info.count 1
		// once selected gives count 0 and hides it.
		if (count == 0 && info.count == 1)
		{
			showPriceCoinWid = false;
		}
		else
		{
			showPriceCoinWid = tmp_count == 0;
		}
		
		NGUITools.SetActive(widPriceCoin.gameObject, showPriceCoinWid);
		// A selected slot hides the price and shows the done mark, whatever was chosen above.
		if (isSelected == true) // Selected
		{
			// bg
			NGUITools.SetActive(sprBgNormal.gameObject, false);
			NGUITools.SetActive(sprBgSelected.gameObject, true);
			NGUITools.SetActive(sprCheck.gameObject, true);

			// price wid.
			NGUITools.SetActive(widPriceCoin.gameObject, false);
			NGUITools.SetActive(widPriceDone.gameObject, true);

		}
		else // not selected
		{
			// bg
			NGUITools.SetActive(sprBgNormal.gameObject, true);
			NGUITools.SetActive(sprBgSelected.gameObject, false);
			NGUITools.SetActive(sprCheck.gameObject, false);

			// price wid.
			NGUITools.SetActive(widPriceDone.gameObject, false);
		}

		RefreshFree();
	}
	#endregion

	#region OnClick
	void OnClickBuy()
    {
    }

    void OnClickSelect()
    {
		// The owner is the booster row's object, so BoosterBase.OnClick_Boost receives this slot;
		// nothing fails if no component answers.
		owner.SendMessage("OnClick_Boost", this, SendMessageOptions.DontRequireReceiver);
    }
	#endregion

	void Awake()
	{
		// Created here because Init calls SetData on it.
		labelStyleBuyable = gameObject.AddComponent<LabelStyleBuyable>();
		labelStyleBuyable.Init(lblCoin);

		// The lock state is read once here; Refresh returns early for locked slots, so they never
		// show a price or a selection.
		NGUITools.SetActive(widBoostLock.gameObject, IsLock());
		NGUITools.SetActive(btnInfo.gameObject, !IsLock());
		EventDelegate.Set(btnInfo.onClick, OnClick_Info);

		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_1, OnClickGameReadyBtnBooster_1);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_2, OnClickGameReadyBtnBooster_2);
		G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_3, OnClickGameReadyBtnBooster_3);
	}

	void OnDestroy()
	{
		if (G.ED != null)
		{
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_1, OnClickGameReadyBtnBooster_1);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_2, OnClickGameReadyBtnBooster_2);
			G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_BOOSTER_3, OnClickGameReadyBtnBooster_3);
		}
	}

	private bool IsLock()
	{
		return TG.IsLocked(type);
	}

	private void RefreshFree()
	{
		// With no free boosters, the whole free widget is hidden.
		if (info.count <= 0)
		{
			widPriceFree.gameObject.SetActive(false);
			return;
		}

		widPriceFree.gameObject.SetActive(true);
		freeRootSelected.SetActive(false);
		freeRoot.SetActive(false);
		if (isSelected)
		{
			freeRootSelected.SetActive(true);
			// The selected variant shows the count after the selection has taken one.
			lblFreeCountSelected.text = count.ToString();
		}
		else
		{
			freeRoot.SetActive(true);
			lblFreeCount.text = count.ToString();
		}
	}

	void OnClick_Info()
	{
		var panel = PopupControl.OpenPopup(TYPE_POPUP.ItemInfo) as PanelItemInfo;
		panel.Init(info.type);
	}

	void OnClickGameReadyBtnBooster_1(EUIEvent _e)
	{
		// Only the matching slot that has free boosters reacts, so these events toggle a free
		// booster and never spend currency.
		if (IsNoFree() == false && type == TYPE_BOOST.Booster1)
		{
			OnClickSelect();
		}
	}

	void OnClickGameReadyBtnBooster_2(EUIEvent _e)
	{
		if (IsNoFree() == false && type == TYPE_BOOST.Booster2)
		{
			OnClickSelect();
		}
	}

	void OnClickGameReadyBtnBooster_3(EUIEvent _e)
	{
		if (IsNoFree() == false && type == TYPE_BOOST.Booster3)
		{
			OnClickSelect();
		}
	}

	private bool IsNoFree()
	{
		return info.count <= 0;
	}
}

/*
 * Runs the draw popup. On open it fetches the two draw products, then fills buttons, price labels
 * and the collection mark once the open tween ends. A click that can't be paid opens a need-cube
 * or need-coin popup, which can set a reservation flag. Show replays a reserved draw when the
 * panel shows again, unless a cube or coin shop is flagged open by events. A finished draw
 * refreshes the price, dispatches a collection event and opens the result popup. The picked id
 * then goes, with gatchaType, to the callback given to Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draw popup for solvonor and pet draws, paid with a ticket when one is owned, otherwise with the
/// product's money type.
/// </summary>
public class PanelGatcha : BasePanel {
	[Space(10)]
    [SerializeField] protected GameObject widSolvonor;
    [SerializeField] protected UIButton btnSolvonor;
    [SerializeField] GameObject priceSolvonorTicket;
    [SerializeField] UILabel lblSolvonorTicketCount;
    [SerializeField] GameObject moneyPriceSolvonor;
    [SerializeField] UILabel lblMoneyPriceSolvonor;

    [Space(10)]
    [SerializeField] protected GameObject widPet;
    [SerializeField] protected UIButton btnPet;
    [SerializeField] GameObject pricePetTicket;
    [SerializeField] UILabel lblPetTicketCount;
    [SerializeField] GameObject moneyPricePet;
    [SerializeField] UILabel lblMoneyPricePet;

    [Space(10)]
    [SerializeField] GameObject collectionEndMark;

    [Space(10)]
    [SerializeField] Transform coin;
    [SerializeField] GameObject cube;
    
    /// <summary>
    /// Set only in ProcInit_Complete, so both stay null until the server replies; click handlers
    /// and Show read them.
    /// </summary>
    private DProdGatcha carGatcha;
    private DProdGatcha petGatcha;

    /// <summary>
    /// Reservation flags set by need-cube or need-coin callbacks; Show acts on them and clears
    /// both.
    /// </summary>
    private bool purchaseMoneyForSolvonor;
    private bool purchaseMoneyForPet;

    /// <summary>
    /// Toggled by the shop open and close events; while either is true, Show neither replays nor
    /// clears reservations.
    /// </summary>
    private bool openShopCube;
    private bool openShopCoin;

    /// <summary>
    /// Starts as a no-op so the result handlers can invoke it even when Init was never called.
    /// </summary>
    private Action<GatchaType, int> onSelectGatchaResult = (gatchaType, gatchaResultID) => { return; };
    /// <summary>
    /// Records which draw was last requested, so the result callback can report it.
    /// </summary>
    private GatchaType gatchaType = GatchaType.None;

    void OnDestroy () {
        RemoveListeners();
    }

    public void Init(Action<GatchaType, int> onSelect) {
        onSelectGatchaResult = onSelect;
    }

    public override void Close () {
        DestroyWithTween();
    }

    protected override void InitPanel () {
        // The tween is started by the empty StartTweenDelay call below rather than automatically.
        autoStartTween = false;

        // All draw widgets stay hidden until the product reply arrives; InitButtons turns them
        // back on.
        NGUITools.SetActive(widSolvonor, false);
        NGUITools.SetActive(widPet, false);

        NGUITools.SetActive(priceSolvonorTicket, false);
        NGUITools.SetActive(moneyPriceSolvonor, false);
        NGUITools.SetActive(pricePetTicket, false);
        NGUITools.SetActive(moneyPricePet, false);

        NGUITools.SetActive(collectionEndMark, false);

        // Listeners added here are removed in OnDestroy through RemoveListeners.
        AddListeners();

        // The request goes out before the tween, so the reply can land during it; both handlers
        // wait with DoAfterTweenCompleted.
        RequestInfo();

        base.InitPanel();

        StartTweenDelay(() => { });

        // 튜토리얼 시작.
        DoAfterTweenCompleted(() => {
            // 뽑기 버튼 튜토리얼.
            TG.OpenFlowTutorial(TG.TUTO_FLOW.guideGatcha);
            // 펫 뽑기 버튼 튜토리얼.
            TG.OpenFlowTutorial(TG.TUTO_FLOW.guideGatchaPet);
        });
    }

    public override void Show () {
        base.Show();

        // 누군가 큐브/코인샵이 열려있다면 리턴.
        if (openShopCoin || openShopCube) {
            return;
        }

        // 큐브 구매 예약이 있었다면, 즉시 구매.
        if (purchaseMoneyForSolvonor && G.MONEY.IsBuyable(carGatcha)) {
            GatchaSolvonorByMoney();
        }
        // 펫 구매 예약이 있었다면, 즉시 구매.
        else if (purchaseMoneyForPet && G.MONEY.IsBuyable(petGatcha)) {
            GatchaPetByMoney();
        }

        purchaseMoneyForSolvonor = false;
        purchaseMoneyForPet = false;
    }

    private void AddListeners () {
        // Draw-button events from elsewhere go to the same handlers as the on-screen buttons.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GATCHA_BTN_SOLVONOR, OnClickGatchaBtnSolvonor);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GATCHA_BTN_PET, OnClickGatchaBtnPet);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        // Closing either result popup destroys this panel without a tween.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_CLOSE_GATCHA_RESULT_SOLVONOR, OnClickCloseGatchaResult);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_CLOSE_GATCHA_RESULT_PET, OnClickCloseGatchaResult);
    }

    private void RemoveListeners () {
        if (null == G.ED) return;
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GATCHA_BTN_SOLVONOR, OnClickGatchaBtnSolvonor);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GATCHA_BTN_PET, OnClickGatchaBtnPet);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_CLOSE_GATCHA_RESULT_SOLVONOR, OnClickCloseGatchaResult);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_CLOSE_GATCHA_RESULT_PET, OnClickCloseGatchaResult);
    }

    private void RequestInfo() {
		PopupControl.ToggleMiniLoadingPopup(true);

		GSApi.impl.GetGatchaShopProducts(ProcInit_Complete, ProcInit_Error);
    }

    private void ProcInit_Error (TYPE_ERROR_MSG type) {
        // On error the loader is hidden and the panel destroyed, but only after the open tween.
        DoAfterTweenCompleted(() => {
            PopupControl.ToggleMiniLoadingPopup(false);
            DestroyWithoutTween();
        });
    }

    private void ProcInit_Complete (Dictionary<string, object> json) {
		DoAfterTweenCompleted(() => {
			PopupControl.ToggleMiniLoadingPopup(false);

			var list = json["items"] as List<object>;

			// The reply must list the solvonor product first and the pet product second; fewer than
			// two items throws.
			carGatcha = new DProdGatcha(list[0] as Dictionary<string, object>);
			petGatcha = new DProdGatcha(list[1] as Dictionary<string, object>);

			// 버튼들 할당 확인.
			NguiUtil.SetButtonCallback(transform, "TopRight/BtnClose", OnClick_Close);

            InitButtons();

			// 구매 가능 여부에 따라 Label Color 변경.
			InitLabelStyleBuyable();

			SetSolvonorPrice();
			SetPetPrice();
			InitCollectionEndMark();
		});
	}

    /// <summary>
    /// Virtual so subclasses can change which draws are offered; the base shows both widgets and
    /// binds both buttons.
    /// </summary>
    protected virtual void InitButtons () {
        NGUITools.SetActive(widSolvonor, true);
        NGUITools.SetActive(widPet, true);

        EventDelegate.Set(btnSolvonor.onClick, OnClick_Solvonor);
        EventDelegate.Set(btnPet.onClick, OnClick_Pet);
    }

    private void InitLabelStyleBuyable () {
        // Each call adds a new LabelStyleBuyable component to the label's GameObject and gives it
        // the product's money type and price.
        var buyableLabelA = lblMoneyPriceSolvonor.gameObject.AddComponent<LabelStyleBuyable>();
        buyableLabelA.Init(lblMoneyPriceSolvonor);
        buyableLabelA.SetData(carGatcha.moneyType, carGatcha.price);

        var buyableLabelB = lblMoneyPricePet.gameObject.AddComponent<LabelStyleBuyable>();
        buyableLabelB.Init(lblMoneyPricePet);
        buyableLabelB.SetData(petGatcha.moneyType, petGatcha.price);
    }

    private void SetSolvonorPrice() {
		NGUITools.SetActive(priceSolvonorTicket, false);
		NGUITools.SetActive(moneyPriceSolvonor, false);

		// Also called after each solvonor draw, so the display switches to the price once the last
		// ticket is spent.
		var count = G.ME.GetItemCount(TYPE_REWARD.carGatchaTicket);

		// When a ticket is owned the ticket count is shown instead of the price, matching the
		// order in OnClick_Solvonor.
		if (0 < count) {
			NGUITools.SetActive(priceSolvonorTicket, true);
			lblSolvonorTicketCount.text = count.ToString("N0");
		}
		else {
			NGUITools.SetActive(moneyPriceSolvonor, true);
			lblMoneyPriceSolvonor.text = carGatcha.price.ToString("N0");
		}
	}

	/// <summary>
	/// Mirrors SetSolvonorPrice for the pet product and pet tickets.
	/// </summary>
	private void SetPetPrice() {
		NGUITools.SetActive(pricePetTicket, false);
		NGUITools.SetActive(moneyPricePet, false);

		var count = G.ME.GetItemCount(TYPE_REWARD.petGatchaTicket);

		if (0 < count) {
			NGUITools.SetActive(pricePetTicket, true);
			lblPetTicketCount.text = count.ToString("N0");
		}
		else {
			NGUITools.SetActive(moneyPricePet, true);
			lblMoneyPricePet.text = petGatcha.price.ToString("N0");
		}
	}
	
	private void InitCollectionEndMark() {
		// The mark shows only when both the solvonor and the pet collections are complete.
		if (G.ME.carCount < Singleton<TableCardCar>.instance.count
		|| G.ME.petCount  < Singleton<TableCardPet>.instance.count) {
            return;
        }

        NGUITools.SetActive(collectionEndMark, true);
	}

    #region Listener.
    private void OnClickGatchaBtnSolvonor (EUIEvent e) {
        OnClick_Solvonor();
    }

    private void OnClickGatchaBtnPet (EUIEvent e) {
        OnClick_Pet();
    }

    private void OnOpenShopCube (EUIEvent e) {
        openShopCube = true;
    }

    private void OnCloseShopCube (EUIEvent e) {
        openShopCube = false;
    }

    private void OnOpenShopCoin (EUIEvent e) {
        openShopCoin = true;
    }

    private void OnCloseShopCoin (EUIEvent e) {
        openShopCoin = false;
    }

    private void OnClickCloseGatchaResult (EUIEvent e) {
        DestroyWithoutTween();
    }
    #endregion

    private void OnClick_Close () {
        Close();
    }

    protected void OnClick_Solvonor () {
        // 티켓.
        if (0 < G.ME.GetItemCount(TYPE_REWARD.carGatchaTicket)) {
            ProcGatchaSolvonor();
            return;
        }

        if (G.MONEY.IsBuyable(carGatcha)) {
            GatchaSolvonorByMoney();
            return;
        }

        // GatchaSolvonorByMoney is passed on so the coin popup can start the draw directly.
        OnClick_NotBuyableProduct(GatchaType.Solvonor, carGatcha, GatchaSolvonorByMoney);
    }

    protected void OnClick_Pet () {
        // 티켓.
        if (0 < G.ME.GetItemCount(TYPE_REWARD.petGatchaTicket)) {
            ProcGatchaPet();
            return;
        }

        if (G.MONEY.IsBuyable(petGatcha)) {
            GatchaPetByMoney();
            return;
        }

        // 펫.
        OnClick_NotBuyableProduct(GatchaType.Pet, petGatcha, GatchaPetByMoney);
    }

    private void OnClick_NotBuyableProduct (GatchaType type, DProdGatcha prod, Action procBuy) {
        // 큐브.
        if (prod.moneyType == TYPE_MONEY.cube) {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.needCube);

            // If the opened popup is not a PanelNeedCube, no callback is wired and nothing is
            // reserved.
            if (null != panel && panel is PanelNeedCube) {
                var needCubePanel = panel as PanelNeedCube;
                needCubePanel.onPurchase = () => {
                    if (type == GatchaType.Solvonor) {
                        purchaseMoneyForSolvonor = true;
                    } else if (type == GatchaType.Pet) {
                        purchaseMoneyForPet = true;
                    }
                };
            }
        }
        // 코인.
        else if (prod.moneyType == TYPE_MONEY.coin) {
            var panel = PopupControl.OpenPopup(TYPE_POPUP.needCoin);

            if (null != panel && panel is PanelNeedCoin) {
                var needCoinPanel = panel as PanelNeedCoin;
                needCoinPanel.Init(prod.price);

                // The coin popup closes only when the product is now affordable, but the
                // reservation is set either way.
                needCoinPanel.onPurchase = () => {
                    if (G.MONEY.IsBuyable(prod)) {
                        needCoinPanel.Close();
                    }

                    // 예약 걸어 놓음.
                    if (type == GatchaType.Solvonor) {
                        purchaseMoneyForSolvonor = true;
                    } else if (type == GatchaType.Pet) {
                        purchaseMoneyForPet = true;
                    }
                };

                // Buying with cubes from the coin popup draws at once when affordable, without a
                // reservation.
                needCoinPanel.onPurchaseByCube = () => {
                    if (G.MONEY.IsBuyable(prod)) {
                        procBuy();
                    }
                };

                needCoinPanel.onPurchaseNeededCube = () => {
                    // Forwards the needed-cube action to the popup's own buy button.
                    needCoinPanel.ClickBtn_Buy();
                };
            }
        }
    }

    private void GatchaSolvonorByMoney() {
        // Purchase tracking runs only on money paths; ticket draws call ProcGatchaSolvonor
        // directly.
        AnalyticService.impl.TrackBuy("GATCHA_CAR", 1, string.Empty);

        ProcGatchaSolvonor();
    }

    private void ProcGatchaSolvonor() {
        PopupControl.ToggleMiniLoadingPopup(true);

        // Set before the request so the result handler reports the right draw.
        gatchaType = GatchaType.Solvonor;
        DRequestParam param = new DRequestParam();
        // "gt" 1 asks for a solvonor draw, and ProcGatchaPet sends 2 for a pet draw.
        param.Add("gt", 1);
        
        GSApi.impl.BuyGatcha(param, ProcGatchaSolvonor_Complete, ProcGatchaSolvonor_Error);
    }

    private void ProcGatchaSolvonor_Error (TYPE_ERROR_MSG type) {
        PopupControl.ToggleMiniLoadingPopup(false);

        // A failed draw closes the whole panel.
        DestroyWithTween();
    }

    private void ProcGatchaSolvonor_Complete (Dictionary<string, object> json) {
        PopupControl.ToggleMiniLoadingPopup(false);

        AnalyticService.impl.TrackBuyComplete("GATCHA_CAR", 1, string.Empty);

        // Refreshed after the reply because a ticket may have been used.
        SetSolvonorPrice();
        
        // 카드 도감 갱신 이벤트 디스패치.
        var buyInfo = (json["result"] as List<object>)[0] as Dictionary<string, object>;
        G.ED.DispatchEvent(EventCreator.CompleteGatcha_Solvonor(buyInfo));

        var panel = PopupControl.OpenPopup(TYPE_POPUP.carCardpackResult) as PanelResultCardpackBase;
        panel.Init(json["result"] as List<object>, OnSelectGatchaResultSolvonor);
    }

    private void OnSelectGatchaResultSolvonor (int pid) {
        // The panel is destroyed first, then the callback gets the draw type and the picked id.
        DestroyWithoutTween();

        onSelectGatchaResult.Invoke(gatchaType, pid);
    }

    /// <summary>
    /// Same flow as GatchaSolvonorByMoney, with pet tracking and the pet request.
    /// </summary>
    private void GatchaPetByMoney() {
        AnalyticService.impl.TrackBuy("GATCHA_PET", 1, string.Empty);

        ProcGatchaPet();
    }

    private void ProcGatchaPet() {
        PopupControl.ToggleMiniLoadingPopup(true);

        gatchaType = GatchaType.Pet;
        DRequestParam param = new DRequestParam();
        param.Add("gt", 2);
        
        GSApi.impl.BuyGatcha(param, ProcGatchaPet_Complete, ProcGatchaPet_Error);
    }

    private void ProcGatchaPet_Error (TYPE_ERROR_MSG type) {
        PopupControl.ToggleMiniLoadingPopup(false);

        DestroyWithTween();
    }

    /// <summary>
    /// Mirrors ProcGatchaSolvonor_Complete with the pet event and the pet result popup.
    /// </summary>
    private void ProcGatchaPet_Complete (Dictionary<string, object> json) {
        PopupControl.ToggleMiniLoadingPopup(false);

        AnalyticService.impl.TrackBuyComplete("GATCHA_PET", 1, string.Empty);
        
        SetPetPrice();

        // 카드 도감 갱신 이벤트 디스패치.
        var buyInfo = (json["result"] as List<object>)[0] as Dictionary<string, object>;
        G.ED.DispatchEvent(EventCreator.CompleteGatcha_Pet(buyInfo));

        var panel = PopupControl.OpenPopup(TYPE_POPUP.petCardpackResult) as PanelResultCardpackBase;
        panel.Init(json["result"] as List<object>, OnSelectGatchaResultPet);
    }

    private void OnSelectGatchaResultPet (int pid) {
        DestroyWithoutTween();

        onSelectGatchaResult.Invoke(gatchaType, pid);
    }
}

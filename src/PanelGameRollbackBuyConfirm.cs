/*
 * Runs the revive offer shown after a crash. A countdown closes the panel as a decline unless the
 * player revives with an owned revive item, with cube currency, or by watching an ad. The paid and
 * ad paths both end in a server call. Its success invokes the Init callback with
 * TYPE_REVIVE.watch, while Close, the end of the countdown and any server error invoke it with
 * TYPE_REVIVE.none. The callback is cleared before it runs, so it fires once per Init. Shop open
 * and close events are tracked in flags, so a cube purchase made from the need-cube popup can
 * resume the money revive when this panel is shown again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelGameRollbackBuyConfirm : BasePanel
{
    //-----------------------------------------------------------------
    [SerializeField]
    private UIWidget				widAdValid;
    [SerializeField]
    private UIWidget 				widAdInvalid;
    [SerializeField]
    private UILabel               	countLabel;

    [SerializeField]
    private AudioSource				    sfxContinue;

    [SerializeField]
    private GameObject					freeRoot;
    [SerializeField]
    private UILabel						lblFreeCount;	// 보유중인 아이템 수 for Revive

    [SerializeField]
    private GameObject					noFreeRoot;

    [SerializeField]
    private Character3DView			solvonorView;
    /// <summary>
    /// Cached from solvonorView in InitPanel, where it is moved to a random side of the screen.
    /// </summary>
    private Transform				solvonorTransform;
    [SerializeField]
    private UILabel					lblPrice;
    [SerializeField]
    private LabelStyleBuyable		lblCubePriceStyle;
    [SerializeField]
    private UIButton                btnMoney;

    [SerializeField]
    private Transform pivotNoAds;
    //---------------------------------------------------------------
    private readonly int BEGIN_COUNT = 10;
    /// <summary>
    /// Set when the need-cube popup reports a purchase. Show consumes it once both shops are closed
    /// again, then retries the money revive if it is now affordable.
    /// </summary>
    private bool purchaseMoneyForRevive = false;

    /// <summary>
    /// Kept in sync by the shop open and close event handlers, so Show does not resume the revive
    /// while a shop is still over this panel.
    /// </summary>
    private bool openShopCube = false;
    private bool openShopCoin = false;

    /// <summary>
    /// Receives the outcome. Close and Rollback copy it to a local and null the field before
    /// invoking it, so a second Close or Rollback reports nothing more to the caller.
    /// </summary>
    private Action<TYPE_REVIVE> onRollback;

    //---------------------------------------------------------------
    // System
    //---------------------------------------------------------------
    
    public void Init(Action<TYPE_REVIVE> onRollback)
    {
        this.onRollback = onRollback;
    }

    /// <summary>
    /// Every close that is not a revive reports TYPE_REVIVE.none, including the end of the
    /// countdown and both server error handlers.
    /// </summary>
    override public void Close()
    {
        var action = onRollback;
        onRollback = null;
        if(action != null) {
            action( TYPE_REVIVE.none );
        }
        DestroyWithoutTween();
    }

    override public void Show()
    {
        base.Show();

        // The flag is cleared before the affordability check, so a repeated Show cannot start the
        // revive twice. If the balance still falls short, nothing further happens here.
        if(!openShopCoin
            && !openShopCube
            && purchaseMoneyForRevive)
        {
            purchaseMoneyForRevive = false;
            if(G.MONEY.IsBuyable(G.PRICE.retryRevive)) {
                RequestReviveByMoney();
            }
        }
    }

    //---------------------------------------------------------------
    // LifeCycle
    //---------------------------------------------------------------

    override protected void InitPanel()
    {
        // Tween start is deferred, so the button state and the countdown label are set only when
        // StartTweenDelay fires. InitPrice runs before base.InitPanel so the free or paid root is
        // chosen first.
        autoStartTween = false;
        InitPrice();
        base.InitPanel();
        //---------------------
        solvonorTransform = solvonorView.gameObject.transform;
        solvonorView.CreateModel(G.ME.car.mid, false);
        solvonorView.SetAnimation("Crash2");
        //-------------------
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        // Places the car model at a random x between -580 and -380 or between 380 and 580, keeping
        // its y and z, so it stands to one side of the centre.
        if(NGUITools.RandomRange(0,1) == 0) {
            solvonorTransform.localPosition = new Vector3(UnityEngine.Random.Range(-580f,-380f), solvonorTransform.localPosition.y, solvonorTransform.localPosition.z);
        } else {
            solvonorTransform.localPosition = new Vector3(UnityEngine.Random.Range( 380f, 580f), solvonorTransform.localPosition.y, solvonorTransform.localPosition.z);
        }
        // The label shows the cube cost of retryRevive, the same price that IsBuyable checks in
        // Show and OnClick_Play.
        lblCubePriceStyle.Init(lblPrice);
        lblCubePriceStyle.SetData(TYPE_MONEY.cube, G.PRICE.retryRevive.price);
        StartTweenDelay(()=> {
            InitButtons();
            countLabel.text = BEGIN_COUNT.ToString();
        });
    }

    override public void LazyStart()
    {
        base.LazyStart();
        // The countdown starts only here, not in InitPanel.
        StartCount();
    }

    private void OnDestroy()
    {
        // G.ED can be null at this point. The check lets destruction go ahead without removing
        // listeners in that case.
        if(G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_CUBE, OnOpenShopCube);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_CUBE, OnCloseShopCube);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.OPEN_SHOP_COIN, OnOpenShopCoin);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLOSE_SHOP_COIN, OnCloseShopCoin);
        }
    }

    //------------------------------------
    private void InitButtons()
    {

        NGUITools.SetActive(widAdValid.gameObject, false);
        NGUITools.SetActive(widAdInvalid.gameObject, false);

        // A failed ad request is reset so a later WatchAd can request again. Only one of the two
        // ad widgets ends up active.
        if(AdService.impl.IsFailedRequest()) {
            AdService.impl.Reset();
            NGUITools.SetActive(widAdInvalid.gameObject, true);
        } else {
            NGUITools.SetActive(widAdValid.gameObject, true);
        }
    }


    //---------------------------------------------------------------------
    private void StartCount()
    {
        // Started and stopped by method name, so StopCount can halt the same coroutine without
        // holding a reference. A restart counts again from BEGIN_COUNT.
        StartCoroutine( "StartCount_Coroutine" );
    }

    private void StopCount()
    {
        StopCoroutine( "StartCount_Coroutine" );
    }

    private IEnumerator StartCount_Coroutine()
    {
        int _curCount = BEGIN_COUNT;

        // Example: starting at 10, the label shows 10, 9, … 0, one per second with a sound on
        // each, and then Close reports a decline.
        while(0 <= _curCount) {
            sfxContinue.Play();
            countLabel.text = _curCount.ToString();
            _curCount--;
            yield return new WaitForSeconds(1);
        }

        Close();
    }

    //-----------------------------------------------------------------------
    private void InitPrice()
    {
        // Revive - Revive 아이템이 충분하면 그걸로 아니면 무료광고 보여주고 아니면 구입하라고 (현상금/모루)
        NGUITools.SetActive(freeRoot, false);
        NGUITools.SetActive(noFreeRoot, false);

        int _freeCount = G.ME.GetItemCount(TYPE_REWARD.revive);
        if(0 < _freeCount) {
            NGUITools.SetActive(freeRoot, true);
            lblFreeCount.text = _freeCount.ToString();
        } else {
            NGUITools.SetActive(noFreeRoot, true);
        }
    }

    //-----------------------------------------------------------------------
    //-----------------------------------------------------------------------

    public void OnClick_Close()
    {
        StopCount();
        Close();
    }

    //-----------------------------------------------------------------------
    public void OnClick_Play()
    {
        // The countdown is stopped first. Priority goes to an owned revive item, then to the cube
        // balance, then to the need-cube popup.
        StopCount();
        if(G.ME.GetItemCount(TYPE_REWARD.revive) > 0) {
            // 아이템 있으면....아이템사용
            ProcBuy();
        } else if( G.MONEY.IsBuyable(G.PRICE.retryRevive) ) {
            // 현상금 있으면....현상금 소비모드
            RequestReviveByMoney();
        } else {
            var _panel = PopupControl.OpenPopup(TYPE_POPUP.needCube);

            // If the popup could not be opened, the countdown resumes at once.
            if(_panel == null) {
                StartCount();
                return;
            }

            // PanelNeedCube gets two separate callbacks. Closing it resumes the countdown, while a
            // purchase only sets purchaseMoneyForRevive so Show can finish the revive later. Any
            // other popup type resumes the countdown through OnClosePanel.
            if(_panel is PanelNeedCube) {
                var _needCubePanel = _panel as PanelNeedCube;
                _needCubePanel.onClickClose = () => {
                    StartCount();
                };
                _needCubePanel.onPurchase = () => {
                    purchaseMoneyForRevive = true;
                };
                return;
            }

            _panel.OnClosePanel = () => {
                StartCount();
            };
        }
    }

    //-----------------------------------------------------------------------
    public void OnClick_Watch()
    {
        StopCount();
        ProcWatch();
    }

    //----------------------------------------------------------------
    private void RequestReviveByMoney()
    {
        // Only the money path logs a buy event, since the item path calls ProcBuy directly. Both
        // paths log a use on success.
        AnalyticService.impl.TrackBuy("REVIVE", 1, G.stageId.ToString());
        ProcBuy();
    }

    private void ProcBuy()
    {
        // The loading popup stays up until one of the two server callbacks hides it.
        PopupControl.ToggleMiniLoadingPopup(true);

        DRequestParam param = new DRequestParam();
        param.Add("stage", G.stageId);

        GSApi.impl.BuyRevive(param, ProcBuy_Complete, ProcBuy_Error);
    }

    private void ProcBuy_Error(TYPE_ERROR_MSG _type)
    {
        // A failed purchase closes the panel, which reports TYPE_REVIVE.none.
        PopupControl.ToggleMiniLoadingPopup(false);
        Close();
    }

    private void ProcBuy_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);

        AnalyticService.impl.TrackUse("REVIVE", 1, G.stageId.ToString());
        Rollback();
    }


    //---------------------------------------------------------------
    // 광고보기
    //---------------------------------------------------------------
    
    private void ProcWatch()
    {
        
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        AnalyticService.impl.TrackWatch("REVIVE", G.stageId.ToString());

        // When no ad is available, the service is reset first and WatchAd is still called.
        var _available = AdService.impl.available;

        if(_available == false)
        {
            AdService.impl.Reset();
        }

        AdService.impl.WatchAd( ProcWatch_Complete );
    }

    //---------------------------------------------------------------
    private void ProcWatch_Complete(AdService.AdResultType _result)
    {
        // The block popup opened in ProcWatch is closed here whatever the result.
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        // Only Success is reported to the server, and only a successful report revives. Error
        // opens the ad error popup, and any other result does nothing further.
        if(_result == AdService.AdResultType.Success) {
            PopupControl.ToggleMiniLoadingPopup(true);

            DRequestParam param = new DRequestParam();
            param.Add("scene", 2);
            param.Add("pcode", G.stageId );

            GSApi.impl.ReportWatchAd(param, ProcClaim_Complete, ProcClaim_Error);
        }

        else if(_result == AdService.AdResultType.Error)
        {
            PopupControl.OpenPopup(TYPE_POPUP.adError);
        }
    }

    //---------------------------------------------------------------
    private void ProcClaim_Error(TYPE_ERROR_MSG _type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // A failed report closes the panel as a decline.
        Close();
    }

    //---------------------------------------------------------------
    private void ProcClaim_Complete(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        AnalyticService.impl.TrackWatchComplete("REVIVE", G.stageId.ToString());
        Rollback();
    }

    public void Rollback()
    {
        // The purchase path and the ad path both end here and report TYPE_REVIVE.watch. The
        // callback is cleared first, as in Close.
        var action = onRollback;
        onRollback = null;
        if(action != null) {
            action( TYPE_REVIVE.watch );
        }
        DestroyWithoutTween();
    }

    private void OnOpenShopCube(EUIEvent _e)
    {
        openShopCube = true;
    }

    private void OnCloseShopCube(EUIEvent _e)
    {
        openShopCube = false;
    }

    private void OnOpenShopCoin(EUIEvent _e)
    {
        openShopCoin = true;
    }

    private void OnCloseShopCoin(EUIEvent _e)
    {
        openShopCoin = false;
    }
}

/*
 * Drives the shared ready screen that sits between the lobby and a game mode, and leaves each
 * mode's server calls and game setup to its subclasses. InitPanel wires the buttons and global UI
 * events, sets up the character views and the ad button, runs the subclass hooks, and then sends
 * the ready request. That request's reply is applied once the open tween ends. Start checks the
 * battery, plays the battery-use animation and sends the start request. StartGame runs only when
 * three flags are set: the position tween is done, the scale tween is done, and the start reply
 * has arrived. The ad button's flow snapshots coins, reports the ad to the server and shows
 * adReward.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public abstract class PanelGameReadyBase : BasePanel
{
    [SerializeField] UIButton btnClose;
    /// <summary>
    /// May be null. The start flow can then still be reached through the CLICK_GAME_START_BTN UI
    /// event.
    /// </summary>
    [SerializeField] UIButton btnStart;
    
    [SerializeField] GameObject aniBatteryUse;
    /// <summary>
    /// InitGameReadyActor moves this tween from the battery icon to the start button. Its
    /// onFinished sets isFinishedReadyActPos.
    /// </summary>
    [SerializeField] TweenPosition readyActEndPos;
    /// <summary>
    /// Played forward when the start reply arrives. Its onFinished sets isFinishedReadyActScale.
    /// </summary>
    [SerializeField] TweenScale readyActEndScale;

    [SerializeField] MyCharacter3DView solvonorView;
    [SerializeField] MyPet3DView petView;
    [SerializeField] MyUnitName myUnitName;
    [SerializeField] List<SkillIconControl> skillIconControlList;
    /// <summary>
    /// Optional. Subclasses call InitBooster only after the ready reply has been handled.
    /// </summary>
    [SerializeField] protected BoosterBase booster;
    /// <summary>
    /// When null, the fly animation is skipped and both tween flags are set to true up front.
    /// </summary>
    [SerializeField] LobbyBattery battery;

    [SerializeField] UIButton btnAd;
    [SerializeField] TweenPosition tweenAd;
    [SerializeField] UITexture[] listAdTexture;
    [SerializeField] GameObject cube;
    [SerializeField] Transform coin;

    /// <summary>
    /// Set by each subclass in InitBatteryPopupType. PrepareStartGame opens this popup when
    /// CheckBattery fails.
    /// </summary>
    protected TYPE_POPUP batteryPopupType;
    /// <summary>
    /// This flag and the two after it are the join condition checked by CheckReadyActEnd.
    /// </summary>
    bool isFinishedReadyActPos;
    bool isFinishedReadyActScale;
    bool isFinishedReadyActRequest;
    /// <summary>
    /// Parsed from the first entry of "lucky" in the ready reply and shown after a rewarded ad.
    /// </summary>
    DReward adReward;
    /// <summary>
    /// Coin count taken just before the ad is reported. Both ad reward handlers use it to resync
    /// the booster's coins.
    /// </summary>
    int coinBeforeRequestAdReward;

    //------------------------------------------------------------------------------------
    protected abstract void InitGameMode();
    /// <summary>
    /// Must assign batteryPopupType.
    /// </summary>
    protected abstract void InitBatteryPopupType();
    /// <summary>
    /// Implementations pass RequestGameReady_Completed and RequestGameReady_Failed as the
    /// callbacks.
    /// </summary>
    protected abstract void RequestGameReady();
    /// <summary>
    /// Implementations pass RequestGameStart_Completed and RequestGameStart_Failed as the
    /// callbacks.
    /// </summary>
    protected abstract void RequestGameStart();
    /// <summary>
    /// Called from RequestGameStart_Completed before the scale tween starts and before the request
    /// flag is set.
    /// </summary>
    protected abstract void HandleRequestGameStart(Dictionary<string, object> json);
    /// <summary>
    /// Called from CheckReadyActEnd once all three ready flags are true.
    /// </summary>
    protected abstract void StartGame();
    //------------------------------------------------------------------------------------

    protected virtual void OnDestroy()
    {
        // Listener removal is skipped when the global event dispatcher is already null.
        if (G.ED == null)
            return;

        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_CLOSE, OnUIEvent_ClickClose);
        G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_START_BTN, OnUIEvent_ClickStart);
    }

    /// <summary>
    /// Listeners are removed both here and in OnDestroy, so closing stops the UI events before the
    /// object is destroyed.
    /// </summary>
    public override void Close()
    {
        if (G.ED != null)
        {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_CLOSE, OnUIEvent_ClickClose);
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_START_BTN, OnUIEvent_ClickStart);
        }

        if (booster != null)
            booster.Clear();

        DestroyWithTween();
    }

    protected override void InitPanel()
    {
        // The open tween is started explicitly by StartTweenDelay at the end of setup instead.
        autoStartTween = false;
        EventDelegate.Set(btnClose.onClick, OnClick_Close);

        if (btnStart != null)
            EventDelegate.Set(btnStart.onClick, OnClick_Start);
        

        // The scale tween is subscribed only when the position tween exists.
        if (readyActEndPos != null)
        {
            EventDelegate.Set(readyActEndPos.onFinished, OnReadyActEnd_Pos);
            EventDelegate.Set(readyActEndScale.onFinished, OnReadyActEnd_Scale);
        }

        // These global UI events call the same handlers as the close and start buttons.
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_READY_BTN_CLOSE, OnUIEvent_ClickClose);
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CLICK_GAME_START_BTN, OnUIEvent_ClickStart);

        InitCharacter();
        InitAdButton();

        // Order matters. The subclass hooks run before InitBattery, which reads the overridable
        // GetBatteryType.
        InitGameMode();
        InitBatteryPopupType();
        InitBattery();

        // Sent before the open tween starts. RequestGameReady_Completed waits for the tween
        // through DoAfterTweenCompleted.
        RequestGameReady();

        base.InitPanel();
        StartTweenDelay(() => {});
    }

    public override void LazyStart()
    {
        base.LazyStart();
        // OnShow runs after the base LazyStart. The race subclasses override it to dispatch an
        // event.
        OnShow();
    }

    protected virtual void OnShow()
    {
    }

    void InitCharacter()
    {
        solvonorView.Init();
        petView.Init();
        myUnitName.Init();

        if (!skillIconControlList.IsNullOrEmpty())
        {
            for (int i = 0; i < skillIconControlList.Count; i++)
            {
                skillIconControlList[i].Init();
            }
        }
    }

    void InitAdButton()
    {
        // With no textures, the whole ad-button setup is skipped and btnAd is left as it is.
        if (listAdTexture.IsNullOrEmpty())
            return;

        for (int i = 0; i < listAdTexture.Length; i++)
        {
            listAdTexture[i].gameObject.SetActive(false);
        }
        // Random.Range with int arguments excludes the maximum, so the index is 0 to 5.
        listAdTexture[Random.Range(0, 6)].gameObject.SetActive(true);

        // The button is hidden below stage 17, or when the player already has at least one of each
        // of booster1 to booster3. For example, at stage 20 with zero booster3, the code moves on
        // to the ad service check.
        if (G.ME.lastUnlockStageID < 17 || (G.ME.GetItemCount(TYPE_REWARD.booster1) > 0 && G.ME.GetItemCount(TYPE_REWARD.booster2) > 0 && G.ME.GetItemCount(TYPE_REWARD.booster3) > 0))
        {
            btnAd.gameObject.SetActive(false);
        }
        else
        {
            // A failed ad request also hides the button, and no click handler is set.
            if (AdService.impl.IsFailedRequest())
            {
                btnAd.gameObject.SetActive(false);
                return;
            }

            // The attention tween restarts from its beginning on every setup.
            tweenAd.ResetToBeginning();
            tweenAd.PlayForward();
            btnAd.gameObject.SetActive(true);
            EventDelegate.Set(btnAd.onClick, OnClick_Ad);
        }
    }

    void InitBattery()
    {
        if(battery == null)
            return;

        battery.SetBatteryType(GetBatteryType());
    }

    protected virtual TYPE_BATTERY GetBatteryType()
    {
        return TYPE_BATTERY.normal;
    }

	protected virtual bool CheckBattery()
	{
		// Checks the count for the global G.batteryType, not GetBatteryType. Pvp2B overrides this
		// to skip the check.
		return G.BATTERY.GetCount(G.batteryType) > 0;
	}

    /// <summary>
    /// The error type is ignored. Any ready failure drops the loading popup and removes the panel
    /// without a tween.
    /// </summary>
    protected void RequestGameReady_Failed(TYPE_ERROR_MSG type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithoutTween();
    }

    protected void RequestGameReady_Completed(Dictionary<string, object> json)
    {
        // Success is applied only after the open tween has completed.
        DoAfterTweenCompleted(() =>
        {
            PopupControl.ToggleMiniLoadingPopup(false);
            HandleRequestGameReady(json);
        });
    }

    protected virtual void HandleRequestGameReady(Dictionary<string, object> json)
    {
        // "lucky" is optional and only its first element is read. A missing or empty list leaves
        // adReward unchanged.
        if (json.Has("lucky"))
        {
            var data = json["lucky"] as List<object>;
            if(!data.IsNullOrEmpty())
            {
                adReward = new DReward(data[0] as Dictionary<string, object>);
            }
        }
    }

    protected void InitBooster()
    {
        if (booster == null)
            return;

        booster.Init();
    }

    protected virtual void PrepareStartGame()
    {
        // Without battery, only the popup opens. No animation runs and no request is sent.
        if (!CheckBattery())
        {
            PopupControl.OpenPopup(batteryPopupType);
            return;
        }

        // The animation starts before the request, so both run at once, and CheckReadyActEnd joins
        // them.
        ActGameReady();
        RequestGameStart();
    }

    protected virtual void ActGameReady()
    {
        InitGameReadyActor();
        NGUITools.SetActive(aniBatteryUse.gameObject, true);
    }

    void InitGameReadyActor()
    {
        // Without a battery there is no fly animation, so StartGame then waits only on the start
        // reply.
        if (battery == null)
        {
            this.isFinishedReadyActPos = true;
            this.isFinishedReadyActScale = true;
            return;
        }

        // Both world positions are converted into the tween's parent space, because from, to and
        // localPosition are local. The actor is snapped to the start point.
        Vector3 battery_ = readyActEndPos.transform.parent.InverseTransformPoint(battery.GetIconWorldPos());  
        Vector3 btnStart_ = readyActEndPos.transform.parent.InverseTransformPoint(btnStart.transform.position);  

        readyActEndPos.transform.localPosition = battery_;
        readyActEndPos.from = battery_;
        readyActEndPos.to = btnStart_;
    }

    protected void RequestGameStart_Failed(TYPE_ERROR_MSG type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        DestroyWithoutTween();
    }

    protected void RequestGameStart_Completed(Dictionary<string, object> json)
    {
        // The block screen stops input until CheckReadyActEnd closes it.
        PopupControl.ToggleMiniLoadingPopup(false);
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        HandleRequestGameStart(json);

        if(readyActEndScale != null)
        {
            readyActEndScale.PlayForward();
        }

        isFinishedReadyActRequest = true;
        CheckReadyActEnd();
    }
    
    //--------------------------------------------------------------------------------
    void OnReadyActEnd_Pos()
    {
        isFinishedReadyActPos = true;
        CheckReadyActEnd();
    }

    void OnReadyActEnd_Scale()
    {
        isFinishedReadyActScale = true;
        CheckReadyActEnd();
    }

    void CheckReadyActEnd()
    {
        // Whichever of the three events finishes last triggers the start. For example, if the
        // reply arrives while the position tween is still moving, this first call does nothing,
        // and OnReadyActEnd_Pos later passes the check.
        if( (isFinishedReadyActPos == true) 
            & (isFinishedReadyActScale == true) 
            & (isFinishedReadyActRequest == true))
        {
            PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);
            // Saved booster data is cleared just before the game starts.
            if (booster != null) booster.ClearSaveData();

            StartGame();
        }
    }
    //--------------------------------------------------------------------------------

    void OnUIEvent_ClickClose(EUIEvent e)
    {
        OnClick_Close();
    }
    void OnUIEvent_ClickStart(EUIEvent e)
    {
        OnClick_Start();
    }

    void OnClick_Close()
    {
        Close();
    }

    void OnClick_Start()
    {
        PrepareStartGame();
    }

    void OnClick_Ad()
    {
        WatchAd();
    }

    void WatchAd()
    {
        // Blocks input while the ad plays. WatchAd_AdFinished closes the block screen.
        PopupControl.OpenBlockPopup(TYPE_BLOCK_SCREEN.normal);

        AnalyticService.impl.TrackWatch("ready", string.Empty);

        if (!AdService.impl.available)
        {
            // The ad service is reset when unavailable, before the watch is attempted.
            AdService.impl.Reset();
        }
        AdService.impl.WatchAd(WatchAd_AdFinished);
    }

    void WatchAd_AdFinished(AdService.AdResultType result)
    {
        PopupControl.CloseBlockPopup(TYPE_BLOCK_SCREEN.normal);

        // Results other than Success or Error, such as a skip, only close the block screen.
        if (result == AdService.AdResultType.Success)
        {
            PopupControl.ToggleMiniLoadingPopup(true);

            // Snapshot taken before the server can change the coin count.
            coinBeforeRequestAdReward = G.MONEY.coin;

            DRequestParam param = new DRequestParam();
            param.Add("scene", 11);
            GSApi.impl.ReportWatchAd(param, WatchAd_RequestRewardCompleted, WatchAd_RequestRewardFailed);
        }
        else if (result == AdService.AdResultType.Error)
        {
            PopupControl.OpenPopup(TYPE_POPUP.adError);
        }
    }

    void WatchAd_RequestRewardFailed(TYPE_ERROR_MSG type)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        // On failure, the booster's coin value is restored from the snapshot and redrawn.
        booster.SyncCoin(coinBeforeRequestAdReward);
        booster.Refresh();
    }

    void WatchAd_RequestRewardCompleted(Dictionary<string, object> _json)
    {
        PopupControl.ToggleMiniLoadingPopup(false);
        AnalyticService.impl.TrackWatchComplete("ready", string.Empty);

        // Once the reward is granted, the ad button is hidden for the rest of this panel's life.
        btnAd.gameObject.SetActive(false);
        PanelAdRewardConfirm panel = PopupControl.OpenPopup(TYPE_POPUP.adRewardConfirm) as PanelAdRewardConfirm;
        // Runs when the confirm panel closes. It resyncs coins from the snapshot, clears the
        // booster, adds the reward type's amount and redraws. The callback is assigned before
        // Init.
        panel.OnClosePanel = delegate
        {
            booster.SyncCoin(coinBeforeRequestAdReward);
            booster.Clear();
            booster.UpdateAmount(adReward.type);
            booster.Refresh();
        };
        panel.Init(adReward);
    }
}

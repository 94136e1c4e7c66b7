/*
 * Base in-game HUD that connects the lap, energy, score and control widgets to the GameModeBase
 * passed to Init, and forwards score, combo, alert and battery effects to its fx controller. Init
 * must run first, because it stores the game reference that every handler uses and registers the
 * event listeners. UpdateStatus refreshes the lap and energy display when called. Pausing opens a
 * pause panel chosen by game mode and tracks it in ctlPause. When that panel closes, the run
 * either ends as an exit or resumes with a game-ready event.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanelGameUiBase : BasePanel
{
    public WidLapTime			lapTime;
    public WidEnergyGauge		energyGauge;
    public WidScoreStatus		scoreStatus;
    public WidCoinStatus		coinStatus;
    public BtnJump				btnJump;
    public BtnSkill				btnSkill;
    //
    public UIWidget				widAlertBase;
    //
    public UIWidget				widComboMessageBase;
    public UIWidget				widComboScoreBase;
    //
    //---------------------------------------------------
    protected GameModeBase 			ctlGame;
    protected List<ItemEffectAlerts> ctlAlerts;
    protected PanelGamePauseBase	ctlPause;
    //-------------------------------------
    private bool startFinishAttackToBoss;

    /// <summary>
    /// True while a pause panel is open. OpenPausePanel sets ctlPause and OpenPausePanel_Close
    /// clears it.
    /// </summary>
    public bool isOpenedPausePanel
    {
        get { return ctlPause != null; }
    }

    //---------------------------------------------------
    // 구현체에서 구현해야 하는 부분
    public virtual void Init(GameModeBase _ctlGame)
    {
        ctlGame = _ctlGame;

        btnJump.Init(ctlGame);

        ctlAlerts = new List<ItemEffectAlerts>();

        // Charge and damage both arrive as EBatteryEvent with a positive amount, and each handler
        // picks the sign.
        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.BATTERY_CHARGE, OnEvent_BatteryIncr);
        G.ED.AddEventListener<EBatteryEvent>(SolvonorEventType.BATTERY_DAMAGE, OnEvent_BatteryDecr);

        G.ED.AddEventListener<EGameEvent>(SolvonorEventType.START_FINISH_ATTACK_TO_BOSS, OnStartFinishAttackToBoss);

    }

	public void ToggleCarControls(bool _b){
		btnJump.Toggle (_b);
		btnSkill.Toggle (_b);
	}

    //-----------------------------------
    public void SpawnComboMessage(int _combo)
    {
        ctlGame.fx.PlayComboMessage( _combo, widComboMessageBase.transform );
    }

    protected int spawnOffsetIdx;
    /// <summary>
    /// Eight positions around the spawn point in the x-z plane, 0.1 apart on each axis, so
    /// consecutive score pops do not overlap.
    /// </summary>
    protected Vector3[] spawnOffset = new Vector3[] {

        new Vector3(-0.1f,0f, 0.1f),
        new Vector3( 0f, 0f, 0.1f),
        new Vector3( 0.1f,0f, 0.1f),
        new Vector3( 0.1f,0f, 0f),
        new Vector3( 0.1f,0f,-0.1f),
        new Vector3( 0f, 0f,-0.1f),
        new Vector3(-0.1f,0,-0.1f),
        new Vector3(-0.1f,0, 0f)
    };


    //-----------------------------------
    public void SpawnNormalScoreMessage(int _score, Vector3 _pos)
    {
        ctlGame.fx.PlayNormalScores(_score, widComboScoreBase.transform, _pos + spawnOffset[spawnOffsetIdx]);

        // The index is shared by all three score spawners. For example, a normal score followed by
        // a big score uses offsets 0 and 1, and after index 7 it wraps to 0.
        spawnOffsetIdx ++;
        if(spawnOffsetIdx == 8)
            spawnOffsetIdx = 0;
    }

    //-----------------------------------
    public void SpawnBigScoreMessage(int _score, Vector3 _pos)
    {
        ctlGame.fx.PlayBigScores(_score, widComboScoreBase.transform, _pos + spawnOffset[spawnOffsetIdx]);

        spawnOffsetIdx ++;
        if(spawnOffsetIdx == 8)
            spawnOffsetIdx = 0;
    }

    //-----------------------------------
    public void SpawnComboScoreMessage(int _score, Vector3 _pos)
    {
        ctlGame.fx.PlayComboScores(_score, widComboScoreBase.transform, _pos + spawnOffset[spawnOffsetIdx]);

        spawnOffsetIdx ++;
        if(spawnOffsetIdx == 8)
            spawnOffsetIdx = 0;
    }


    //-----------------------------------
    public void OnEvent_BatteryIncr(EBatteryEvent _e)
    {
        if(0 < _e.amount) {
            ctlGame.fx.PlayBatteryLoss(_e.amount, widComboScoreBase.transform);

            // The second argument is the change as a fraction of maximum energy: amount 20 with
            // energyMax 100 gives 0.2. Amounts of zero or less are ignored.
            energyGauge.SetCharge(Game.carEnergyPercent, (float)_e.amount / (float)(ctlGame.ctlCar.ctlParam.setting.energyMax * 1f) );
        }
    }

    //-----------------------------------
    public void OnEvent_BatteryDecr(EBatteryEvent _e)
    {
        if(0 < _e.amount) {
            // The popup shows a negative number, but the gauge still gets the positive fraction of
            // maximum energy.
            ctlGame.fx.PlayBatteryLoss(-_e.amount, widComboScoreBase.transform);
            energyGauge.SetDamage(Game.carEnergyPercent, (float)_e.amount / (float)(ctlGame.ctlCar.ctlParam.setting.energyMax * 1f ));
        }
    }

    // 보스로 가며 finish attack시
    private void OnStartFinishAttackToBoss(EGameEvent _e)
    {
        startFinishAttackToBoss = true;
    }

    //--------------------------------------------
    //--------------------------------------------
    private void Update()
    {
        // 게이저 감소하는 부분
        if(Game.isPaused && energyGauge != null) {
            energyGauge.UpdateDecr();
        }
    }

    //-----------------------------------
    public virtual void UpdateStatus()
    {
        // Lap count and time stop updating once the finish attack on the boss starts, or while the
        // lap widget is inactive.
        if( lapTime.gameObject.activeSelf && !startFinishAttackToBoss ) {
            lapTime.UpdateLapCount(ctlGame.mgrLap.currentLap);
            lapTime.UpdateTime(ctlGame.mgrLap.time);
        }

        energyGauge.SetEnergy(Game.carEnergyPercent);
        btnSkill.UpdateStatus();
    }

    //-----------------------------------
    public void ShowItemAlert(TYPE_ITEM _type, float _effDuration)
    {
        ctlGame.fx.ShowItemAlert(_type, widAlertBase.transform, _effDuration);
    }

    //-----------------------------------
    public void HideItemAlert()
    {
        ctlGame.fx.HideItemAlert();
    }

    //---------------------------------------------------------------
    public void ToggleEnergyEmptyAlert(bool _b)
    {
        if(energyGauge != null) {
            energyGauge.ToggleEnergyEmptyAlert(_b);
        }
    }

    //----------------------------------------------------------------
    // Exit Game...
    //----------------------------------------------------------------
    protected bool exitGameClicked = false;

    public void ExitGame()
    {
        // Opens the pause panel and then presses its exit at once. If OnClickPause did nothing, a
        // pause panel that is already open still receives the exit.
        OnClickPause();

        if(ctlPause != null) {
            ctlPause.OnClick_Exit();
        }
    }

    //---------------------------------------------------------------
    // Pause게임 처리
    //---------------------------------------------------------------
    public void OpenPausePanel()
    {
        // Does nothing while a pause panel is already open.
        if(ctlPause != null){ return;}

        Game.isPaused = true;
        exitGameClicked = false;
        G.ED.DispatchEvent<EGameEvent>( EventCreator.GamePauseEvent() );

        // Stage and practice modes share one pause panel and race modes share another, with replay
        // also calling Init(true) on the race panel. Crazy mode has its own panel.
        switch (Game.gameMode)
        {
        case TYPE_GAME_MODE.adventure:
        case TYPE_GAME_MODE.adventureBoss:
        case TYPE_GAME_MODE.mSportsPractice:
            ctlPause = InGamePanelControl.OpenPanel(TYPE_POPUP.gamePauseStage) as PanelGamePauseBase;
            break;

        case TYPE_GAME_MODE.race:
        case TYPE_GAME_MODE.mSportsTournament:
            ctlPause = InGamePanelControl.OpenPanel(TYPE_POPUP.gamePauseRace) as PanelGamePauseBase;
            break;

        case TYPE_GAME_MODE.raceReplay:
            ctlPause = InGamePanelControl.OpenPanel(TYPE_POPUP.gamePauseRace) as PanelGamePauseBase;
            (ctlPause as PanelGamePauseRace).Init(true);
            break;

        case TYPE_GAME_MODE.crazy:
            ctlPause = InGamePanelControl.OpenPanel(TYPE_POPUP.gamePauseCrazy) as PanelGamePauseBase;
            break;
        }

        // The close callback clears ctlPause and chooses between exit and resume.
        ctlPause.OnClosePanel = OpenPausePanel_Close;
    }

    //---------------------------------------------------------------
    public void ClosePausePanel()
    {
        if(ctlPause == null){ return;}

        // Only becamePaused is cleared here. isPaused is left as it is.
        Game.becamePaused = false;

        ctlPause.DestroyWithoutTween();
    }

    //---------------------------------------------------------------
    private void OpenPausePanel_Close()
    {
        ctlPause = null;

        // An exit kills the car with TYPE_GAMEOVER.exit, or dispatches a game-over event at the
        // origin when there is no car. Otherwise play resumes through a game-ready event, unless a
        // tutorial popup is open.
        if(exitGameClicked) {
            if(ctlGame.ctlCar != null) {
                ctlGame.ctlCar.ProcDead( TYPE_GAMEOVER.exit );
            } else {
                G.ED.DispatchEvent<EGameEvent>( EventCreator.GameOverEvent(Vector3.zero, TYPE_GAMEOVER.exit) );
            }
        } else if (!SingletonMB2<InGameTutorialControl>.instance.IsOpen()){
            G.ED.DispatchEvent<EGameEvent>( EventCreator.GameReadyEvent(false) );
        }
    }

    //---------------------------------------------------------------
    public void OnClickPause()
    {
        // Ignored while paused, before the game is ready, or while a tutorial is open.
        if(Game.isPaused || ctlGame.ready == false){ return;}
        if(SingletonMB2<InGameTutorialControl>.instance.IsOpen()){ return; }

        OpenPausePanel();
    }

    //---------------------------------------------------------------
    public void OnClickExit(GameObject _go)
    {
        // OpenPausePanel_Close reads this flag when the pause panel closes.
        exitGameClicked = true;
        ctlPause.DestroyWithoutTween();
    }
}

/*
 * Runs one adventure stage from setup to result. InitScene subscribes to game and UI events and
 * sends start analytics. InitControls builds the score and mission managers, spawns the player's
 * car at the track's start sign, opens the stage UI and then the loading panel, sometimes after a
 * preload. StartGame starts the car and track once the car is loaded, and UpdateGame keeps the
 * total-time mission value current. Clear and failure both fill Game.result, send analytics and
 * stop recording, then wait for a server reply before opening a result panel, whose opening
 * triggers teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ゲーム本体（ステージ）
/// </summary>
public class GameModeStage : GameModeBase
{
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		sceneType = TYPE_SCENE.GameAdventure;
		// 初期化処理
		this.InitOnAwake(TYPE_GAME_MODE.adventure);
	}

	/// <summary>
	/// ゲーム用シーン初期化
	/// </summary>
	protected override void InitScene()
	{
		// 通知を受ける設定
		base.InitScene();
		// The four game events and the popup event are all handled on this instance.
		// END_OPENING_WHOLE_POPUP drives the teardown in OnEndOpeningWholePopup once a result
		// panel has opened.
		G.ED.AddEventListener<EGameEvent>( SolvonorEventType.GAME_OVER, this.OnEvent_GameOver );
		G.ED.AddEventListener<EGameEvent>( SolvonorEventType.BATTERY_REVIVE, this.OnEvent_BatteryRevive );
		G.ED.AddEventListener<EGameEvent>( SolvonorEventType.REVIVE, this.OnEvent_Revive );
		G.ED.AddEventListener<EGameEvent>( SolvonorEventType.GAME_END, this.OnEvent_GameEnd );
		G.ED.AddEventListener<EUIEvent>( SolvonorEventType.END_OPENING_WHOLE_POPUP, OnEndOpeningWholePopup );
		InitGameScene();

		// ステージゲーム開始をAnalyticsServiceに伝える
		AnalyticService.impl.TrackAdventurePlaying(G.LOBBY_ADV.stage.id);

		// AnalyticsService Key1のゲーム内での使用数をトラッキングする
		AnalyticService.impl.TrackUse("KEY_1", 1, G.stageId.ToString());

		// AnalyticsService Booster1, Booster2, Booster3のゲーム内での使用数をトラッキングする
		string resourceKey = string.Format("ADV_{0}", G.LOBBY_ADV.stage.id);
		// Each enabled booster sends one usage record keyed by resourceKey; for example, stage id
		// 12 gives "ADV_12". Boosters that are off send nothing.
		if (Game.useBooster1)
		{
			AnalyticService.impl.TrackUse("BOOSTER_1", 1, resourceKey);
		}
		if (Game.useBooster2)
		{
			AnalyticService.impl.TrackUse("BOOSTER_2", 1, resourceKey);
		}
		if (Game.useBooster3)
		{
			AnalyticService.impl.TrackUse("BOOSTER_3", 1, resourceKey);
		}

		// チュートリアル制御の初期化
		SingletonMB2<InGameTutorialControl>.instance.ResetId();

    // チュートリアルステージの場合はフォーカス座標制御を生成
    if ( InGameTutorialFocusPosControl.IsTutorialStage() )
    {
      // Only tutorial stages get the focus control. Create runs its Awake, which registers the
      // focus listeners and caches the cameras, before Init is called.
      TutorialFocusPosControlBase<InGameTutorialFocusPosControl>.Create().Init();
    }
	}

	/// <summary>
	/// プレイヤー端末で動くGameModeのみに呼ばれる。Init()よりあとに呼び出されるが、プレイヤーの車はこちらでロード
	/// </summary>
	protected override void InitControls()
	{
		// 各マネージャ/ユーティリティー初期化
		base.InitControls();
		// UpdateGame, OnEvent_GameEnd, OnClear and ProcDead all read these managers, so they have
		// to exist before play starts.
		this.mgrScore = new ScoreManager(this);
		this.mgrScore.Init();
		this.mgrMission = new MissionManager(this);
		this.mgrMission.Init( G.LOBBY_ADV.stage.mission );

		//　車両発生 位置調整
		var objCar = ResourceAssetService.CreateGameObject(null, PrefabUtil.GetCarModel( G.ME.car.mid, TYPE_CP_MODEL.actor),
																					 AssetBundleSettings.instance.GetCarBundleName(G.ME.car.mid) );
		objCar.transform.position = mgrTrack.startSignTransform.position;
		objCar.transform.rotation = Quaternion.identity;
		objCar.name = "Car";
		this.ctlCar = objCar.GetComponent<CarActor>();
		this.ctlCar.Init(this, mgrTrack.startSignTransform, G.ME);

		// ゲーム画面情報初期化
		this.ctlBaseUI = PopupControl.OpenPopup(TYPE_POPUP.gameUiStage, GameObject.Find("_GamePlayUI")) as PanelGameUiBase;
		// Both LazyInit and the skill button read the car's energy and active ability, so ctlCar
		// must be initialised before these calls.
		this.ctlBaseUI.Init(this);
		(this.ctlBaseUI as PanelGameUiStage).LazyInit(this.ctlCar.ctlParam.energy.remains, this.ctlCar.ctlParam.setting.energyMax);
		this.ctlBaseUI.btnSkill.Init(this, this.ctlCar.mgrAbility.activeAbility);

		// 車両のルートパス管理を生成
		this.ctlCar.CreateRoadPathManager( this.roadPath );

		// ロード開始
		if (UserStorage.Setting.preload && null != ResourcePreLoader.Get())
		{
			// プリロードでロードシーン開く
			ResourcePreLoader.Get().Load(GetPreloadingTarget(), InitControls_OpenLoading);
		} else {
			// ロードシーン開く
			InitControls_OpenLoading();
		};
	}

	/// <summary>
	/// Reached either directly or as the preloader's completion callback. OnClosePanel is set
	/// before CloseAfterForSeconds so that InitControls_End runs when the loading panel closes. The
	/// stage is then marked loaded and any loading popup is force-closed.
	/// </summary>
	private void InitControls_OpenLoading()
	{
		this.ctlStageLoading = PopupControl.OpenPopup(TYPE_POPUP.gameLoadingStage, GameObject.Find("_GamePlayUI")) as PanelGameLoadingBase;
		this.ctlStageLoading.OnClosePanel = InitControls_End;
		this.ctlStageLoading.CloseAfterForSeconds();

		// ロード完了
		SetStageLoadCompleted();

		// ロードポップアップ強制Close
		PopupControl.CloseLoadingPopup();
	}

	/// <summary>
	/// ゲーム開始
	/// </summary>
	/// <returns>The game.</returns>
	protected override bool StartGame()
	{
		if (this.isStarted)
		{
			return true;
		}
		// Returning false means the start has not happened yet. This holds until the car object
		// exists and reports isLoaded; repeated calls after a successful start return true without
		// restarting.
		if( this.ctlCar == null || this.ctlCar.isLoaded == false )
		{
			// まだプレイヤーがロードできてないからキャンセル
			return false;
		}

		// プレイヤー
		this.ctlCar.StartRace( this.roadPath, Game.gameMode );

		// トラック
		this.mgrTrack.StartRace();

		// フラグセット
		this.isStarted = true;
		return true;
	}
	
	/// <summary>
	/// 毎Update時に
	/// </summary>
	/// <returns></returns>
	protected override void UpdateGame() 
	{
		// 時間
		int iMissionMiniTime = Mathf.RoundToInt( this.mgrLap.time );
		// Time is rounded here but floored in OnEvent_GameEnd, so 12.6 s shows as 13 during play
		// and is recorded as 12 at the end.
		this.mgrMission.TrackMissionScore( TYPE_ADVENTURE_MISSION.timeTotal, METHOD_MISSION_SCORE.reset, iMissionMiniTime);
	}

	/// <summary>
	/// ゲーム終了時に呼ばれるメソッド
	/// </summary>
	void OnEvent_GameEnd(EGameEvent e)
	{
		// 時間の記録
		int value = Mathf.FloorToInt( this.mgrLap.time );
		this.mgrMission.TrackMissionScore( TYPE_ADVENTURE_MISSION.timeTotal, METHOD_MISSION_SCORE.reset, value );

		// 残りハート数を記録（最大3）
		int num = Mathf.Min(3, Mathf.RoundToInt(this.ctlCar.ctlParam.energy.remains / 2) );
		// Energy is halved and rounded to hearts, capped at 3. For example, remains 5 gives 2 and
		// remains 7 gives 3.
		this.mgrMission.TrackMissionScore( TYPE_ADVENTURE_MISSION.heartRemain, METHOD_MISSION_SCORE.reset, num );

		// 車を止める
		this.ctlCar.OnGameOver(true);

		// エネルギーが残っていればクリアー
		if (this.ctlCar.ctlParam.energy.remains > 0)
		{
			// With no energy left, the car is stopped and the mission values are recorded, but no
			// clear processing runs from here.
			OnClear();
		}
	}

	/// <summary>
	/// クリア時に呼ばれるメソッド
	/// </summary>
	protected override void OnClear()
	{
		// 基底クラス呼び出し
		base.OnClear();

		// まずはフラグを立てる
		Game.isReady = false; // 操作はもう無理
		this.isClear = true;

		// ゲーム画面の操作ボタン等無効
		this.ctlBaseUI.ToggleCarControls(false);

		// キラキラ演出開始
		this.ctlCar.bodyAnim.ForcePlay( TYPE_CAR_BODY_EXTRA_ANIM.Clear, false );

		// 結果情報
		FinalGameScore final = this.ctlCar.ctlParam.CalcFinalScore( this.mgrScore.score, this.mgrLap.bonusScore, mgrTrack.greatSigns.Count ); 
		// Each of the three threshold checks that follow overwrites star, so the highest threshold
		// met wins. For example, thresholds 100/200/300 with a score of 250 give 2. When no
		// threshold is met, star is not assigned here.
		Game.result.Init( final, this.mgrLap.time, this.mgrScore.coin, this.ctlCar.ctlParam.GetRemainHeartNum() );

		// ミッションを満たしてたら星獲得
		if( final.score >= G.LOBBY_ADV.stage.starMission[0] ) Game.result.star = 1;
		if( final.score >= G.LOBBY_ADV.stage.starMission[1] ) Game.result.star = 2;
		if( final.score >= G.LOBBY_ADV.stage.starMission[2] ) Game.result.star = 3;

		// ミッションの進捗関連
		Game.result.mission = this.mgrMission.result;
		// ログのセーブ
		Game.result.AppendActionLog( this.ctlCar.ctlLogger.Save(true, G.stageId.ToString()) );
		// logCount joins the logger count and the max combo with a comma; for example, 42 and 7
		// give "42,7".
		Game.result.logCount = this.ctlCar.ctlLogger.GetCountEx()+ "," + Game.result.comboMax.ToString();	// カウントとコンボ数

		// ゴースト
		if(this.ctlCar.ghostRec != null && this.ctlCar.ghostRec.isAvailable)
		{
			// ゴーストデータ消去
			this.ctlCar.ghostRec.ClearData();
		}

		// AnalyticsServiceにステージクリアをトラッキングする
		AnalyticService.impl.TrackAdventureClear(G.LOBBY_ADV.stage.id, true, Game.result.score, Mathf.FloorToInt(Game.result.time*1000), Game.result.star, Game.result.mission);

		// 演出開始
		G.DispatchEvent<EGameEvent>( EventCreator.InGameClear() );
		// The clear request is sent before the effects start so its reply can arrive while
		// StartClearGFX plays. The coroutine then polls RequestAdventureClear.response.
		RequestAdventureClear.Request();		// 即リクエストスタート。
		StartCoroutine( StartClearGFX() );
	}

	/// <summary>
	/// クリア演出
	/// </summary>
	IEnumerator StartClearGFX()
	{
		// 演出パネルセット
		this.ctlCamera.SetFollowTarget( null, TYPE_CAMERA_TARGET.actor );
		(PopupControl.OpenPopup(TYPE_POPUP.gameClearShow) as PanelGameClearShow).Init( this.perfectClearChecker.IsPerfectClear() );

		// BGM止める
		SingletonMB<SoundManager>.instance.FadeOutBgm();

		// ファンファーレ
		G.ED.DispatchEvent<EGameEvent>( EventCreator.FireSignResultFanfare() );
		// The clear effects run on fixed delays. The end door plays 0.3 s after the fanfare, and
		// 1.5 s later any recording is stopped with status CLEAR.
		yield return new WaitForSeconds(0.3f);

		// トラックアニメ開始
		mgrTrack.endDoor.PlayAnimation_Slot();

		//ちょっと待ち
    yield return new WaitForSeconds(1.5f);

    if (RecordService.impl.IsRecordStarted())
    {
      RecordService.impl.Stop(new Dictionary<string, object>()
      {
          {"status", "CLEAR"},
          {"chapter", G.LOBBY_ADV.stage.chapterNo},
          {"stage", G.LOBBY_ADV.stage.id},
          {"score", Game.result.score},
          {"combo", Game.result.comboMax},
          {"time", Game.result.time},
      });
    }

		// Checks once per frame until the clear response is set, then opens the result panel with
		// it and ends. While the response stays null, the coroutine keeps waiting.
		while( true )
		{
			yield return new WaitForEndOfFrame();
			if( RequestAdventureClear.response != null )
			{
				(InGamePanelControl.OpenPanel(TYPE_POPUP.gameClearStage) as PanelGameClearAdv).Init( RequestAdventureClear.response );		// レスポンスが来たので結果パネルオープン
				break;
			}
		}
	}

	/// <summary>
	/// ゲームオーバー時に呼ばれるメソッド
	/// </summary>
	protected override void OnDead()
	{
		// ProcDead fills the result synchronously. The fail panel opens only inside the
		// RequestAdventureFail callback, using its retry flag, coin value and json.
		base.OnDead();
		ProcDead();
		RequestAdventureFail.RequestInfo( (bool _success,bool retry, int coin, Dictionary<string,object> json)=>
		{
			(InGamePanelControl.OpenPanel(TYPE_POPUP.gameFailStage) as PanelGameFailStage).Init( retry, coin, json );
		});	
	}

	/// <summary>
	/// ゲームオーバー時の共通処理
	/// </summary>
	private void ProcDead()
	{
		// まずはフラグを立てる
		Game.isReady = false; // 操作はもう無理
		this.isClear = false;

		// ゲーム画面の操作ボタン等無効
		this.ctlBaseUI.ToggleCarControls(false);

		// 結果情報
		FinalGameScore final = this.ctlCar.ctlParam.CalcFinalScore( this.mgrScore.score, this.mgrLap.bonusScore, mgrTrack.greatSigns.Count ); 
		// The result fill, star thresholds, log, ghost and analytics steps match OnClear, except
		// that the logger save and the analytics call get false and the recording stops with
		// status FAIL. Time goes to analytics in whole milliseconds, so 83.4567 s becomes 83456.
		Game.result.Init( final, this.mgrLap.time, this.mgrScore.coin, this.ctlCar.ctlParam.GetRemainHeartNum() );
		// ミッションを満たしてたら星獲得
		if( final.score >= G.LOBBY_ADV.stage.starMission[0] ) Game.result.star = 1;
		if( final.score >= G.LOBBY_ADV.stage.starMission[1] ) Game.result.star = 2;
		if( final.score >= G.LOBBY_ADV.stage.starMission[2] ) Game.result.star = 3;
		// ミッションの進捗関連
		Game.result.mission = this.mgrMission.result;
		// ログのセーブ
		Game.result.AppendActionLog( this.ctlCar.ctlLogger.Save(false, G.stageId.ToString()) );
		Game.result.logCount = this.ctlCar.ctlLogger.GetCountEx()+ "," + Game.result.comboMax.ToString();

		// ゴースト
		if(this.ctlCar.ghostRec != null && this.ctlCar.ghostRec.isAvailable)
		{
			// ゴーストデータ消去
			this.ctlCar.ghostRec.ClearData();
		}

		// AnalyticsServiceにステージ失敗をトラッキングする
		AnalyticService.impl.TrackAdventureClear(G.LOBBY_ADV.stage.id, false, Game.result.score, Mathf.FloorToInt(Game.result.time*1000), Game.result.star, Game.result.mission);

    if (RecordService.impl.IsRecordStarted())
    {
      RecordService.impl.Stop(new Dictionary<string, object>()
      {
          {"status", "FAIL"},
          {"chapter", G.LOBBY_ADV.stage.chapterNo},
          {"stage", G.LOBBY_ADV.stage.id},
          {"score", Game.result.score},
          {"combo", Game.result.comboMax},
          {"time", Game.result.time},
      });
    }
	}

	/// <summary>
	/// 演出回り終わってからの後片付け類
	/// </summary>
	private void OnEndOpeningWholePopup(EUIEvent e)
	{
		// Teardown runs only when a stage clear or fail panel has opened; other popup types are
		// ignored. Tweens are cleared first, then the UI, track and car are destroyed.
		switch (e.popupType)
		{
			case TYPE_POPUP.gameClearStage:
			case TYPE_POPUP.gameFailStage:
			WELVANIXTween.Clear();	// Tween全て終了状態にしておく
			ctlBaseUI.DestroyWithoutTween();
			mgrTrack.DestroyTrack();
			ctlCar.Destroy();
			break;
		}
	}

	/// <summary>
	/// ゲームポーズ中にリトライが押された場合
	/// </summary>
	protected override void OnClick_RetryInPausePanel(EUIEvent e)
	{
		// ゲームを終わらせたことにして、リトライの結果で次の挙動を決める
		OnDead();
	}

	/// <summary>
	/// メニューに戻るが押された時
	/// </summary>
	/// <param name="e">E.</param>
	protected override void OnClick_ExitInGame(EUIEvent e)
	{
		// ゲームを終わらせたことにして、リトライの結果で次の挙動を決める
		OnDead();
	}
}

/*
 * Holds the game's process-wide static state: server and CDN hosts, player data objects,
 * scene-to-scene flags and one-time launch setup. Init is the usual entry point and calls
 * InitUnitySetting only while isFirstInit is still true. InitUnitySetting applies the quality
 * settings and then runs InitOnLaunch, which clears isFirstInit, so platform services, log hooks
 * and localization are wired up once per process. SceneChanger and TG set and clear the bool flags
 * below so the next scene can read them from G.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

public static class G
{
	/// <summary>
	/// The URL builders below put CDN_HOST directly in front of a relative path with no separator,
	/// so CDN_HOST has to end with a slash for the URLs to be well formed.
	/// </summary>
	public static string API_HOST_ROOT = string.Empty;
	public static string API_HOST = string.Empty;
	public static string CDN_HOST = string.Empty;
	public static int TUTORIAL_CAR_PID;

	public static float FONT_LOAD_PROGRESS = 0f;

	public static DMoney MONEY;
	public static DBattery BATTERY;
	public static DFreeAdTickets AD_TICKET;
	public static DBadge BADGE;

	public static DAdventureLobby LOBBY_ADV;
	public static DCrazyLobby LOBBY_CRA;
	public static DRaceLobby LOBBY_RAC;

	public static DVisit VISIT;
	public static DPriceTable PRICE;
	public static DSpin SPIN;

	/// <summary>
	/// Unlike most data fields here, SERVER_TIME and NOTICE are built when the class initializes,
	/// so they are non-null from first access.
	/// </summary>
	public static DServerTime SERVER_TIME = new DServerTime();
	public static DEventList EVENT;
	public static DUserMe ME;
	public static DFriend FRIENDS;

	public static DNoticeList NOTICE = new DNoticeList();

	public static EventDispatcher ED;

	public static List<DPromotionReward> promotionRewards;

	public static int chapterId = 0;
	/// <summary>
	/// TG.IsInGameTutorial reads stageId to decide whether the current stage carries an in-game
	/// tutorial.
	/// </summary>
	public static int stageId = 1;
	public static int curPlayingAdvStage = 0;

	public static TYPE_BATTERY batteryType = TYPE_BATTERY.normal;

	/// <summary>
	/// Cleared by InitOnLaunch, so Init applies Unity settings and launch setup only the first time
	/// it runs.
	/// </summary>
	public static bool isFirstInit = true;
	public static bool isFirstLoaded = true;
	public static bool isFirstAccessRegist = false;

	/// <summary>
	/// SceneChanger sets fromTitle and openNoticeAndEvent, and sets or clears the ready-popup
	/// requests before it loads the lobby; TG clears all four ready-popup requests whenever a
	/// tutorial popup opens.
	/// </summary>
	public static bool fromTitle = false;
	public static bool openNoticeAndEvent = false;
	public static bool showStageChange = false;
	public static bool showStageUnlock = false;
	public static bool openStageReadyPopup = false;
	public static bool openReadyPopupRace2 = false;
	public static bool openReadyPopupRace5 = false;
	public static bool openCrazyReadyPopup = false;
	public static bool openRaceReplay = false;
	public static bool isNewAdvStageOpen = false;
	public static bool isNewAdvChapterOpen = false;
	public static bool isFinalStageCleardFirst = false;
	public static bool isAdvRetry = false;
	public static bool isAdvNextStage = false;
	public static LobbySceneType lobbyBeginType = LobbySceneType.Stage;
	public static int gameEndGatchaType = 0;
	public static DReward advClearReward = null;

	public static bool leagueRestart = false;
	public static bool leagueRewardOpen = false;
	public static RowRaceReward prevLeagueReward = null;
	public static int prevLeagueScore = 0;
	public static int prevLeagueRank = 0;

	public static bool isLockedCSS = false;
	public static bool forceFinishPendingPurchases = false;

	public static WELVANIXAnimation.Type		welvanixAnimType = WELVANIXAnimation.Type.Original;
	public static WELVANIXParticleSystem.Type	welvanixParticleType = WELVANIXParticleSystem.Type.Original;

	public static string mapData = string.Empty;
	public static string[] mapDataList = null;
	public static float gameQuality = UserStorage.QUALITY_HIGH;
	public static DReward monthlyReward = null;

	/// <summary>
	/// Remembers up to ten recent distinct error texts so each one is reported to analytics only
	/// while it is not in that window.
	/// </summary>
	static List<string> logs = new List<string>();

	/// <summary>
	/// Example: GetBundle(3, "cars") returns CDN_HOST followed by "bundle/android/cars_v3".
	/// </summary>
	public static string GetBundle( int version, string bundleFile )
	{
		return string.Format( "{0}bundle/android/{1}_v{2}", CDN_HOST, bundleFile, version );
	}

	public static string GetChapterMap( string mapFile )
	{
		return string.Format( "{0}mapc/{1}.json", CDN_HOST, mapFile );
	}

	public static string GetGameTrack( string mapFile )
	{
		return string.Format( "{0}maps/{1}.json", CDN_HOST, mapFile );
	}

	public static void InitUnitySetting()
	{
		QualitySettings.pixelLightCount		= 0;
		QualitySettings.anisotropicFiltering	= AnisotropicFiltering.Enable;
		QualitySettings.antiAliasing		= 0;
		QualitySettings.shadowCascades		= 0;
		QualitySettings.shadowDistance		= 15;
		QualitySettings.vSyncCount		= 0;

		// vSyncCount is 0 just above, so this 60 frame cap is the one that applies.
		Application.targetFrameRate		= 60;

		RenderSettings.fog = false;

		InitOnLaunch();
	}

	public static void InitOnLaunch()
	{
		// Makes launch setup idempotent, so a second call to InitOnLaunch or InitUnitySetting
		// cannot register the log handlers twice.
		if( !isFirstInit )
			return;

		isFirstInit = false;

		SingletonSO<LanguageSettings>.instance.Init();
		AnalyticService.impl.Init();

		Application.logMessageReceived		+= OnReceivedLogMessage;
		Application.logMessageReceivedThreaded	+= OnReceivedLogMessage;

		Constants.Init();

		// Localization now loads its data through LoadLocalization, which reads the "l10n"
		// streaming asset.
		Localization.loadFunction = LoadLocalization;

		// F: PermissionService - STEP 0
		PermissionService.impl.Init();

		AdService.impl.Init();
		RecordService.impl.Init();
		// The device push id comes back through OnReceivedDevicePushId, which updates the default
		// request parameters.
		NotificationService.impl.Init( OnReceivedDevicePushId );

		// D: ContentDistribution - STEP 0
		CDSettings.config.Init();
	}

	public static void Init()
	{
		// The UI root is initialized before the one-time setup, so it runs on every Init.
		SingletonMB<UIRootManager>.instance.Init();

		if( isFirstInit )
		{
			InitUnitySetting();
		}

		Screen.sleepTimeout = ( int )SleepTimeout.SystemSetting;

		SingletonMB<LightControl>.instance.SetDefaultLight();

		Game.timeScale = 1f;
		Game.becamePaused = false;

		Game.isReady = true;
		Game.isPaused = false;

		// Replaces the QUALITY_HIGH default with the quality the user has stored.
		gameQuality = UserStorage.Setting.gameQuality;
	}

	/// <summary>
	/// Errors and exceptions whose text contains "Stale touch" return before they are logged or
	/// reported; every other error or exception goes on.
	/// </summary>
	static void OnReceivedLogMessage( string condition, string stackTrace, LogType type )
	{
		if( type == LogType.Error || type == LogType.Exception )
		{
			string m = string.Format( "{0}: {1}\n{2}", type, condition, stackTrace );

			if( m.IndexOf( "Stale touch" ) != -1 )
				return;

			// The active scene name is logged just before the message to give it context.
			Debug.LogError( SceneManager.GetActiveScene().name );
			Debug.LogError( m );

			// Example: after eleven distinct errors, the first one drops out of the list, and it
			// is reported again if it recurs.
			if( logs.IndexOf(m) == -1 )
			{
				AnalyticService.impl.RecordCustomException( type.ToString(), condition, stackTrace );

				logs.Add( m );

				if( logs.Count > 10 )
					logs.RemoveAt( 0 );
			}
		}
	}

	static void OnReceivedDevicePushId( string id )
	{
		// Marks the shared default request parameters dirty so the new id is picked up.
		DRequestDefaultParam.PUSH_ID = id;
		DRequestParam.defaultParam.isDirty = true;
	}

	public static bool IsKorea()
	{
		return DeviceService.impl.GetCountryCode( false ) == "KR";
	}

	public static byte[] LoadLocalization( string path )
	{
		return StreamingAssetService.impl.ReadBytes( "l10n", false );
	}

	public static void DispatchEvent<T>( T e )
		where T : EventBase
	{
		// Events dispatched before ED is assigned are dropped without error.
		if( ED != null )
			ED.DispatchEvent( e );
	}
}

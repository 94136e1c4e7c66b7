/*
 * Routes scene switches through ChangeTo for a direct load or ChangeToWithLoading for an async
 * load behind a loading popup. Both clear open popups and EventCreator first, then load the scene
 * name that SceneInfo.GetSceneName resolves from CDSettings.config.scenes. The lobby entry points
 * first set G flags that stay in G for the lobby to read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System;

using SceneName = SceneInfo;

public class SceneChanger
{
	public static void ChangeToSplash()
	{
		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.splash ) );
	}

	public static void ChangeToTitleOrIntro()
	{
		if( UserStorage.Setting.hasSeenIntro )
		{
			ChangeToTitle();
		}
		else
		{
			// The flag is stored before the intro loads, so the intro plays at most once and every
			// later call goes to the title.
			UserStorage.Setting.hasSeenIntro = true;

			ChangeToIntro();
		}
	}

	public static void ChangeToIntro()
	{
		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.introAfterSplash ) );
	}

	public static void ChangeToTitle()
	{
		// Service status is reset to Default before the title scene is loaded.
		GSStatus.impl.ResetServiceStatus( GSStatus.ServiceStatusResetType.Default );

		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.title ) );
	}

	public static void ChangeToCutscene()
	{
		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.introAfterTitle ) );
	}

	public static void ChangeToTutorial()
	{
		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.tutorial ) );
	}

	// title to lobby
	public static void ChangeIntoLobbyFromTitle()
	{
		G.fromTitle			= true;
		G.openNoticeAndEvent		= true;

		// Clearing every ready-popup request here keeps a request left over from an earlier game
		// from firing on the first lobby entry.
		G.openReadyPopupRace5		= false;
		G.openStageReadyPopup		= false;
		G.openCrazyReadyPopup		= false;

		ChangeToWithLoading( SceneName.GetSceneName( CDSettings.config.scenes.lobby ) );
	}

	public static void ChangeIntoLobby( LobbySceneType _lobbyBeginType )
	{
		G.lobbyBeginType = _lobbyBeginType;
		ChangeToWithLoading( SceneName.GetSceneName( CDSettings.config.scenes.lobby ) );
	}

	public static void ChangeIntoLobbyAndOpenReady( TYPE_GAME_MODE _mode )
	{
		G.openNoticeAndEvent		= false;

		G.openReadyPopupRace5		= false;
		G.openStageReadyPopup		= false;
		G.openCrazyReadyPopup		= false;

		// The choice is made on Game.gameMode, not on _mode. Race requests the five-player ready
		// popup, crazy requests the crazy one, and any other mode requests the stage ready popup.
		switch( Game.gameMode )
		{
		case TYPE_GAME_MODE.race:
			G.openReadyPopupRace5 = true;
			ChangeIntoLobby( LobbySceneType.Race );
			break;

		case TYPE_GAME_MODE.crazy:
			G.openCrazyReadyPopup = true;
			ChangeIntoLobby( LobbySceneType.Crazy );
			break;

		default:
			G.openStageReadyPopup = true;
			ChangeIntoLobby( LobbySceneType.Stage );
			break;
		}
	}

	// game to lobby
	public static void ChangeToNextChapter()
	{
		G.openNoticeAndEvent		= false;
		G.openStageReadyPopup		= false;

		ChangeToWithLoading( SceneName.GetSceneName( CDSettings.config.scenes.lobby ) );
	}

	// lobby to game
	public static void ChangeToGameLoading()
	{
		ChangeToWithLoading( SceneName.GetSceneName( CDSettings.config.scenes.gameLoading ) );
	}

	public static void ChangeToStageGame()
	{
		// Boss stages get their own scene; every other adventure stage mode loads gameAdventure.
		if( G.LOBBY_ADV.stage.gameMode == TYPE_GAME_MODE.adventureBoss )
		{
			ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.gameAdventureBoss ) );
		}
		else
		{
			ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.gameAdventure ) );
		}
	}

	public static void ChangeToPvpGame()
	{
		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.gameRace ) );
	}

	public static void ChangeToPvpReplayGame()
	{
		// Replay always runs as race, whatever the mode was before.
		Game.gameMode = TYPE_GAME_MODE.race;
		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.gameRaceReplay ) );
	}

	public static void ChangeToCrazyGame()
	{
		ChangeTo( SceneName.GetSceneName( CDSettings.config.scenes.gameCrazy ) );
	}

	private static void ChangeTo( string _scene )
	{
		PopupControl.Clear();
		EventCreator.Clear();

		// LoadScene is synchronous, so the new scene is already in place when unused assets are
		// released and the GC runs.
		SceneManager.LoadScene( _scene );

		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	private static void ChangeToWithLoading( string _scene )
	{
		PopupControl.Clear();
		// The loading popup is opened after Clear, so it is not removed by it and stays up while
		// the scene loads in the background.
		PopupControl.OpenLoadingPopup();
		EventCreator.Clear();
		SceneManager.LoadSceneAsync( _scene );
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}

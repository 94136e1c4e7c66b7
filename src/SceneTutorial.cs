/*
 * Starts the tutorial stage. Awake initialises globals and asset bundles, then InitScene requests
 * an adventure start for the tutorial stage. On success it loads the stage into the adventure
 * lobby data, saves progress values and switches to game loading; on failure it returns to the
 * title.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneTutorial : BaseScene {

	private void Awake() {
        G.Init();

        this.sceneType = TYPE_SCENE.Tutorial;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		this.CheckAssetBundle(null);
	}
	protected override void InitScene() {
		base.InitScene();
		this.StartTutorial();
	}

	private void StartTutorial()
	{
		PopupControl.ToggleMiniLoadingPopup(true);

		var param = new DRequestParam();
		param.Add("stage", Game.tutorialStageId);
		param.Add("boost", "000");

		GSApi.impl.StartAdventureMode(false,
			param,
			OnSuccess_Request,
			OnError_Request
		);
	}

	private void OnError_Request(TYPE_ERROR_MSG _type) {
		PopupControl.ToggleMiniLoadingPopup(false);

		SceneChanger.ChangeToTitle();
	}

	private void OnSuccess_Request(Dictionary<string, object> _json) {
		PopupControl.ToggleMiniLoadingPopup(false);

		// The adventure lobby holder is created here when still null, because the stage data below
		// is stored in it.
		if (G.LOBBY_ADV == null) {
			G.LOBBY_ADV = new DAdventureLobby();
		}

		G.LOBBY_ADV.InitStage(1);
		G.LOBBY_ADV.stage.UpdateByJson(_json["stage"] as Dictionary<string, object>);

		Game.InitData(G.LOBBY_ADV.stage.map, G.LOBBY_ADV.stage.heart, _json);
		UserStorage.Game.lastPlayedStageId = G.stageId;

		// SAVE
		G.ME.totalStarBeforAdv = G.ME.totalStar;
		G.ME.chapterIdBeforAdv = G.chapterId;
		G.ME.missionClearBeforeAdv = new List<bool>();
		G.ME.missionClearBeforeAdv.Add(G.LOBBY_ADV.stage.mission.isClear);

		Game.gameMode = TYPE_GAME_MODE.adventure;

		SceneChanger.ChangeToGameLoading();
	}
}

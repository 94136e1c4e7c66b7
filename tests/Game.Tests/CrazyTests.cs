using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// Crazy mode through the game's own requests against the server stand-in: the ready and start calls, the clear
// and fail reports (RequestCrazyClear, CrazyFailInfoRequest), the continue purchase and the lobby's chapter list.
[Collection("Engine")]
public class CrazyTests {
	static Dictionary<string, object> Call(Action<Action<Dictionary<string, object>>, Action<TYPE_ERROR_MSG>> api) {
		Dictionary<string, object> got = null;
		bool failed = false;
		api(json => got = json, e => failed = true);
		Assert.True(World.WaitFor(() => got != null || failed, 30));
		return got;
	}

	static DRequestParam Crazy(string boost = null) {
		var p = new DRequestParam();
		p.Add("crazy", G.LOBBY_CRA.id);
		if (boost != null) p.Add("boost", boost);
		return p;
	}

	static void SignIn() {
		World.SignIn();
		Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name.StartsWith("GameMode"), 60));
		Lobby(1);
	}

	static void Lobby(int chapter) {
		var p = new DRequestParam();
		p.Add("crazy", chapter);
		G.LOBBY_CRA.UpdateByJson(Call((ok, err) => GSApi.impl.GetCrazyLobby(p, ok, err))["cra"] as Dictionary<string, object>);
	}

	// One crazy stage as the ready panel starts it and GameModeCrazy reports it; answers the report's reply.
	static Dictionary<string, object> Run(bool clear) {
		G.LOBBY_CRA.UpdateByJson(Call((ok, err) => GSApi.impl.PrepareCrazyMode(Crazy(), ok, err))["stage"] as Dictionary<string, object>);
		var start = Call((ok, err) => GSApi.impl.StartCrazyMode(Crazy("000"), ok, err));
		G.LOBBY_CRA.UpdateByJson(start["stage"] as Dictionary<string, object>);
		Game.InitData(G.LOBBY_CRA.stage.map, G.LOBBY_CRA.stage.heart, start);
		Game.result.Init(new FinalGameScore(), 20f, 5, 3);
		if (!clear) {
			// PanelGameFailCrazy refreshes the lobby's chapter from the fail reply.
			var fail = Call((ok, err) => CrazyFailInfoRequest.Request(ok));
			G.LOBBY_CRA.UpdateByJson(fail["stage"] as Dictionary<string, object>);
			return fail;
		}
		RequestCrazyClear.RequestInfo();
		// The clear panel waits for this clear's own reply, not the one an earlier clear left.
		Assert.Null(RequestCrazyClear.response);
		Assert.True(World.WaitFor(() => RequestCrazyClear.response != null, 30));
		return RequestCrazyClear.response;
	}

	static void ClearStage(int stage) {
		var p = new DRequestParam();
		p.Add("stage", stage);
		p.Add("boost", "000");
		Game.InitData(null, 6, Call((ok, err) => GSApi.impl.StartAdventureMode(false, p, ok, err)));
		var r = new DRequestParam();
		r.Add("tx", Game.txData);
		r.Add("score", 900);
		r.Add("coin", 0);
		Assert.NotNull(Call((ok, err) => GSApi.impl.ReportAdventureModeResult(true, r, ok, err)));
	}

	// Chapter 1: two stages cleared, the third fails and is continued (a cube price, the steps kept), the last
	// two clear it (the clear panel's rule: no next stage after the last, the chapter's reward in cubes); six
	// adventure stars then open chapter 2 in the lobby's list.
	[Fact]
	public void ChapterIsClearedAfterAContinueAndTheNextOpensByStars() {
		World.Isolated(() => {
			var server = World.Start(47661);
			try {
				SignIn();
				Assert.Equal(4, G.LOBBY_CRA.stageLimit);
				Assert.Equal(CrazyChapterState.Lock, G.LOBBY_CRA.GetState(2));
				Run(true);
				Run(true);
				Run(false);
				Assert.Equal(2, G.LOBBY_CRA.stageToClear);
				Assert.Equal(2, G.LOBBY_CRA.lastFailedStage);
				Assert.Equal(3, G.LOBBY_CRA.stage.id);
				int cube = G.MONEY.cube;
				Assert.NotNull(Call((ok, err) => GSApi.impl.BuyRetryCrazyMode(Crazy(), ok, err)));
				Assert.Equal(cube - 5, G.MONEY.cube);
				Run(true);
				Assert.True(G.LOBBY_CRA.stageToClear + 1 < G.LOBBY_CRA.stageLimit);
				Run(true);
				Assert.False(G.LOBBY_CRA.stageToClear + 1 < G.LOBBY_CRA.stageLimit);
				Assert.Equal(cube - 5 + 5, G.MONEY.cube);

				ClearStage(1);
				ClearStage(2);
				Lobby(2);
				Assert.Equal(CrazyChapterState.Clear, G.LOBBY_CRA.GetState(1));
				Assert.Equal(CrazyChapterState.Play, G.LOBBY_CRA.GetState(2));
				Assert.Equal(2, G.LOBBY_CRA.id);
				Assert.Equal(11, G.LOBBY_CRA.stage.id);
			} finally {
				World.Stop(server);
			}
		});
	}

	// A fail after the first stage waits for a continue; a new start that leaves it unanswered begins the chapter again.
	[Fact]
	public void ContinueKeepsTheStepsOnlyForAFailedRun() {
		World.Isolated(() => {
			var server = World.Start(47661);
			try {
				SignIn();
				Run(true);
				Run(false);
				Assert.Equal(1, G.LOBBY_CRA.lastFailedStage);
				Run(true);
				Assert.Equal(0, G.LOBBY_CRA.stageToClear);
			} finally {
				World.Stop(server);
			}
		});
	}

	// From the lobby's crazy map, opened with stage 25 (stages 1-26 cleared): the chest shows the chapter's reward, the
	// chapter list picks the open chapter, the car on the map opens the ready panel, and the run is raced with a tap of
	// the jump button on each turn sign to the end sign; the obstacles it hits take its hearts, the revive offer is
	// bought with cubes and the run goes on; the server keeps the cleared step and the clear panel offers the next stage.
	[Fact]
	public void CrazyStageIsRacedFromTheLobbyToAClear() {
		World.Isolated(() => {
			var server = World.Start(47701);
			try {
				for (int start = 0; start < 2; start++) {
					if (start == 1) {
						server = World.EditState(server, s => World.Cleared(s, 26));
						World.Restart();
					}
					World.SignIn();
					Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name.StartsWith(start == 0 ? "GameMode" : "SceneLobby"), 60));
				}
				Player.Do("wait 5");
				Player.Do("click BtnCrazy");
				Player.Do("wait 2");
				// The chest on the map's last block shows the chapter's reward.
				Player.Do("click P_a00_Btn_CrazyChest");
				Assert.True(World.WaitFor(() => Engine.AllObjects.Any(g => g.name == "PanelCrazyRewardPreview" && g.activeInHierarchy), 10));
				Player.Do("wait 1");
				Player.Do("click PanelCrazyRewardPreview/btnClose");
				Player.Do("wait 1");
				Player.Do("click P_a00_Btn_Crazymap");
				Assert.True(World.WaitFor(() => Engine.AllObjects.Any(g => g.name == "00" && g.activeInHierarchy), 10));
				Player.Do("click wrapContent/00");
				Player.Do("wait 2");
				Player.Do("click " + LobbyCrazyMgr.GetCharacter().name);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelGameReadyCrazy>() != null, 10));
				Player.Do("wait 2");
				Player.Do("click btnStart");
				Assert.True(World.WaitFor(() => { var g = Object.FindObjectOfType<GameModeCrazy>(); return g != null && g.ctlCar != null && g.ctlCar.isReady; }, 90));
				var car = Object.FindObjectOfType<GameModeCrazy>().ctlCar;
				SignBase tapped = null;
				int turns = 0, cube = G.MONEY.cube;
				bool revived = false;
				for (int frame = 0; frame < 900 && car.isReady; frame++) {
					if (!revived && Object.FindObjectOfType<PanelGameRollbackBuyConfirm>() != null) {
						Assert.Equal(0, car.ctlParam.energy.remains);
						Player.Do("click PanelGameRollbackBuyConfirm.OnClick_Play");
						revived = true;
					}
					if (Game.triggeredSign is SignTurn && Game.triggeredSign != tapped) {
						tapped = Game.triggeredSign;
						turns++;
						Player.Do("press BtnJump");
						Player.Do("release BtnJump");
					}
					Player.Do("wait 0.01");
				}
				// The revive puts the car back at the start (the track has no checkpoint), so it takes each turn twice.
				Assert.Equal(4, turns);
				Assert.False(car.isDead);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelGameClearCrazy>() != null, 30));
				Assert.Equal(cube - 5, G.MONEY.cube);
				Assert.Equal(5, Game.result.coin);
				Assert.Equal(5, Convert.ToInt32(RequestCrazyClear.response["coin"]));
				Player.Do("wait 5");
				Assert.Contains(Engine.AllObjects, g => g.name == "btnNextStage" && g.activeInHierarchy);
			} finally {
				World.Stop(server);
			}
		});
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class RaceTests {
	// Calls one of the game's server requests and runs the loop until it answers.
	static Dictionary<string, object> Call(Action<Action<Dictionary<string, object>>, Action<TYPE_ERROR_MSG>> api) {
		Dictionary<string, object> got = null;
		bool failed = false;
		api(json => got = json, e => failed = true);
		Assert.True(World.WaitFor(() => got != null || failed, 30));
		Assert.NotNull(got);
		return got;
	}

	// A 5-car race in league 1 as the ready panel starts it, taken in as the game takes the reply.
	static void StartLeagueRace() {
		var p = new DRequestParam();
		p.Add("league", 1);
		p.Add("boost", "000");
		var init = Call((ok, err) => GSApi.impl.StartRace5Mode(p, ok, err));
		G.LOBBY_RAC.UpdateByJson(init["rac"] as Dictionary<string, object>);
		Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, init);
	}

	// A run recorded by the game's recorder on the lap clock is uploaded with a 5-car result, kept by the server,
	// and uploaded again from a second race against its ghost; the race replay hands back that record's two racers,
	// both replayed by the race replay scene: a ghost passes the recorded turns and ends where and when the run ended.
	[Fact]
	public void RecordedGhostIsReplayedOnTheSamePath() {
		World.Isolated(() => {
			var server = World.Start(47671);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name == "SceneTutorial" || SceneManager.GetActiveScene().name.StartsWith("GameMode"), 60));

				StartLeagueRace();

				Game.gameMode = TYPE_GAME_MODE.race;
				Game.gameRule = CDSettings.GetGameRule(Game.gameMode);
				var lap = new LapManager(null);
				var rec = new GhostRecorder(lap);
				rec.Start();
				rec.AddAction(TYPE_GHOST_ACTION.gameInit, string.Format("{0}|{1}|{2}", G.ME.car.mid, G.ME.pet.mid, Game.map.hash));
				rec.AddAction(TYPE_GHOST_ACTION.gameStart, new WorldEnvironment() + "|" + new CarSetting(true));
				var path = new[] { new Vector3(0f, 0f, 2f), new Vector3(2f, 0f, 2f), new Vector3(2f, 0f, 5f), new Vector3(-1f, 0f, 5f) };
				for (int i = 0; i < path.Length - 1; i++) {
					lap.IncrTime(1f);
					rec.AddAction(TYPE_GHOST_ACTION.actTurn, path[i], string.Format("1.5|{0}|1|{1}|1.5,1.5,0,0,0,1,1.5|1.7,1,5.18", (i + 1) % 4, i));
				}
				lap.IncrTime(0.5f);
				rec.AddAction(TYPE_GHOST_ACTION.gameEnd, path[3]);
				rec.Stop();

				for (int race = 0; race < 2; race++) {
					if (race > 0) StartLeagueRace();
					Game.result.Init(new FinalGameScore(), lap.time, 0, 3);
					Game.result.rank = 1;
					Game.result.ghost = System.Text.Encoding.UTF8.GetBytes(rec.GetGhostData());
					Call((ok, err) => RequestRace5Clear.Request(ok, err));
				}

				var records = Call((ok, err) => GSApi.impl.GetRaceRecords(ok, err));
				var record = (records["records"] as List<object>)[0] as Dictionary<string, object>;
				var rp = new DRequestParam();
				rp.Add("replayType", 1);
				rp.Add("rtid", record["recorded"].ToString());
				var replay = Call((ok, err) => GSApi.impl.GetRaceReplay(rp, ok, err));
				G.LOBBY_RAC.UpdateByJson(replay["rac"] as Dictionary<string, object>);
				Game.InitData(G.LOBBY_RAC.stage.map, G.LOBBY_RAC.stage.heart, replay);
				Assert.Equal(G.ME.car.mid, G.LOBBY_RAC.stage.ghostUsers[0].carMid);
				Game.gameMode = TYPE_GAME_MODE.raceReplay;
				SceneChanger.ChangeToGameLoading();

				Assert.True(World.WaitFor(() => UnityEngine.Object.FindObjectOfType<PanelGameLoadingRaceReplay>() != null, 60));
				World.WaitFor(() => false, 3);
				Player.Do("click PanelGameLoadingRaceReplay.OnClick_Screen");
				CarGhost ghost = null;
				var seen = new List<Vector3>();
				Assert.True(World.WaitFor(() => (ghost = UnityEngine.Object.FindObjectOfType<CarGhost>()) != null && ghost.isReady, 30));
				Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<CarGhost>().Count(g => g.isReady));
				for (int i = 0; i < 400 && !ghost.isFinish; i++) {
					Engine.Frame();
					seen.Add(ghost.compTransform.position);
				}
				Assert.True(ghost.isFinish);
				Assert.Equal(3.5f, ghost.lapTime, 1);
				Assert.Equal(path[3], ghost.compTransform.position);
				foreach (var turn in path.Take(3)) {
					Assert.Contains(seen, pos => Vector3.Distance(pos, turn) < 0.2f);
				}
			} finally {
				World.Stop(server);
			}
		});
	}
	// The lobby's rewardLeague after a weekly restart: a league player is told of the restart and of the past week's
	// rank, score and reward row once a week; the reward popup waits while races are locked.
	[Fact]
	public void LeagueRestartAndRewardAreShownOncePerWeek() {
		World.Isolated(() => {
			var server = World.Start(47671);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name.StartsWith("GameMode"), 60));
				var p = new DRequestParam();
				p.Add("chapter", 1);
				p.Add("crazy", 1);
				var lobby = Call((ok, err) => GSApi.impl.GetGameLobby(p, ok, err));
				lobby["rewardLeague"] = new Dictionary<string, object> { ["new"] = 1, ["reward"] = "120|2|2" };
				var handle = typeof(ChapterInfoRequest).GetMethod("OnSuccess_ChapterInfoRequest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				UserStorage.Game.leaguePlay = true;
				handle.Invoke(new ChapterInfoRequest(), new object[] { lobby });
				Assert.True(G.leagueRestart);
				Assert.True(G.leagueRewardOpen);
				Assert.Equal(2, G.prevLeagueRank);
				Assert.Equal(120, G.prevLeagueScore);
				Assert.NotNull(G.prevLeagueReward);

				// Races locked (stage 15 not cleared): the reward waits, the lobby's schedule goes on.
				bool done = false;
				G.ME.finalClearedStageId = 14;
				var opener = new GameObject("opener").AddComponent<LobbyLeagueRewardOpener>();
				opener.Open(() => done = true);
				Assert.True(done && G.leagueRewardOpen);

				// Races open: the popup shows the row's reward, its close lets the schedule go on, and once shown it
				// is not offered again that week.
				done = false;
				G.ME.finalClearedStageId = 15;
				opener.Open(() => done = true);
				Player.Do("wait 2");
				Assert.StartsWith("20 ", UnityEngine.Object.FindObjectOfType<PanelLeagueReward>().transform.Find("lblAmount").GetComponent<UILabel>().text);
				Player.Do("click PanelLeagueResultInfo/btnClose");
				Assert.True(done);
				handle.Invoke(new ChapterInfoRequest(), new object[] { lobby });
				Assert.False(G.leagueRewardOpen);
			} finally {
				World.Stop(server);
			}
		});
	}

	// A league week ends: the server ranks the score the week's race results earned, grants the RaceRewards row of
	// that rank and restarts the score; the lobby's reply tells the game the past week's rank, score and reward.
	[Fact]
	public void LeagueWeekEndsWithTheRewardOfTheRankEarned() {
		World.Isolated(() => {
			var server = World.Start(47711);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name.StartsWith("GameMode"), 60));
				StartLeagueRace();
				UserStorage.Game.leaguePlay = true;
				Game.result.Init(new FinalGameScore(), 9f, 0, 3);
				Game.result.rank = 2;
				Call((ok, err) => RequestRace5Clear.Request(ok, err));
				Assert.Equal(20, G.ME.racScore);

				// A week later: the server starts again with the race's week behind its clock.
				server = World.EditState(server, s => Regex.Replace(s, "\"RaceWeek\": ([1-9][0-9]*)", m => "\"RaceWeek\": " + (long.Parse(m.Groups[1].Value) - 1)));
				long cube = G.MONEY.cube;
				var q = new DRequestParam();
				q.Add("chapter", 1);
				var lobby = Call((ok, err) => GSApi.impl.GetGameLobby(q, ok, err));
				typeof(ChapterInfoRequest).GetMethod("OnSuccess_ChapterInfoRequest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(new ChapterInfoRequest(), new object[] { lobby });
				Assert.True(G.leagueRestart && G.leagueRewardOpen);
				Assert.Equal(1, G.prevLeagueRank);
				Assert.Equal(20, G.prevLeagueScore);
				Assert.Equal("@RANK_ONE|1", G.prevLeagueReward.nameKey);
				Assert.Equal(cube + G.prevLeagueReward.rewardAmount, G.MONEY.cube);
				Assert.Equal(0, G.ME.racScore);
			} finally {
				World.Stop(server);
			}
		});
	}

	// The race area opens with stage 15: before it the area shows its lock and its 5-car object is no button; after
	// stage 15's clear the lobby shows the race guide, whose first step turns to the open race area and stays, and
	// whose second taps the area's button, which opens the 5-car ready panel with the silver and gold leagues locked.
	[Fact]
	public void RaceAreaOpensWithStage15AndItsGuideOpensTheReadyPanel() {
		World.Isolated(() => {
			var server = World.Start(47721);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name.StartsWith("GameMode"), 60));
				for (int last = 14; last <= 15; last++) {
					int cleared = last;
					server = World.EditState(server, s => World.Cleared(s, cleared));
					World.Restart();
					World.SignIn();
					Assert.True(World.WaitFor(() => UnityEngine.Object.FindObjectOfType<LobbyRaceMgr>() != null, 60));
					Player.Do("wait 3");
					var raceLock = Engine.AllObjects.Single(g => g.name == "Lock" && g.transform.parent.name == "Race");
					var button = GameObject.Find("P_a00_Btn_Pvp5");
					Assert.Equal(cleared < 15, raceLock.activeSelf);
					Assert.Equal(cleared < 15, !button.GetComponents<Component>().Any(c => c is ObjectButton));
				}
				World.CloseLobbyPopups(false);
				PanelGameTutorial guide = null;
				Assert.True(World.WaitFor(() => (guide = UnityEngine.Object.FindObjectsOfType<PanelGameTutorial>().FirstOrDefault(t => t.name == "PanelUITutoStage_0003")) != null, 20));
				Player.Do("click PanelGameTutorial.S_Tuto03_GoRace");
				Player.Do("wait 2");
				Assert.True(Engine.AllObjects.Single(g => g.name == "Race" && g.transform.parent.name == "UI Root").activeSelf);
				Assert.True(guide != null && guide.gameObject.activeInHierarchy);
				Player.Do("click PanelGameTutorial.S_Tuto03_OpenRace");
				Assert.True(World.WaitFor(() => UnityEngine.Object.FindObjectOfType<PanelGameReadyPvp5>() != null, 10));
				Player.Do("wait 2");
				Assert.Equal(2, Engine.AllObjects.Count(g => (g.name == "widLockSilver" || g.name == "widLockGold") && g.activeInHierarchy));
			} finally {
				World.Stop(server);
			}
		});
	}

	// A race that left the player's global rank as it was ends the rank's result act once, so the result moves on one step.
	[Fact]
	public void UnchangedGlobalRankEndsItsResultActOnce() {
		World.Reset();
		var rank = new GameObject("ResultGlobalRank").AddComponent<ResultGlobalRank>();
		rank.Init(100, 100);
		int ended = 0;
		rank.PlayAct(() => ended++);
		Engine.Run(1f);
		Assert.Equal(1, ended);
	}

	// A skip while the rank points count up ends their result act once.
	[Fact]
	public void RankPointSkippedWhileCountingEndsItsResultActOnce() {
		World.Reset();
		var point = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ResultRankPoint"))).GetComponent<ResultRankPoint>();
		point.Init(120, 30);
		int ended = 0;
		point.PlayAct(() => ended++);
		var total = point.transform.Find("totalPointAct").GetComponent<NumberPlusActor>();
		Engine.RunUntil(() => total.GetCurNumber() > 120, 10f);
		Assert.True(total.GetCurNumber() < 150);
		point.SkipAct(() => ended++);
		Engine.Run(2f);
		Assert.Equal(1, ended);
	}

	// A ghost's turn entry carries the movement and jump blocks only where it has them, since its last field is the time.
	[Fact]
	public void GhostTurnEntryReadsOnlyTheBlocksItHas() {
		Assert.Null(new GhostHistory("e|1,0,2|1.5|1|1|2|3.25").moveParam);
		var moved = new GhostHistory("e|1,0,2|1.5|1|1|2|1.5,1.7,0,0,0,1,1.5|3.25");
		Assert.Equal(1.7f, moved.moveParam.speedFinal);
		Assert.Null(moved.jumpParamP);
	}
}

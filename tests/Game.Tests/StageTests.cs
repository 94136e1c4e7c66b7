using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class StageTests {
	// A new account's tutorial stage, raced through the game's own code: the car runs the track, the player taps the
	// jump button in the middle of each turn sign (a great turn) and to jump the obstacles after the first turn, picks
	// up the coins and crosses the end sign; the cone before the first turn costs a heart. At the first turn the
	// stage's action guide holds the race, the jump button under it doing nothing, until the guide's button is tapped,
	// which makes the turn; the message guide before it and the action guide show their texts. The game's clear counts
	// the coins (the stage's coin mission), score, combo, best combo and stars, and its next-stage button takes the
	// player to the lobby, whose first ready panel (stage 2) shows flow guide 1, whose start starts stage 2.
	[Fact]
	public void TutorialStageIsRacedToAClear() {
		World.Isolated(() => {
			var server = World.Start(47621);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => { var g = Object.FindObjectOfType<GameModeStage>(); return g != null && g.ctlCar != null && g.ctlCar.isReady; }, 90));
				var game = Object.FindObjectOfType<GameModeStage>();
				var car = game.ctlCar;
				SignBase tapped = null;
				int turns = 0, guides = 0, lowest = car.ctlParam.energy.remains;
				var messages = new HashSet<string>();
				for (int frame = 0; frame < 900 && car.isReady; frame++) {
					bool guide = SingletonMB2<InGameTutorialControl>.instance.IsOpen();
					var message = Object.FindObjectOfType<PanelTutorialInGameMessage>();
					if (message != null) messages.UnionWith(message.GetComponentsInChildren<UILabel>().Select(l => l.text));
					Vector3 dir = car.ctlParam.move.dir;
					bool blockAhead = turns > 0 && Object.FindObjectsOfType<Obstacle>().Any(o => {
						float ahead = Vector3.Dot(o.transform.position - car.pos, dir);
						return ahead > 0.5f && ahead < 0.68f && (o.transform.position - car.pos - dir * ahead).magnitude < 0.5f;
					});
					// The first turn is left to the action guide whose sign lies ahead on it.
					bool atTurn = Game.triggeredSign is SignTurn && Game.triggeredSign != tapped && (Game.triggeredSign.transform.position - car.pos).magnitude < 0.15f
						&& Object.FindObjectOfType<SignTutorial2>() == null;
					if (atTurn) { tapped = Game.triggeredSign; turns++; }
					if (atTurn || blockAhead && car.isGrounded) {
						Player.Do("press BtnJump");
						Player.Do("release BtnJump");
					}
					if (guide) {
						Vector3 at = car.pos;
						Player.Do("wait 1");
						Assert.True(Game.isPaused && car.pos == at);
						Assert.Contains("Tap the jump button at a turn sign to turn.", Object.FindObjectOfType<PanelTutorialInGameAction>().GetComponentsInChildren<UILabel>().Select(l => l.text));
						Player.Do("click PanelTutorialInGameAction.OnClick_Close");
						guides++;
					}
					lowest = Mathf.Min(lowest, car.ctlParam.energy.remains);
					Player.Do("wait 0.01");
				}
				Assert.Equal(2, turns);
				Assert.Equal(1, guides);
				Assert.Contains("Tap the jump button to jump over cones.", messages);
				Assert.Equal(car.ctlParam.setting.energyMax - EnergyParam.HEART_ONE, lowest);
				Assert.Equal(1, game.mgrScore.combo);
				Assert.False(car.isDead);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelGameClearAdv>() != null, 30));
				Assert.Equal(5, Game.result.coin);
				// The run's counts sent with the clear end in its best combo.
				Assert.EndsWith(",1", Game.result.logCount);
				Assert.True(G.LOBBY_ADV.stage.mission.isClear);
				Assert.True(Game.result.finalScore.score > 0);
				Assert.Equal(G.LOBBY_ADV.stage.starMission.Count(s => s <= Game.result.finalScore.score), Game.result.star);
				Player.Do("wait 6");
				Player.Do("click btnNextStage");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<SceneLobby>() != null, 30));
				// The server keeps the clear: the lobby's map opens the next stage and no further.
				Assert.True(World.WaitFor(() => Usable(2) == true, 30));
				Assert.False(Usable(3));
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelEvent>() != null, 30));
				Player.Do("click PanelEvent.OnClickClose");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelGameTutorial>() != null, 10));
				Player.Do("click PanelGameTutorial.S_Tuto01");
				Assert.True(World.WaitFor(() => Object.FindObjectsOfType<PanelGameTutorial>().Any(t => t.name == "PanelUITutoFlow_0001"), 20));
				Player.Do("click PanelGameTutorial.S_Tuto01_F01_AdvStart");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<GameModeStage>() != null && G.stageId == 2, 60));
			} finally {
				World.Stop(server);
			}
		});
	}

	static bool? Usable(int stage) {
		return Object.FindObjectsOfType<LobbyStageMapBlock>().FirstOrDefault(b => b.StageID == stage && b.GetComponentInParent<CrazyMapBlock>() == null)?.Usable;
	}

	// A run whose hearts run out is a fail, not a clear: the server keeps no clear, offers the retry while a key is
	// left, and the retry starts the stage again, where the back key pauses the race.
	[Fact]
	public void StageRunOutOfHeartsFailsAndIsRetried() {
		World.Isolated(() => {
			var server = World.Start(47621);
			try {
				World.SignIn();
				// The action guide at the first turn is tapped; the revive offer, if the fall brings it, is declined as a
				// player without cubes would.
				Assert.True(World.WaitFor(() => {
					if (SingletonMB2<InGameTutorialControl>.instance.IsOpen()) Player.Do("click PanelTutorialInGameAction.OnClick_Close");
					if (Object.FindObjectOfType<PanelGameRollbackBuyConfirm>() != null) Player.Do("click PanelGameRollbackBuyConfirm.OnClick_Close");
					return Object.FindObjectOfType<PanelGameRetry>() != null;
				}, 150));
				Assert.NotNull(Object.FindObjectOfType<PanelGameFailStage>());
				Assert.Null(Object.FindObjectOfType<PanelGameClearAdv>());
				Assert.Equal(0, Object.FindObjectOfType<GameModeStage>().ctlCar.ctlParam.energy.remains);
				Assert.Equal(0, G.ME.finalClearedStageId);
				Assert.Equal(0, G.LOBBY_ADV.GetStageStar(1));
				Player.Do("click PanelGameRetry.OnClick_Retry");
				Assert.True(World.WaitFor(() => { var g = Object.FindObjectOfType<GameModeStage>(); return g != null && g.ctlCar != null && g.ctlCar.isReady; }, 60));
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<GameModeStage>().ready && !SingletonMB2<InGameTutorialControl>.instance.IsOpen(), 30));
				Player.Do("back");
				Assert.True(Game.isPaused);
			} finally {
				World.Stop(server);
			}
		});
	}

	// The combo grows by one on each first touch of a great action, breaks on any other result unless a combo
	// shield takes the break; the final score adds the hearts left (two energy a heart) and the turn bonus, then
	// scales the whole.
	[Fact]
	public void ComboAndFinalScoreFollowTheRules() {
		World.Reset();
		G.ED = new EventDispatcher();
		var car = new GameObject("car").AddComponent<CarControl>();
		var p = new ParamControl(car) { setting = new CarSetting(true) };
		p.combo = new ComboParam(p);
		p.combo.CalcCombo(2, true);
		p.combo.CalcCombo(2, true);
		p.combo.CalcCombo(2, false);
		Assert.Equal(1, p.combo.count);
		p.combo.CalcCombo(1, true);
		Assert.Equal(-1, p.combo.count);
		p.setting.comboCancelIgnoreCount = 1;
		p.combo.CalcCombo(0, true);
		Assert.Equal(0, p.combo.count);
		Assert.Equal(0, p.setting.comboCancelIgnoreCount);

		Game.scores = new Dictionary<int, DScore> {
			[(int)TYPE_SCORE.heart] = new DScore(new Dictionary<string, object> { ["id"] = (int)TYPE_SCORE.heart, ["sa"] = 100 }),
			[(int)TYPE_SCORE.turnFinal] = new DScore(new Dictionary<string, object> { ["id"] = (int)TYPE_SCORE.turnFinal, ["sa"] = 50 }),
		};
		p.energy = new EnergyParam(p) { remains = 5 };
		p.setting.energyScoreIncr = 0;
		p.setting.finalScoreScaleIncr = 0.2f;
		FinalGameScore s = p.CalcFinalScore(1000, 30, 2);
		Assert.Equal(200, s.heartScore);
		Assert.Equal(1596, s.score);
	}

	// The fever charges after its combos (comboCount); using it starts a cooldown as long as the fever, in
	// which combos are dropped, and after it the count starts again from none.
	[Fact]
	public void FeverRechargesAfterItsCombosButNotInItsCooldown() {
		World.Reset();
		G.ED = new EventDispatcher();
		var car = new GameObject("car").AddComponent<CarActionRecevier>();
		car.gameObject.SetActive(false);
		car.ctlLogger = new ActionLogger();
		car.ctlParam = new ParamControl(car) { setting = new CarSetting(true) };
		car.ctlParam.fever = new FeverParam(car.ctlParam);
		var abilities = new AbilityManager(car);
		abilities.Init((int)TYPE_ABILITY_RECHARGE.comboCount, 3);
		System.Action<int> combos = n => { for (int i = 0; i < n; i++) G.ED.DispatchEvent(EventCreator.ActionComboEvent(Vector3.zero, i + 1)); };
		combos(2);
		Assert.False(abilities.activeAbility.available);
		combos(1);
		Assert.True(abilities.activeAbility.available);
		abilities.activeAbility.Execute();
		Assert.True(car.ctlParam.fever.active);
		combos(3);
		for (int i = 0; i < 90; i++) { Engine.Frame(); abilities.Update(); }
		Assert.False(abilities.activeAbility.available);
		combos(2);
		Assert.False(abilities.activeAbility.available);
		combos(1);
		Assert.True(abilities.activeAbility.available);
	}

	// A boss stage, from the lobby of an account whose stages the game's debug call opened: the car turns at the
	// signs and takes the attack sign to the boss; the boss's health at none is the clear, the clear act opens
	// the clear panel.
	[Fact]
	public void BossStageIsClearedByTheAttackThatEndsTheBoss() {
		World.Isolated(() => {
			var server = World.Start(47691);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<GameModeStage>() != null, 90));
				bool opened = false;
				GSApi.impl.UnlockAllStage(_ => opened = true, null);
				Assert.True(World.WaitFor(() => opened, 30));
				World.Restart();
				World.SignIn();
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelEvent>() != null, 60));
				foreach (string line in new[] { "click PanelEvent.OnClickClose", "wait 2", "click PanelNotice.OnClickClose", "wait 2", "click PanelNotice.OnClickClose", "wait 2", "click btnClose", "wait 2", "click P_SM_StageMapUnit#4", "wait 5", "click btnStart" })
					Player.Do(line);
				Assert.True(World.WaitFor(() => { var g = Object.FindObjectOfType<GameModeStage10>(); return g != null && g.ctlCar != null && g.ctlCar.isReady; }, 60));
				var game = Object.FindObjectOfType<GameModeStage10>();
				Assert.Equal(TYPE_GAME_MODE.adventureBoss, G.LOBBY_ADV.stage.gameMode);
				SignBase tapped = null;
				for (int i = 0; i < 900 && game.ctlCar.isReady; i++) {
					Player.Do("wait 0.03");
					if (Game.triggeredSign != null && Game.triggeredSign != tapped) {
						tapped = Game.triggeredSign;
						Player.Do("press BtnJump");
						Player.Do("release BtnJump");
					}
				}
				Assert.Equal(0, game.mgrTrack.boss.health);
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelGameClearAdv>() != null, 30));
			} finally {
				World.Stop(server);
			}
		});
	}
}

using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScratchStage3 {
	static void Race() {
		var car = Object.FindObjectOfType<GameModeStage>().ctlCar;
		SignBase tapped = null;
		World.WaitFor(() => {
			Vector3 dir = car.ctlParam.move.dir;
			bool blockAhead = Object.FindObjectsOfType<Obstacle>().Any(o => {
				float ahead = Vector3.Dot(o.transform.position - car.pos, dir);
				return ahead > 0.5f && ahead < 1f && (o.transform.position - car.pos - dir * ahead).magnitude < 0.5f;
			});
			if (Game.triggeredSign is SignTurn && Game.triggeredSign != tapped || blockAhead && car.isGrounded) {
				if (Game.triggeredSign is SignTurn) { tapped = Game.triggeredSign; }
				System.Console.WriteLine("TAP at " + Time.time + " " + car.pos);
				Player.Do("press BtnJump");
				Player.Do("release BtnJump");
			}
			return !car.isReady;
		}, 40);
	}

	[Fact]
	public void Stage() {
		World.Isolated(() => {
			World.Reset();
			string data = Path.Combine(Path.GetTempPath(), "stage3-" + System.Guid.NewGuid().ToString("N"));
			foreach (var f in Directory.GetFiles("/work/main/.run-stage3/base", "*", SearchOption.AllDirectories)) {
				string to = data + f.Substring("/work/main/.run-stage3/base".Length);
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
			Launcher.ServerPort = 47621;
			var server = Launcher.StartServer(World.Root, data);
			Launcher.StartGame(World.Root, data);
			try {
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<PanelLogin>() != null, 60));
				Player.Do("click PanelLogin.OnClick_Start");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<SceneLobby>() != null, 60));
				Player.Do("wait 10");
				int stage = int.Parse(System.Environment.GetEnvironmentVariable("STAGE") ?? "2");
				Player.Do("click P_SM_StageMapUnit#" + stage);
				Player.Do("wait 4");
				Player.Do("click PanelGameReadyStage.OnClick_Start");
				Assert.True(World.WaitFor(() => { var g = Object.FindObjectOfType<GameModeStage>(); return g != null && g.ctlCar != null && g.ctlCar.isReady; }, 90));
				Race();
				Player.Do("wait 15");
				Player.Do("screen");
				Player.Do("click btnNextStage");
				Assert.True(World.WaitFor(() => Object.FindObjectOfType<SceneLobby>() != null, 30));
				Player.Do("wait 15");
				Player.Do("screen");
				System.Console.WriteLine("FINAL " + G.ME.finalClearedStageId + " blocks " + string.Join(",", Object.FindObjectsOfType<LobbyStageMapBlock>().Select(b => b.StageID + ":" + b.Usable)));
			} finally {
				server.Kill();
			}
		});
	}
}

using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A second start with the same data signs in to the account and goes to the lobby, whose first-enter schedule
// (chapter info, maps, managers, attendance, notice, web notice, league and tutorial checks) runs to its end; two
// days later the pot holds their coins; a promoted app installed after the player was sent to it pays its reward.
[Collection("Engine")]
public class LobbyTests {
	static bool Active(string name) => Engine.AllObjects.Any(g => g.name == name && g.activeInHierarchy);

	static string Label(string name) => Object.FindObjectsOfType<UILabel>().First(l => l.name == name).text;

	[Fact]
	public void SecondStartRunsTheLobbyScheduleToItsEnd() {
		World.Isolated(() => {
			var server = World.Start(47611);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name != "SceneTitle_JallaVex", 60));
				// Two days pass for the pot, which stands in the home area, opened with stage 3 (stages 1-4 cleared): the
				// server, stopped, finds the account's pot two days older.
				server = World.EditState(server, s => World.Cleared(Regex.Replace(s, "\"PotTime\": ([1-9][0-9]*)", m => "\"PotTime\": " + (long.Parse(m.Groups[1].Value) - 2 * 86400)), 4));

				World.Restart();
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name == "SceneLobby", 60));
				bool done = false;
				G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT_ALL, e => done = true);

				// The day's attendance, the event and the notice, and the web notice wait for the player to close them.
				Assert.True(World.WaitFor(() => Active("PanelEvents"), 30));
				Player.Do("click PanelEvent.OnClickClose");
				Assert.True(World.WaitFor(() => Active("PanelNotice"), 10));
				Assert.Equal(TYPE_NOTICE.events, G.NOTICE.infos[0].type);
				Player.Do("click PanelNotice.OnClickClose");
				Player.Do("wait 1");
				Player.Do("click PanelNotice.OnClickClose");
				Assert.True(World.WaitFor(() => Active("PanelWebView"), 10));
				Player.Do("click btnClose");
				Assert.True(World.WaitFor(() => done, 10));

				Assert.False(Active("Panel00_CommonLoading"));
				// The account's grant and the first day's attendance coins, its cubes and keys.
				Assert.Equal("1,100", Label("textCoin"));
				Assert.Equal("10", Label("textCube"));
				Assert.Equal("5/5", Label("Lbl"));

				// The pot's two days of coins, taken with OK, count up on the coin label.
				Player.Do("click BtnHome");
				Player.Do("wait 2");
				Player.Do("click RewardItemPlace");
				Player.Do("wait 3");
				Player.Do("click PanelSkillRewardItem/btnOk");
				Assert.True(World.WaitFor(() => Label("textCoin") == "1,200", 10));

				// Sent to a promoted app (X_PROMOTION), which the device then has: the next start's lobby pays its reward.
				(PopupControl.OpenPopup(TYPE_POPUP.promotion) as PanelPromotion).Init(PromotionControl.Get("com.example.puzzlefarm"));
				Assert.True(World.WaitFor(() => Active("btnDownload"), 10));
				Player.Do("click btnDownload");
				Player.Do("wait 2");
				System.Environment.SetEnvironmentVariable("GAME_INSTALLED", "com.example.puzzlefarm");
				World.Restart();
				World.SignIn();
				Assert.True(World.WaitFor(() => Active("PanelPromoReward") && G.MONEY.cube == 20, 60));
			} finally {
				System.Environment.SetEnvironmentVariable("GAME_INSTALLED", null);
				World.Stop(server);
			}
		});
	}

	// A reward of nothing (a skill reward of 0 coins) flies no icon and closes its card at once.
	[Fact]
	public void EmptyRewardEndsItsActAtOnce() {
		World.Reset();
		G.ED = new EventDispatcher();
		int ended = 0;
		new GameObject("ItemRewardActControl").AddComponent<ItemRewardActControl>().Play(TYPE_REWARD.coin, 0, Vector3.zero, () => ended++);
		Assert.Equal(1, ended);
	}
}

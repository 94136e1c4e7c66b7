using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A second start with the same data signs in to the account and goes to the lobby, whose first-enter schedule
// (chapter info, maps, managers, attendance, notice, web notice, league and tutorial checks) runs to its end.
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

				World.Restart();
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name == "SceneLobby", 60));
				bool done = false;
				G.ED.AddEventListener<EUIEvent>(SolvonorEventType.COMPLETE_LOBBY_INIT_ALL, e => done = true);

				// The day's attendance, the notice and the web notice wait for the player to close them.
				Assert.True(World.WaitFor(() => Active("PanelEvents"), 30));
				Player.Do("click PanelEvent.OnClickClose");
				Assert.True(World.WaitFor(() => Active("PanelNotice"), 10));
				Player.Do("click PanelNotice.OnClickClose");
				Assert.True(World.WaitFor(() => Active("PanelWebView"), 10));
				Player.Do("click btnClose");
				Assert.True(World.WaitFor(() => done, 10));

				Assert.False(Active("Panel00_CommonLoading"));
				// The account's grant and the first day's attendance coins, its cubes and keys.
				Assert.Equal("1,100", Label("textCoin"));
				Assert.Equal("10", Label("textCube"));
				Assert.Equal("5/5", Label("Lbl"));
			} finally {
				World.Stop(server);
			}
		});
	}
}

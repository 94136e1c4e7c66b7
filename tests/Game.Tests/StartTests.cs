using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start as the program runs it: splash, title, the service check, the downloads, the local database and
// the sign-in against the server stand-in, to the title's final step.
[Collection("Engine")]
public class StartTests {
	[Fact]
	public void TitleChainSignsUpANewAccountAndMovesOn() {
		World.Reset();
		string data = Path.GetDirectoryName(Engine.PersistentDataPath + "/");
		Launcher.ServerPort = 47481;
		var server = Launcher.StartServer(World.Root, data);
		try {
			Launcher.StartGame(World.Root, data);
			Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<PanelLogin>() != null, 60));
			Player.Do("click PanelLogin.OnClick_Start");
			Assert.True(WaitFor(() => SceneManager.GetActiveScene().name == "SceneIntroCutscene" || SceneManager.GetActiveScene().name == "SceneTutorial", 60));
			Assert.False(string.IsNullOrEmpty(UserStorage.User.userId));
			Assert.True(G.isFirstAccessRegist);
			Assert.True(new FileInfo(Path.Combine(Engine.PersistentDataPath, "unit5")).Length > 0);
			// The server on another port serves texts whose links name it: the download was unzipped over the shipped copy.
			Assert.Contains("localhost:47481/", File.ReadAllText(Path.Combine(Engine.PersistentDataPath, "l10n")));
			Assert.Equal("Loading...", Localization.Get("@AD_0275"));
		} finally {
			server.Kill();
		}
	}

	static bool WaitFor(Func<bool> done, int seconds) {
		for (int i = 0; i < seconds * 2 && !done(); i++) {
			Player.Do("wait 0.5");
		}
		return done();
	}
}

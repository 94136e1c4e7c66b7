using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start as the program runs it: splash, title, the service check, the downloads, the local database and
// the sign-in against the server stand-in, to the title's final step.
[Collection("Engine")]
public class StartTests {
	[Fact]
	public void TitleChainSignsUpANewAccountAndMovesOn() {
		World.Isolated(() => {
			var server = World.Start(47481);
			try {
				World.SignIn();
				Assert.True(World.WaitFor(() => SceneManager.GetActiveScene().name != "SceneTitle_JallaVex", 60));
				Assert.False(string.IsNullOrEmpty(UserStorage.User.userId));
				Assert.True(G.isFirstAccessRegist);
				Assert.True(new FileInfo(Path.Combine(Engine.PersistentDataPath, "unit5")).Length > 0);
				// The server on another port serves texts whose links name it: the download was unzipped over the shipped copy.
				Assert.Contains("localhost:47481/", File.ReadAllText(Path.Combine(Engine.PersistentDataPath, "l10n")));
			} finally {
				World.Stop(server);
			}
		});
	}

	// Each movie scene skips on its own flag: the intro alone disabled goes on to the title at once, the cutscene alone
	// disabled on to the tutorial.
	[Fact]
	public void EachMovieSceneSkipsOnItsOwnFlag() {
		World.Isolated(() => {
			World.Reset();
			Engine.Scenes = new Dictionary<string, Type> { { "SceneTitle_JallaVex", null }, { "SceneTutorial", null } };
			CDSettings.config.disableCutSceneMovie = false;
			new GameObject("SceneIntroMovie").AddComponent<SceneIntroMovie>();
			Engine.Run(0.1f);
			Assert.Equal("SceneTitle_JallaVex", SceneManager.GetActiveScene().name);
			CDSettings.config.disableIntroMovie = false;
			CDSettings.config.disableCutSceneMovie = true;
			new GameObject("SceneIntroCutscene").AddComponent<SceneIntroCutscene>();
			Engine.Run(0.1f);
			Assert.Equal("SceneTutorial", SceneManager.GetActiveScene().name);
		});
	}
}

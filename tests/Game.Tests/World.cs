using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

// Each test starts from an empty engine with the shipped resources and a fresh persistent folder; a job's test
// starts the game as the program does, against its own server stand-in.
public static class World {
	public static readonly string Root = Launcher.FindRoot();

	public static void Reset() {
		Engine.Reset();
		Engine.ResourcesFolder = Path.Combine(Root, "Resources");
		Engine.StreamingAssetsPath = Path.Combine(Root, "Resources/StreamingAssets");
		Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.PersistentDataPath);
	}

	// Splash to the title's login panel, with the server stand-in on its own port; the caller kills the server.
	public static Process Start(int port) {
		Reset();
		Launcher.ServerPort = port;
		Process server = Launcher.StartServer(Root, Engine.PersistentDataPath);
		Launcher.StartGame(Root, Engine.PersistentDataPath);
		return server;
	}

	// The title's login panel, and the player's tap on start.
	public static void SignIn() {
		Xunit.Assert.True(WaitFor(() => UnityEngine.Object.FindObjectOfType<PanelLogin>() != null, 60));
		Player.Do("click PanelLogin.OnClick_Start");
	}

	// The program started again on the same data (its PlayerPrefs, downloads and the server's accounts).
	public static void Restart() {
		Engine.Reset();
		Launcher.StartGame(Root, Path.GetDirectoryName(Engine.PersistentDataPath));
	}

	// The next test's server takes the port only once this one has let it go.
	public static void Stop(Process server) {
		if (!server.HasExited) server.Kill();
		server.WaitForExit();
	}

	// The account's saved state, edited while the server is stopped (days passed, stages cleared as a player would
	// have cleared them); the server starts again on it.
	public static Process EditState(Process server, Func<string, string> edit) {
		Stop(server);
		string data = Path.GetDirectoryName(Engine.PersistentDataPath), state = Path.Combine(data, "server", "state.json");
		File.WriteAllText(state, edit(File.ReadAllText(state)));
		return Launcher.StartServer(Root, data);
	}

	// Stages 1 to last cleared, with their stars and missions.
	public static string Cleared(string state, int last) {
		return Regex.Replace(state, "\"Stages\": \\{[^}]*\\}", "\"Stages\": {" + string.Join(", ", Enumerable.Range(1, last).Select(s => "\"" + s + "\": [3, 1]")) + "}");
	}

	// The lobby's first-enter popups, closed as they come: the day's attendance (on the day's first start), the event
	// and the notice, the web notice.
	public static void CloseLobbyPopups(bool attendance = true) {
		foreach (var (panel, close) in new[] { ("PanelEvents", "PanelEvent.OnClickClose"), ("PanelNotice", "PanelNotice.OnClickClose"), ("PanelNotice", "PanelNotice.OnClickClose"), ("PanelWebView", "btnClose") }.Skip(attendance ? 0 : 1)) {
			Xunit.Assert.True(WaitFor(() => Engine.AllObjects.Any(g => g.name == panel && g.activeInHierarchy), 30));
			Player.Do("wait 1");
			Player.Do("click " + close);
		}
	}

	// A job's test runs in a domain of its own, as a fresh start of the program would: the game's static state
	// (hosts, sign-in, caches) does not carry over from another test. The body captures nothing.
	public static void Isolated(CrossAppDomainDelegate body) {
		AppDomain domain = AppDomain.CreateDomain("game", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
		try {
			domain.SetData("body", body);
			domain.DoCallBack(RunBody);
			string failure = (string)domain.GetData("failure");
			if (failure != null) {
				throw new Xunit.Sdk.XunitException(failure);
			}
		} finally {
			AppDomain.Unload(domain);
		}
	}

	static void RunBody() {
		try {
			((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("body"))();
		} catch (Exception e) {
			AppDomain.CurrentDomain.SetData("failure", e.ToString());
		}
	}

	public static bool WaitFor(Func<bool> done, int seconds) {
		for (int i = 0; i < seconds * 2 && !done(); i++) {
			Player.Do("wait 0.5");
		}
		return done();
	}
}

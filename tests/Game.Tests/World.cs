using System;
using System.Diagnostics;
using System.IO;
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

	public static bool WaitFor(Func<bool> done, int seconds) {
		for (int i = 0; i < seconds * 2 && !done(); i++) {
			Player.Do("wait 0.5");
		}
		return done();
	}
}

// The engine's part of the start: folders, the game server stand-in, the scene table and the first scene.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Launcher {
	// The settings asset points the game at this port; GAME_PORT moves both (tests and side-by-side runs).
	public static int ServerPort = int.TryParse(Environment.GetEnvironmentVariable("GAME_PORT"), out int port) ? port : 47433;

	public static string FindRoot() {
		return Up(AppDomain.CurrentDomain.BaseDirectory) ?? Up(Environment.CurrentDirectory);
	}

	static string Up(string dir) {
		while (dir != null && !File.Exists(Path.Combine(dir, "Game.slnx"))) {
			dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		}
		return dir;
	}

	public static Process StartServer(string root, string data) {
		// Built beside the host (an artifacts folder) or in its own project folder.
		string dll = new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../GameServer"), Path.Combine(root, "stubs/GameServer/bin") }
			.Where(Directory.Exists).SelectMany(d => Directory.GetFiles(d, "GameServer.dll", SearchOption.AllDirectories)).First();
		var info = new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --data \"{2}\" --resources \"{3}\"",
			dll, ServerPort, Path.Combine(data, "server"), Path.Combine(root, "Resources"))) {
			UseShellExecute = false, RedirectStandardOutput = true
		};
		var server = Process.Start(info);
		var ready = new ManualResetEvent(false);
		new Thread(() => {
			string line;
			while ((line = server.StandardOutput.ReadLine()) != null) {
				Console.WriteLine(line);
				if (line.StartsWith("GameServer listening")) {
					ready.Set();
				}
			}
		}) { IsBackground = true }.Start();
		ready.WaitOne(TimeSpan.FromSeconds(60));
		return server;
	}

	// Every scene of the game is an NGUI scene: a "UI Root" with its camera, as the missing scene files hold.
	static void BuildUIRoot(string scene) {
		var root = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI Root"));
		root.name = "UI Root";
		root.GetComponent<UIRoot>();
		Transform camera = root.transform.Find("Camera");
		camera.GetComponent<Camera>();
		camera.GetComponent<UICamera>();
	}

	public static void StartGame(string root, string data) {
		Engine.ResourcesFolder = Path.Combine(root, "Resources");
		Engine.PersistentDataPath = Path.Combine(data, "persistent");
		Engine.StreamingAssetsPath = Path.Combine(root, "Resources/StreamingAssets");
		Directory.CreateDirectory(Engine.PersistentDataPath);
		Device.Register();
		var game = typeof(SceneSplash).Assembly;
		Engine.Scenes = CDSettings.config.scenes.ToList().Select(SceneInfo.GetSceneName).ToDictionary(name => name, name => game.GetType(name));
		CDSettings.current.udwServiceCheck = CDSettings.current.udwServiceCheck.Replace(":47433/", ":" + ServerPort + "/");
		Engine.SceneObjects = BuildUIRoot;
		SceneManager.LoadScene(SceneInfo.GetSceneName(CDSettings.config.scenes.splash));
		Engine.Frame();
	}
}

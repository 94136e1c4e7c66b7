// The engine's part of the start: folders, the game server stand-in, the scene table and the first scene.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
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

	// A game scene holds its pause and result panels under an InGamePanelControl, listed by popup type.
	static readonly TYPE_POPUP[] InGamePanels = { TYPE_POPUP.gamePauseStage, TYPE_POPUP.gameClearStage, TYPE_POPUP.gameFailStage,
		TYPE_POPUP.gamePauseCrazy, TYPE_POPUP.gameClearCrazy, TYPE_POPUP.gameFailCrazy, TYPE_POPUP.gamePauseRace,
		TYPE_POPUP.gameClearRace5, TYPE_POPUP.gameFailRace5, TYPE_POPUP.gameClearRace2, TYPE_POPUP.gameFailRace2 };
	static void BuildInGamePanels(string scene) {
		Type mode;
		if (!Engine.Scenes.TryGetValue(scene, out mode) || mode == null || !typeof(GameModeBase).IsAssignableFrom(mode)) return;
		var holder = new GameObject("InGamePanelControl");
		holder.SetActive(false);
		var control = holder.AddComponent<InGamePanelControl>();
		FieldInfo field = typeof(InGamePanelControl).GetField("panelInfos", BindingFlags.Instance | BindingFlags.NonPublic);
		var infos = (System.Collections.IList)Activator.CreateInstance(field.FieldType);
		Type infoType = field.FieldType.GetGenericArguments()[0];
		foreach (TYPE_POPUP type in InGamePanels) {
			var panel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(Constants.PANELS[type]), holder.transform);
			panel.name = Path.GetFileName(Constants.PANELS[type]);
			object info = Activator.CreateInstance(infoType);
			infoType.GetField("type").SetValue(info, type.ToString());
			infoType.GetField("panel").SetValue(info, panel.GetComponent<BasePanel>());
			infos.Add(info);
		}
		field.SetValue(control, infos);
		holder.SetActive(true);
	}

	// The lobby holds its ready panels under a PanelGameReadyControl in its UI Root, one field per panel.
	static readonly (string Field, TYPE_POPUP Type)[] ReadyPanels = { ("adv", TYPE_POPUP.gameReadyStage), ("crazy", TYPE_POPUP.gameReadyCrazy),
		("race2", TYPE_POPUP.gameReadyRace2B), ("race5", TYPE_POPUP.gameReadyRace5B), ("race5Select", TYPE_POPUP.gameReadyRace5) };
	static void BuildReadyPanels(string scene) {
		if (scene != "SceneLobby") return;
		var holder = new GameObject("PanelGameReadyControl");
		holder.SetActive(false);
		holder.transform.SetParent(Engine.AllObjects.Last(go => go.name == "UI Root").transform, false); // the scene's own, not the kept one
		var control = holder.AddComponent<PanelGameReadyControl>();
		foreach (var (field, type) in ReadyPanels) {
			var panel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>(Constants.PANELS[type]), holder.transform);
			panel.name = Path.GetFileName(Constants.PANELS[type]);
			FieldInfo f = typeof(PanelGameReadyControl).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
			f.SetValue(control, panel.GetComponent(f.FieldType));
		}
		holder.SetActive(true);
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
		// A game scene's mode script sits on "_GamePlayCore", where the track builder, items and obstacles find it.
		Engine.SceneRootNames = Engine.Scenes.Where(e => e.Value != null && typeof(GameModeBase).IsAssignableFrom(e.Value)).ToDictionary(e => e.Key, e => "_GamePlayCore");
		// The map builders' root: BuilderUtil.GetBaseTransform makes "_Track" where none is found, so a built map holds only
		// what the builder put on it (a crazy map's chest is found on its block, not under "_Deco").
		Engine.NotInScenes = new HashSet<string> { "_Track" };
		Engine.SceneObjects = scene => { BuildUIRoot(scene); BuildInGamePanels(scene); BuildReadyPanels(scene); };
		SceneManager.LoadScene(SceneInfo.GetSceneName(CDSettings.config.scenes.splash));
		Engine.Frame();
	}
}

// The player's part: taps, presses and waits, and a look at the screen, one command a line.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Linq;
using UnityEngine;

public static class Player {
	public static bool Do(string line) {
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
			case "click":
				Send(arg, "OnPress", true);
				Send(arg, "OnPress", false);
				Send(arg, "OnClick", null);
				break;
			case "press":
				Send(arg, "OnPress", true);
				break;
			case "release":
				Send(arg, "OnPress", false);
				break;
			case "wait":
				Wait(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "until":
				Until(arg);
				break;
			case "set":
				Set(arg);
				break;
			case "back":
				Engine.KeyDown(KeyCode.Escape);
				Engine.Frame();
				break;
			case "pause":
			case "resume":
				Engine.Pause(words[0] == "pause");
				Engine.Frame();
				break;
			case "screen":
				Screen();
				break;
			case "objects":
				foreach (GameObject go in Engine.AllObjects.Where(go => arg == "" ? go.transform.parent == null : go.transform.parent != null && go.transform.parent.name == arg))
					Console.WriteLine("  " + go.name + (go.activeInHierarchy ? "" : " (inactive)") + " [" + string.Join(",", go.GetComponents<Component>().Select(c => c.GetType().Name)) + "] children=" + go.transform.childCount);
				break;
			case "quit":
				return false;
			case "":
			case "#":
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	static readonly Stopwatch clock = Stopwatch.StartNew();

	// Frames at the engine's fixed step, held back to the wall clock as a phone would be, so the game's
	// clock checks against the server's time and its request timeouts see real time.
	static void Wait(float seconds) {
		float end = Time.time + seconds;
		while (Time.time < end) {
			Engine.Frame();
			int ahead = (int)((Time.realtimeSinceStartup - clock.Elapsed.TotalSeconds) * 1000);
			if (ahead > 0) {
				Thread.Sleep(ahead);
			}
		}
	}

	// "until NAME [SECONDS]": frames run until the active object NAME is there, as a player waits to see a panel, at
	// most SECONDS (60) of game time; what follows then counts from that frame.
	static void Until(string arg) {
		string[] parts = arg.Split(' ');
		float end = Time.time + (parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 60);
		while (Target(parts[0]) == null && Time.time < end) Wait(0.001f);
		if (Target(parts[0]) == null) Console.WriteLine("no active object named " + parts[0]);
	}

	// An object of that name, else the one carrying a script of that class (the button's own script, e.g. BtnJump).
	static GameObject Target(string name) {
		return Find(name) ?? Engine.AllObjects.LastOrDefault(go => go.activeInHierarchy && go.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == name));
	}

	// A tap on an object goes to it as NGUI delivers it; "Script.Method" names a button's onClick target, which
	// the missing prefab would have wired, and runs it through an EventDelegate as the button would
	// ("Script.Method#N" on the Nth active object carrying the script, as made; else the last).
	static void Send(string name, string message, object value) {
		GameObject target = Target(name);
		int dot = name.LastIndexOf('.'), hash = name.LastIndexOf('#');
		if (target == null && dot > 0) {
			MonoBehaviour[] scripts = Engine.AllObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<MonoBehaviour>())
				.Where(c => c.GetType().Name == name.Substring(0, dot)).ToArray();
			MonoBehaviour script = hash > dot ? scripts.ElementAtOrDefault(int.Parse(name.Substring(hash + 1)) - 1) : scripts.LastOrDefault();
			if (script != null && message == "OnClick") {
				try {
					new EventDelegate(script, hash > dot ? name.Substring(dot + 1, hash - dot - 1) : name.Substring(dot + 1)).Execute();
				} catch (Exception e) {
					UnityEngine.Debug.LogException(e);
				}
				Engine.Frame();
			}
			return;
		}
		if (target == null) {
			Console.WriteLine("no active object named " + name);
			return;
		}
		// A 3D object in the world (a collider, no widget): the finger lands on its point on the screen through the
		// camera that sees it; no widget takes the touch, so NGUI hands it to the scene's root (its fall-through).
		Collider body = target.GetComponents<Collider>().FirstOrDefault();
		Camera eye = body == null || target.GetComponents<UIWidget>().Length > 0 ? null : UnityEngine.Object.FindObjectsOfType<Camera>()
			.Where(c => c.enabled && c.GetComponents<UICamera>().Length == 0).FirstOrDefault(c => InView(c.WorldToViewportPoint(body.bounds.center), c));
		if (eye != null) {
			string scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, root;
			UICamera.currentTouch = new UICamera.MouseOrTouch { pos = eye.WorldToScreenPoint(body.bounds.center), current = target };
			UICamera.Notify(GameObject.Find(Engine.SceneRootNames.TryGetValue(scene, out root) ? root : scene), message, value);
			Engine.Frame();
			return;
		}
		UICamera.currentTouch = new UICamera.MouseOrTouch { current = target };
		UICamera.Notify(target, message, value);
		Engine.Frame();
	}

	// "set NAME VALUE": what the player types into the active input of that name, or where a slider is dragged to.
	static void Set(string arg) {
		string[] parts = arg.Split(new[] { ' ' }, 2);
		GameObject target = Find(parts[0]);
		UIInput input = target != null ? target.GetComponents<UIInput>().FirstOrDefault() : null;
		UIProgressBar bar = target != null ? target.GetComponents<UIProgressBar>().FirstOrDefault() : null;
		string value = parts.Length > 1 ? parts[1] : "";
		if (input != null) {
			input.value = value;
		} else if (bar != null) {
			bar.value = float.Parse(value, CultureInfo.InvariantCulture);
		} else {
			Console.WriteLine("no active input or slider named " + parts[0]);
			return;
		}
		Engine.Frame();
	}

	static bool InView(Vector3 v, Camera c) {
		return v.z > c.nearClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
	}

	// The last active object of that name, or whose path ends with it ("myFriendList/btnSelectAll"); "NAME#N" is
	// the Nth active one of that name, as made (the map's second stage block: "P_SM_StageMapUnit#2").
	static GameObject Find(string name) {
		int hash = name.LastIndexOf('#');
		if (hash > 0)
			return Engine.AllObjects.Where(go => go.activeInHierarchy && Named(go, name.Substring(0, hash))).ElementAtOrDefault(int.Parse(name.Substring(hash + 1)) - 1);
		return Engine.AllObjects.LastOrDefault(go => go.activeInHierarchy && Named(go, name));
	}

	static bool Named(GameObject go, string name) {
		return go.name == name || name.Contains("/") && ("/" + Path(go.transform)).EndsWith("/" + name);
	}

	static void Screen() {
		foreach (GameObject go in Engine.AllObjects.Where(go => go.activeInHierarchy)) {
			Component[] parts = go.GetComponents<Component>();
			UILabel label = parts.OfType<UILabel>().FirstOrDefault();
			if (label != null && !string.IsNullOrEmpty(label.text)) {
				Console.WriteLine("  " + Path(go.transform) + ": " + label.text.Replace("\n", " / "));
			} else if (parts.OfType<UIButton>().Any()) {
				Console.WriteLine("  [" + Path(go.transform) + "]");
			}
		}
	}

	static string Path(Transform t) {
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}

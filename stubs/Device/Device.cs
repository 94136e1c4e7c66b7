// Stand-in for the Android player activity and the publisher SDK (device, sign-in, ads, analytics):
// answers the Java classes the game reaches through the engine stand-in's Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Device {
	// Answer codes and data flags as the game's callback proxy and JallaVexControl read them.
	const int INIT_SUCCESS = 1, LOGIN_SUCCESS = 11, EXIT_GAME = 91, AD_EVENT_FAIL = 374, AD_EVENT_NO_PLAYABLE_AD = 376;
	const int FLAG_GET_UDID = 1 << 11, FLAG_GET_UID = 1 << 12, FLAG_GET_DEVICE_ID = 1 << 13, FLAG_GET_GAME_CHANNEL = 1 << 14, FLAG_GET_AD_CHANNEL = 1 << 15;
	const string Channel = "local";

	static AndroidJavaProxy callback;
	static string clipboard;
	static JavaClass activity, packageManager, clipboardService, locale, timeZone;

	public static void Register() {
		clipboard = null;
		activity = new JavaClass("activity") { call = Activity };
		packageManager = new JavaClass("PackageManager") { call = PackageManager };
		clipboardService = new JavaClass("ClipboardManager") { call = (self, m, a) => m == "setPrimaryClip" ? clipboard = (string)a[0] : Unknown("ClipboardManager", m) };
		locale = new JavaClass("java.util.Locale") {
			statics = (m, a) => m == "getDefault" ? locale.Wrap(CultureInfo.CurrentCulture) : Unknown("java.util.Locale", m),
			call = (self, m, a) => Locale((CultureInfo)self, m)
		};
		// Java answers an IANA zone ID such as Europe/Paris. TimeZoneInfo.Id is whatever the host
		// uses, which on Windows is a Windows zone name instead.
		timeZone = new JavaClass("java.util.TimeZone") { call = (self, m, a) => m == "getID" ? ((TimeZoneInfo)self).Id : Unknown("java.util.TimeZone", m) };
		Add(new JavaClass("com.unity3d.player.UnityPlayer") { statics = (m, a) => m == "currentActivity" ? activity.Wrap(null) : Unknown("com.unity3d.player.UnityPlayer", m) });
		Add(locale);
		// A real GregorianCalendar takes its constructor arguments as a date and answers many
		// methods. This stub ignores the arguments, keeps only the local zone and answers
		// getTimeZone alone.
		Add(new JavaClass("java.util.GregorianCalendar") {
			create = a => TimeZoneInfo.Local,
			call = (self, m, a) => m == "getTimeZone" ? timeZone.Wrap(self) : Unknown("java.util.GregorianCalendar", m)
		});
		// The game builds parameter maps key by key; the SDK side reads them as dictionaries.
		Add(new JavaClass("java.util.HashMap") { create = a => new Dictionary<string, string>(), call = Put });
		Add(new JavaClass("java.util.TreeMap") { create = a => new SortedDictionary<string, string>(StringComparer.Ordinal), call = Put });
		// Java's String constructors decode or copy their arguments, such as bytes with a charset.
		// This stub answers the first argument unchanged, or an empty string when none is given.
		Add(new JavaClass("java.lang.String") { create = a => a.Length > 0 ? a[0] : "" });
		// A clip is its text.
		Add(new JavaClass("android.content.ClipData") { statics = (m, a) => m == "newPlainText" ? a[1] : Unknown("android.content.ClipData", m) });
	}

	static void Add(JavaClass c) { Engine.JavaClasses[c.name] = c; }

	static object Activity(object self, string m, object[] a) {
		switch (m) {
		case "getPackageManager": return packageManager.Wrap(null);
		case "getApplicationContext": return activity.Wrap(null);
		case "getPackageName": return PackageName;
		case "getSystemService": return (string)a[0] == "clipboard" ? clipboardService.Wrap(null) : Unknown("activity.getSystemService", (string)a[0]);
		case "runOnUiThread":
			AndroidJavaRunnable run = (AndroidJavaRunnable)a[0];
			Engine.Post(() => run());
			return null;
		case "HaveStoragePermission": return true;
		case "ShouldShowStoragePermissionDesc": return false;
		case "RequestStoragePermission":
			// The activity answers the game object the permission listener lives on, as UnitySendMessage does.
			Engine.Post(() => {
				GameObject listener = GameObject.Find("PermissionControl");
				if (listener != null) listener.SendMessage("OnComplete_RequestStoragePermission", "success");
			});
			return null;
		case "setJallaVexCallback": callback = (AndroidJavaProxy)a[0]; return null;
		case "initY2UnionSDK": Answer(INIT_SUCCESS, ""); return null;
		case "openJallaVexLogin":
			// Guest sign-in: the user made on this machine, with a token for this sign-in.
			Answer(LOGIN_SUCCESS, "{\"uid\":\"" + Kept("uid") + "\",\"token\":\"" + NewId() + "\"}");
			return null;
		case "exitJallaVex": Answer(EXIT_GAME, ""); return null;
		case "getLanroNorChannel": return Channel;
		case "getJallaVexCustomParam": return "";
		case "getY2Data":
			switch (Convert.ToInt32(a[0])) {
			case FLAG_GET_UDID: case FLAG_GET_DEVICE_ID: return Kept("deviceId");
			case FLAG_GET_UID: return Kept("uid");
			case FLAG_GET_GAME_CHANNEL: case FLAG_GET_AD_CHANNEL: return Channel;
			}
			return Unknown("activity.getY2Data", a[0].ToString());
		case "initY2DataSDK": case "initY2AdSDK": case "reportY2Data":
			Debug.Log("Device: " + m + " " + string.Join(" ", a.Select(Describe).ToArray()));
			return null;
		case "showAd":
			Debug.Log("Device: showAd '" + a[0] + "' -> none available");
			Answer(AD_EVENT_NO_PLAYABLE_AD, (string)a[0]); Answer(AD_EVENT_FAIL, (string)a[0]); return null;
		}
		return Unknown("activity", m);
	}

	static object PackageManager(object self, string m, object[] a) {
		switch (m) {
		// The other apps installed here are the ones GAME_INSTALLED names (comma-separated); an app's intent is its name.
		case "getLaunchIntentForPackage": return (Environment.GetEnvironmentVariable("GAME_INSTALLED") ?? "").Split(',').Contains((string)a[0]) ? a[0] : null;
		case "getApplicationInfo": return a[0];          // an application info is its package name
		case "getApplicationLabel": return Application.productName;
		// Android looks the named package up and throws NameNotFoundException for one that is not
		// installed. This stub ignores both arguments and answers this game's version for any
		// package.
		case "getPackageInfo": return new PackageInfo { versionName = Application.version };
		}
		return Unknown("PackageManager", m);
	}

	sealed class PackageInfo { public string versionName; }

	static object Locale(CultureInfo c, string m) {
		// The invariant culture stands for Java's default locale, en_US.
		if (m == "getCountry") return c.Name == "" ? "US" : new RegionInfo(CultureInfo.CreateSpecificCulture(c.Name).Name).TwoLetterISORegionName;
		if (m == "getLanguage") return c.Name == "" ? "en" : c.TwoLetterISOLanguageName;
		return Unknown("java.util.Locale", m);
	}

	static object Put(object self, string m, object[] a) {
		if (m != "put") return Unknown("java.util.Map", m);
		IDictionary<string, string> map = (IDictionary<string, string>)self;
		string key = (string)a[0], old;
		map.TryGetValue(key, out old);
		map[key] = (string)a[1];
		return old;
	}

	static string PackageName { get { return "local." + new string(Application.productName.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray()); } }

	// The SDK answers on a later frame through the game's callback proxy.
	static void Answer(int code, string message) {
		AndroidJavaProxy proxy = callback;
		if (proxy == null) { Debug.Log("Device: no callback set for answer " + code); return; }
		Engine.Post(() => proxy.Invoke("onMessage", new object[] { code, message }));
	}

	// A value made once on this machine and kept in a file under Application.persistentDataPath.
	static string Kept(string key) {
		string path = Path.Combine(Application.persistentDataPath ?? ".", "device.txt");
		Dictionary<string, string> kept = new Dictionary<string, string>();
		if (File.Exists(path))
			foreach (string line in File.ReadAllLines(path)) {
				int i = line.IndexOf('=');
				if (i > 0) kept[line.Substring(0, i)] = line.Substring(i + 1);
			}
		string value;
		if (kept.TryGetValue(key, out value)) return value;
		kept[key] = value = NewId();
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		File.WriteAllLines(path, kept.Select(kv => kv.Key + "=" + kv.Value).ToArray());
		return value;
	}

	static string NewId() { return Guid.NewGuid().ToString("N"); }

	static string Describe(object o) {
		IDictionary<string, string> map = o as IDictionary<string, string>;
		return map == null ? Convert.ToString(o, CultureInfo.InvariantCulture) : "{" + string.Join(", ", map.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
	}

	static object Unknown(string cls, string member) {
		Debug.Log("Device: no answer for " + cls + "." + member);
		return null;
	}

	sealed class JavaClass : IJavaClass {
		public readonly string name;
		public Func<object[], object> create;
		public Func<string, object[], object> statics;
		public Func<object, string, object[], object> call;
		public JavaClass(string name) { this.name = name; }
		public object New(object[] args) { return create != null ? create(args) : Unknown(name, "<init>"); }
		public object CallStatic(string method, object[] args) { return statics != null ? statics(method, args) : Unknown(name, method); }
		public object GetStatic(string field) { return CallStatic(field, new object[0]); }
		public object Call(object instance, string method, object[] args) { return call != null ? call(instance, method, args) : Unknown(name, method); }
		public AndroidJavaObject Wrap(object state) { return new AndroidJavaObject(this, state); }
	}
}

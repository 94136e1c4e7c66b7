/*
 * Names the scenes used through the game flow and converts scene paths to short names. A static
 * cache shared by all instances stores the converted names, so each path is split only once.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public sealed class SceneInfo {
	/// <summary>
	/// Keyed by the full path string; entries are never removed, so the cache grows with each
	/// distinct path passed in.
	/// </summary>
	private static Dictionary<string, string> cache = new Dictionary<string, string>();

	[SceneName]
	public string splash;

	[SceneName]
	public string introAfterSplash;

	[SceneName]
	public string title;

	[SceneName]
	public string introAfterTitle;

	[SceneName]
	public string tutorial;

	[SceneName]
	public string lobby;

	[SceneName]
	public string gameLoading;

	[SceneName]
	public string gameAdventure;

	[SceneName]
	public string gameAdventureBoss;

	[SceneName]
	public string gameCrazy;
	
	[SceneName]
	public string gameRace;

	[SceneName]
	public string gameRaceReplay;

	public static string GetSceneName(string path) {
		if (cache.ContainsKey(path)) {
			return cache[path];
		} else {
			// Keeps the text after the last '/', e.g. "Assets/Scenes/Lobby.unity" gives
			// "Lobby.unity", extension included; a path without '/' maps to itself.
			string[] tmp = path.Split(new char[]{'/'});
			cache[path] = tmp[tmp.Length - 1];
			return cache[path];
		}
	}

	/// <summary>
	/// Keeps field declaration order and skips null or empty fields, so with only splash and lobby
	/// set the list is [splash, lobby]; repeated names are not removed.
	/// </summary>
	public List<string> ToList() {
		List<string> ret = new List<string>();
		if (!string.IsNullOrEmpty(splash)) {
			ret.Add(splash);
		}
		if (!string.IsNullOrEmpty(introAfterSplash)) {
			ret.Add(introAfterSplash);
		}
		if (!string.IsNullOrEmpty(title)) {
			ret.Add(title);
		}
		if (!string.IsNullOrEmpty(introAfterTitle)) {
			ret.Add(introAfterTitle);
		}
		if (!string.IsNullOrEmpty(tutorial)) {
			ret.Add(tutorial);
		}
		if (!string.IsNullOrEmpty(lobby)) {
			ret.Add(lobby);
		}
		if (!string.IsNullOrEmpty(gameLoading)) {
			ret.Add(gameLoading);
		}
		if (!string.IsNullOrEmpty(gameAdventure)) {
			ret.Add(gameAdventure);
		}
		if (!string.IsNullOrEmpty(gameAdventureBoss)) {
			ret.Add(gameAdventureBoss);
		}
		if (!string.IsNullOrEmpty(gameCrazy)) {
			ret.Add(gameCrazy);
		}
		if (!string.IsNullOrEmpty(gameRace)) {
			ret.Add(gameRace);
		}
		if (!string.IsNullOrEmpty(gameRaceReplay)) {
			ret.Add(gameRaceReplay);
		}
		return ret;
	}
}

/*
 * Loads the JSON text for a lobby or stage map and passes it to onComplete, or passes null on
 * failure. Both entry points build a MapFile with the Mixed strategy. The loader first uses a copy
 * in persistent storage whose MD5 matches the expected hash, then a bundled copy for embedded
 * maps, and finally downloads the map. Each map's last known file hash is kept in encrypted player
 * prefs under "mspo.map.<id>", so a file is read and hashed only when that stored value differs
 * from the expected hash.
 */
using System;
using System.IO;
using System.Collections.Generic;

public sealed class MapDataLoader
{
	public static void LoadLobbyMap(DMap map, Action<string> onComplete)
	{
		// int.Parse throws when the map id is not numeric.
		int id = int.Parse(map.id);
		MapFile mapFile = new MapFile() {
			id = id,
			hash = map.hash,
			isEmbeded = IsEmbededLobbyMap(id),
			filepath = Constants.MAP_PATH + "/" + map.id,
			remote = G.GetChapterMap(map.file),
			loadStrategy = LoadStrategy.Mixed
		};
		LoadMap(mapFile, onComplete);
	}

	public static void LoadStageMap(DMap map, Action<string> onComplete)
	{
		int id = int.Parse(map.id);
		MapFile mapFile = new MapFile() {
			id = id,
			hash = map.hash,
			isEmbeded = IsEmbededStageMap(id),
			filepath = Constants.STAGE_PATH + "/" + map.id,
			remote = G.GetGameTrack(map.file),
			loadStrategy = LoadStrategy.Mixed
		};
		LoadMap(mapFile, onComplete);
	}

	public static bool IsEmbededLobbyMap(int mapId)
	{
		// A null or empty id list makes every lobby map count as embedded.
		return EmbededMapIds.LOBBY_MAP_IDS.IsNullOrEmpty() || EmbededMapIds.LOBBY_MAP_IDS.IndexOf(mapId) > -1;
	}

	public static bool IsEmbededStageMap(int mapId)
	{
		return EmbededMapIds.STAGE_MAP_IDS.IsNullOrEmpty() || EmbededMapIds.STAGE_MAP_IDS.IndexOf(mapId) > -1;
	}

	private static MapDataFileState CheckMapFileHash(int id, string hash, string filepath)
	{
		if (!PersistentAssetService.impl.IsExists(filepath))
		{
			return MapDataFileState.NotExists;
		}
		string mapHashKey = "mspo.map." + id.ToString();
		string prevHash = EncryptedPlayerPrefs.GetString(mapHashKey, string.Empty);
		string destHash = prevHash;
		// The stored hash serves as a shortcut: when it matches, the file is not read.
		if (prevHash == hash)
		{
			return MapDataFileState.Same;
		}

		using (FileStream fs = File.OpenRead(PersistentAssetService.impl.GetRealPath(filepath)))
		{
			destHash = ConvertUtil.MD5(fs);
		}

		if (destHash != prevHash)
		{
			// Stores the file's real hash so the next check can take the shortcut.
			EncryptedPlayerPrefs.SetString(mapHashKey, destHash);
		}

		// For example, with expected hash "x" and file hash "y", the result is Diffrent, and that
		// result sends the load on to the bundled copy or a download.
		return destHash == hash ? MapDataFileState.Same : MapDataFileState.Diffrent;
	}

	private static void LoadMap(MapFile mapFile, Action<string> onComplete)
	{
		if (mapFile.loadStrategy == LoadStrategy.RemoteOnly)
		{
			LoadMapRemote(mapFile, onComplete);
		}
		else
		{
			LoadMapEmbed(mapFile, onComplete);
		}
	}

	private static void LoadMapEmbed(MapFile mapFile, Action<string> onComplete)
	{
		// With no expected hash there is nothing to compare, so the bundled text is returned
		// directly.
		if (string.IsNullOrEmpty(mapFile.hash))
		{
			onComplete.Invoke(StreamingAssetService.impl.ReadText(mapFile.filepath, false));
			return;
		}

		MapDataFileState mapDataFileState = CheckMapFileHash(mapFile.id, mapFile.hash, mapFile.filepath);
		if (mapDataFileState == MapDataFileState.Same)
		{
			onComplete.Invoke(PersistentAssetService.impl.ReadText(mapFile.filepath));
			return;
		}

		string strResult = string.Empty;

		if (mapFile.isEmbeded && mapDataFileState != MapDataFileState.Same)
		{
			strResult = StreamingAssetService.impl.ReadText(mapFile.filepath, true);
			string mapHashKey = "mspo.map." + mapFile.id.ToString();
			// Storing the bundled text's MD5 lets the recheck below pass through the stored-hash
			// shortcut when that MD5 equals the expected hash, provided a file exists at filepath
			// in persistent storage.
			EncryptedPlayerPrefs.SetString(mapHashKey, ConvertUtil.MD5(strResult));

			mapDataFileState = CheckMapFileHash(mapFile.id, mapFile.hash, mapFile.filepath);
			if (mapDataFileState == MapDataFileState.Same)
			{
				onComplete.Invoke(strResult);
				return;
			}
		}

		// Under EmbededOnly, a map that cannot be matched locally yields null instead of being
		// downloaded.
		if (mapFile.loadStrategy == LoadStrategy.EmbededOnly)
		{
			onComplete.Invoke(null);
			return;
		}

		LoadMapRemote(mapFile, onComplete);
	}

	private static void LoadMapRemote(MapFile mapFile, Action<string> onComplete)
	{
		Action<TYPE_ERROR_MSG> errorCb = (TYPE_ERROR_MSG type) =>
		{
			onComplete.Invoke(null);
		};

		Action<Dictionary<string, object>> listenCb = (Dictionary<string, object> json) =>
		{
			// Only the "blocks" entry of the response is kept. It is saved and its hash stored, so
			// the next load finds a matching cached copy.
			string jsonStr = json["blocks"].ToString();
			PersistentAssetService.impl.WriteText(mapFile.filepath, jsonStr);

			string mapHashKey = "mspo.map." + mapFile.id.ToString();
			EncryptedPlayerPrefs.SetString(mapHashKey, ConvertUtil.MD5(jsonStr));

			onComplete.Invoke(jsonStr);
		};

		RequestUtil.TextJson(mapFile.remote, listenCb, errorCb, true);
	}

	public struct MapFile
	{
		public int id;
		public string hash;
		public bool isEmbeded;
		public string filepath;
		public string remote;
		public LoadStrategy loadStrategy;
	}

	/// <summary>
	/// LoadMap sends only RemoteOnly straight to a download. EmbededOnly and Mixed both go through
	/// the local checks first.
	/// </summary>
	public enum LoadStrategy
	{
		EmbededOnly,
		RemoteOnly,
		Mixed
	}

	public enum MapDataFileState
	{
		NotExists,
		Same,
		Diffrent
	}
}

/*
 * Holds a single StreamingAssetServiceAos, which treats persistentDataPath as a cache in front of
 * the read-only streaming assets. Reads return the cached copy if present. Otherwise they fetch
 * the file from streamingAssetsPath through WWW, waiting synchronously, and write a copy into
 * persistentDataPath. Write and remove operations act only on the persistent copy. LocationType
 * flags report where a file was found.
 */
using System;
using UnityEngine;
using System.IO;


/// <summary>
/// StreamingAsset 서비스
/// </summary>
public sealed class StreamingAssetService
{
	public static readonly StreamingAssetServiceImpl impl;

	static StreamingAssetService()
	{
		impl = new StreamingAssetServiceAos();
	}

	/// <summary>
	/// Each member is a distinct bit so locations can be combined with |.
	/// </summary>
	[Flags]
	public enum LocationType
	{
		None = 0,
		PersistentData = 1 << 0,
		StreamingAssets = 1 << 1
	}
}

/// <summary>
/// StreamingAsset 서비스 구현
/// persistentDataPath 에서 먼저 읽고, 없으면 StreamingAssets 에서 읽어서 persistentDataPath 에 쓴 후 리턴
/// </summary>
public sealed class StreamingAssetServiceAos : StreamingAssetServiceImpl
{
	public StreamingAssetServiceAos() : base() { }

	/// <summary>
	/// Points into streamingAssetsPath, while the read, write and remove operations below use
	/// persistentDataPath.
	/// </summary>
	public override string GetRealPath(string filepath)
	{
		return Path.Combine(Application.streamingAssetsPath, filepath);
	}

	/// <summary>
	/// Only the PersistentData bit is ever set here, so the inherited IsExists is true only when a
	/// cached copy exists.
	/// </summary>
	public override StreamingAssetService.LocationType GetLocations(string path)
	{
		var locations = StreamingAssetService.LocationType.None;
		var filepath = Path.Combine(Application.persistentDataPath, path);
		
		if (File.Exists(filepath))
			locations |= StreamingAssetService.LocationType.PersistentData;
		
		return locations;
	}

	public override void CreateDirectory(string path)
	{
		var storagePath = Path.Combine(Application.persistentDataPath, path);
		if (!Directory.Exists(storagePath))
			Directory.CreateDirectory(storagePath);
	}

	public override void RemoveFile(string filepath)
	{
		var storagePath = Path.Combine(Application.persistentDataPath, filepath);

		if (File.Exists(storagePath))
			File.Delete(storagePath);
	}

	public override void RemoveFiles(string path)
	{
		var files = Directory.GetFiles(Path.Combine(Application.persistentDataPath, path));
		foreach (var file in files)
		{
			File.Delete(file);
		}
	}

	/// <summary>
	/// 텍스트(json, txt)를 읽는다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="clean">캐싱된 로컬로부터 읽어오지 않는다.</param>
	/// <returns></returns>
	public override string ReadText(string filepath, bool clean = false)
	{
		var storagePath = Path.Combine(Application.persistentDataPath, filepath);
		// clean deletes the cached copy so the read goes back to streaming assets and re-caches.
		if (clean && File.Exists(storagePath)) File.Delete(storagePath);
		
		if (File.Exists(storagePath))
			return File.ReadAllText(storagePath);

		var streamPath = Path.Combine(Application.streamingAssetsPath, filepath);
		var www = new WWW(streamPath);
		// Spins on isDone, blocking the calling thread until the load finishes.
		while (!www.isDone)
		{
		}

		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				// A failed cache write is reported, but the loaded text is still returned.
				File.WriteAllText(storagePath, www.text);
			}
			catch (Exception e)
			{
				AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
			}
			return www.text;
		}

		try
		{
			// On a load error an empty file is written, so later calls find it and return ""
			// instead of null.
			File.WriteAllText(storagePath, string.Empty);
		}
		catch (Exception e)
		{
			AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
		}
		return null;
	}

	/// <summary>
	/// Writes only to the persistent copy and returns its path even when the write fails.
	/// </summary>
	public override string WriteText(string filepath, string content)
	{
		var storagePath = Path.Combine(Application.persistentDataPath, filepath);

		try
		{
			File.WriteAllText(storagePath, content);
		}
		catch (Exception e)
		{
			AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
		}
		
		return storagePath;
	}


	/// <summary>
	/// 바이트들(바이너리, 이미지, 오디오 파일)를 읽는다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="clean">캐싱된 로컬로부터 읽어오지 않는다.</param>
	/// <returns></returns>
	public override byte[] ReadBytes(string filepath, bool clean = false)
	{
		var storagePath = Path.Combine(Application.persistentDataPath, filepath);
		if (clean && File.Exists(storagePath)) File.Delete(storagePath);
		
		if (File.Exists(storagePath))
			return File.ReadAllBytes(storagePath);

		var streamPath = Path.Combine(Application.streamingAssetsPath, filepath);
		var www = new WWW(streamPath);
		while (!www.isDone)
		{
		}

		if (string.IsNullOrEmpty(www.error))
		{
			try
			{
				File.WriteAllBytes(storagePath, www.bytes);
			}
			catch (Exception e)
			{
				AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
			}
			return www.bytes;
		}

		try
		{
			// This writes an empty text file even on the bytes path, so a later ReadBytes finds it
			// and returns an empty array rather than null.
			File.WriteAllText(storagePath, string.Empty);
		}
		catch (Exception e)
		{
			AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
		}
		return null;
	}

	public override string WriteBytes(string filepath, byte[] content)
	{
		var storagePath = Path.Combine(Application.persistentDataPath, filepath);

		try
		{
			File.WriteAllBytes(storagePath, content);
		}
		catch (Exception e)
		{
			AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
		}
		
		return storagePath;
	}
}

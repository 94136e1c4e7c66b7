/*
 * Holds a single PersistentAssetServiceStroage, which roots every file operation under
 * Application.persistentDataPath through GetRealPath. Reads return null when the file is missing.
 * Writes catch exceptions and report them through AnalyticService.impl.RecordCustomException, then
 * return the resolved path regardless.
 */
using System;
using UnityEngine;
using System.IO;


/// <summary>
/// PersistentAsset 서비스
/// </summary>
public sealed class PersistentAssetService
{
	public static readonly PersistentAssetServiceImpl impl;
	
	static PersistentAssetService()
	{
		impl = new PersistentAssetServiceStroage();
	}
}

/// <summary>
/// PersistentAsset 서비스 구현
/// persistentDataPath 사용
/// </summary>
public sealed class PersistentAssetServiceStroage : PersistentAssetServiceImpl
{
	public PersistentAssetServiceStroage() : base() { }
	
	public override string GetRealPath(string filepath)
	{
		// A path already under persistentDataPath passes through unchanged, so resolving twice is
		// harmless. For example, "save/a.json" resolves to persistentDataPath/save/a.json, and
		// passing that result back returns it as is.
		return filepath.StartsWith(Application.persistentDataPath) ? filepath : Path.Combine(Application.persistentDataPath, filepath);
	}

	public override bool IsExists(string path)
	{
		var realpath = GetRealPath(path);
		
		// Checks files only, so a directory path returns false.
		return File.Exists(realpath);
	}

	public override void CreateDirectory(string path)
	{
		var realpath = GetRealPath(path);

		if (!Directory.Exists(realpath))
			Directory.CreateDirectory(realpath);
	}
	
	public override void RemoveFile(string filepath)
	{
		var realpath = GetRealPath(filepath);
		
		if (File.Exists(realpath))
			File.Delete(realpath);
	}

	public override void RemoveFiles(string path)
	{
		// Deletes only files directly in the directory, not subdirectories. Directory.GetFiles
		// throws if the directory does not exist.
		var files = Directory.GetFiles(GetRealPath(path));
		foreach (var file in files)
		{
			File.Delete(file);
		}
	}

	/// <summary>
	/// 텍스트(json, txt)를 읽는다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <returns></returns>
	public override string ReadText(string filepath)
	{
		var realpath = GetRealPath(filepath);
		
		if (File.Exists(realpath))
			return File.ReadAllText(realpath);
		
		return null;
	}
	  
	/// <summary>
	/// 텍스트(json, txt)를 파일에 쓴다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="content"></param>
	/// <returns></returns>
	public override string WriteText(string filepath, string content)
	{
		var realpath = GetRealPath(filepath);

		// A failed write is reported but not rethrown, so the returned path does not prove the
		// file was written.
		try
		{
			File.WriteAllText(realpath, content);
		}
		catch (Exception e)
		{
			AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
		}
		
		return realpath;
	}


	/// <summary>
	/// 바이트들(바이너리, 이미지, 오디오 파일)를 읽는다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <returns></returns>
	public override byte[] ReadBytes(string filepath)
	{
		var realpath = GetRealPath(filepath);
		
		if (File.Exists(realpath))
			return File.ReadAllBytes(realpath);
		
		return null;
	}

	/// <summary>
	/// 바이트들(바이너리, 이미지, 오디오 파일)를 파일에 쓴다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="content"></param>
	/// <returns></returns>
	public override string WriteBytes(string filepath, byte[] content)
	{
		var realpath = GetRealPath(filepath);

		try
		{
			File.WriteAllBytes(realpath, content);
		}
		catch (Exception e)
		{
			AnalyticService.impl.RecordCustomException(e.GetType().Name, e.Message, e.StackTrace);
		}
		
		return realpath;
	}

	public override string CopyToStreamingAssets(string filepath)
	{
		// Returns the input unchanged and does no copying.
		return filepath;
	}
}

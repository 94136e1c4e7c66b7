using UnityEngine;

/// <summary>
/// StreamingAsset 서비스 구현 Interface
/// </summary>
public class StreamingAssetServiceImpl
{
	/// <summary>
	/// This base class does nothing. IsExists depends on GetLocations, which reports None here.
	/// </summary>
	public StreamingAssetServiceImpl() { }

	public virtual string GetRealPath(string filepath)
	{
		return filepath;
	}
	public virtual bool IsExists(string path)
	{
		var location = GetLocations(path);
		return location != StreamingAssetService.LocationType.None;
	}

	public virtual StreamingAssetService.LocationType GetLocations(string path)
	{
		return StreamingAssetService.LocationType.None;
	}

	public virtual void CreateDirectory(string path)
	{
	}

	public virtual void RemoveFile(string filepath)
	{
	}

	public virtual void RemoveFiles(string path)
	{
	}

	/// <summary>
	/// 텍스트(json, txt)를 읽는다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="clean">캐싱된 로컬로부터 읽어오지 않는다.</param>
	/// <returns></returns>
	public virtual string ReadText(string filepath, bool clean = false)
	{
		return null;
	}
	
	/// <summary>
	/// 텍스트(json, txt)를 파일에 쓴다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="content"></param>
	/// <returns></returns>
	public virtual string WriteText(string filepath, string content)
	{
		return filepath;
	}


	/// <summary>
	/// 바이트들(바이너리, 이미지, 오디오 파일)를 읽는다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="clean">캐싱된 로컬로부터 읽어오지 않는다.</param>
	/// <returns></returns>
	public virtual byte[] ReadBytes(string filepath, bool clean = false)
	{
		return null;
	}

	/// <summary>
	/// 바이트들(바이너리, 이미지, 오디오 파일)를 파일에 쓴다.
	/// </summary>
	/// <param name="filepath"></param>
	/// <param name="content"></param>
	/// <returns></returns>
	public virtual string WriteBytes(string filepath, byte[] content)
	{
		return filepath;
	}

	/// <summary>
	/// This returns the path unchanged and copies nothing.
	/// </summary>
	public virtual string CopyToPersistentAssets(string filepath)
	{
		return filepath;
	}
}

/// <summary>
/// PersistentAsset 서비스 구현 Interface
/// </summary>
public class PersistentAssetServiceImpl
{
	/// <summary>
	/// This base class does nothing. Reads return null and writes return the path unchanged, so
	/// subclasses override what they support.
	/// </summary>
	public PersistentAssetServiceImpl() { }

	public virtual string GetRealPath(string filepath)
	{
		return filepath;
	}

	/// <summary>
	/// This always returns false in the base class.
	/// </summary>
	public virtual bool IsExists(string path)
	{
		return false;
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
	/// <returns></returns>
	public virtual string ReadText(string filepath)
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
	/// <returns></returns>
	public virtual byte[] ReadBytes(string filepath)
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

	public virtual string CopyToStreamingAssets(string filepath)
	{
		return filepath;
	}
}

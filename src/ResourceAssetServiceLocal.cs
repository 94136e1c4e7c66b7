using UnityEngine;


/// <summary>
/// 로컬 리소스 서비스
/// </summary>
public class ResourceAssetServiceLocal : IResourceAssetServiceImpl
{
	public ResourceAssetServiceLocal() : base() { }

	/// <summary>
	/// 리소스를 로딩합니다.
	/// </summary>
	/// <param name="name">리소스 이름</param>
	/// <typeparam name="T">리소스 타입</typeparam>
	/// <returns>리소스 인스턴스</returns>
	public T Load<T>(string name) where T : Object
	{
		return Resources.Load<T>(name);
	}

	/// <summary>
	/// 리소스를 로딩합니다.
	/// </summary>
	/// <param name="name">리소스 이름</param>
	/// <param name="path">리소스 경로</param>
	/// <typeparam name="T">리소스 타입</typeparam>
	/// <returns>리소스 인스턴스</returns>
	public T Load<T>(string name, string path) where T : Object
	{
		// An empty path loads by name alone. Otherwise the name is joined with a slash, for
		// example "Sounds" + "bgm" gives "Sounds/bgm".
		if (string.IsNullOrEmpty(path))
			return Resources.Load<T>(name);
		
		return Resources.Load<T>(path + "/" + name);
	}
}

using System;
using UnityEngine;
using Object = UnityEngine.Object;


/// <summary>
/// AssetBundle 서비스
/// </summary>
public sealed class ResourceAssetService
{
	private static readonly IResourceAssetServiceImpl impl;
	
	static ResourceAssetService()
	{
		impl = new ResourceAssetServiceLocal();
	}

	/// <summary>
	/// 리소스를 로딩합니다.
	/// </summary>
	/// <param name="name">리소스 이름</param>
	/// <typeparam name="T">리소스 타입</typeparam>
	/// <returns>리소스 인스턴스</returns>
	public static T Load<T>(string name) where T : UnityEngine.Object
	{
		// Both empty and null names are logged and give null. Nothing is passed on to impl.
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogError(string.Format("[SOLVONOR::ResourceAssetService] {0}:: name={1}", "Load", name));
			return null;
		}
		
		var asset = impl.Load<T>(name);

		if (asset == null)
		{
			Debug.LogError(string.Format("[SOLVONOR::ResourceAssetService] {0}:: not loaded, name={1}", "Load", name));
			return null;
		}
			
		return asset;
	}

	/// <summary>
	/// 리소스를 로딩합니다.
	/// </summary>
	/// <param name="name">리소스 이름</param>
	/// <param name="path">리소스 경로</param>
	/// <typeparam name="T">리소스 타입</typeparam>
	/// <returns>리소스 인스턴스</returns>
	public static T Load<T>(string name, string path) where T : UnityEngine.Object
	{
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogError(string.Format("[SOLVONOR::ResourceAssetService] {0}:: path={1}, name={2}", "Load", path, name));
			return null;
		}
		
		var asset = impl.Load<T>(name, path);

		if (asset == null)
		{
			Debug.LogError(string.Format("[SOLVONOR::ResourceAssetService] {0}:: not loaded, path={1}, name={2}", "Load", path, name));
			return null;
		}
			
		return asset;
	}


	#region GameObject

	/// <summary>
	/// 새로운 GameObject를 생성합니다.
	/// </summary>
	/// <param name="name">프리팹 이름</param>
	/// <returns>생성된 GameObject</returns>
	public static GameObject CreateGameObject(string name)
	{
		return CreateGameObject(null, name);
	}

	/// <summary>
	/// 새로운 GameObject를 생성합니다.
	/// </summary>
	/// <param name="parent">부모 트랜스폼</param>
	/// <param name="name">프리팹 이름</param>
	/// <returns>생성된 GameObject</returns>
	public static GameObject CreateGameObject(Transform parent, string name)
	{
		// When loading fails, this returns null and creates nothing.
		var asset = Load<GameObject>(name);
		if (asset == null) return null;
		return Instantiate(asset, parent);
	}

	/// <summary>
	/// 새로운 GameObject를 생성합니다.
	/// </summary>
	/// <param name="parent">부모 트랜스폼</param>
	/// <param name="name">리소스 이름</param>
	/// <param name="path">리소스 경로</param>
	/// <returns>생성된 GameObject</returns>
	public static GameObject CreateGameObject(Transform parent, string name, string path)
	{
		var asset = Load<GameObject>(name, path);
		if (asset == null) return null;
		return Instantiate(asset, parent);
	}

	/// <summary>
	/// 새로운 GameObject를 생성합니다.
	/// </summary>
	/// <param name="prefab">프리팹</param>
	/// <returns>생성된 GameObject</returns>
	public static GameObject Instantiate(GameObject prefab)
	{
		return Instantiate(prefab, null);
	}

	/// <summary>
	/// 새로운 GameObject를 생성합니다.
	/// </summary>
	/// <param name="prefab">프리팹</param>
	/// <param name="parent">부모 트랜스폼</param>
	/// <returns>생성된 GameObject</returns>
	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		// Unity names clones "Name(Clone)". Restoring the prefab name keeps lookups by name
		// working.
		var clone = (GameObject)Object.Instantiate(prefab);
		clone.name = prefab.name;

		// Setting transform.parent keeps the world position. A null parent leaves the clone at the
		// scene root.
		if (parent != null)
			clone.transform.parent = parent;

		return clone;
	}

	/// <summary>
	/// 새로운 AudioSource를 생성합니다.
	/// </summary>
	/// <param name="parent">부모 트랜스폼</param>
	/// <param name="name">리소스 이름</param>
	/// <param name="path">리소스 경로</param>
	/// <returns>생성된 AudioSource</returns>
	public static AudioSource CreateAudioSource(Transform parent, string name, string path)
	{
		var go = CreateGameObject(parent, name, path);
		if (go == null) return null;

		// The prefab must carry an AudioSource. If it does not, the created object stays in the
		// scene while this returns null.
		var audioSource = go.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			Debug.LogError(string.Format("[SOLVONOR::ResourceAssetService] {0}:: obj.AudioSource is null, path={1}, name={2}", "CreateAudioSource", path, name));
			return null;
		}
		
		// This assumes clip is assigned. Loading the data up front and stopping the source means
		// it does not play on creation.
		audioSource.clip.LoadAudioData();
		audioSource.playOnAwake = false;
		audioSource.Stop();
			
		return audioSource;
	}

	#endregion

	#region Texture

	public static void SetTexture(UITexture uiTexture, string name)
	{
		var texture = Load<Texture>(name);
		if (texture != null) uiTexture.mainTexture = texture;
	}

	public static void SetTexture(UITexture uiTexture, string name, string path)
	{
		var texture = Load<Texture>(name, path);
		if (texture != null) uiTexture.mainTexture = texture;
	}

	#endregion
}

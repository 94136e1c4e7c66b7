/*
 * Bridges storage-permission calls to the current Android activity, which Awake fetches from
 * UnityPlayer.currentActivity while keeping the object across scene loads. The type argument is
 * ignored, since every call targets the storage methods. A missing activity makes checks return
 * false and requests report false at once. A request stores its callback, flags that the user was
 * asked, and waits for OnComplete_RequestStoragePermission.
 */
using System;
using UnityEngine;

public sealed class PermissionServiceAosListener : MonoBehaviour
{
	private AndroidJavaObject unityPlayerActivity;

	public static PermissionServiceAosListener instance
	{
		get;
		private set;
	}

	System.Action<bool> onCompleteRequest = null;

	public PermissionServiceAosListener()
	{
	}

	private void Awake()
	{
		PermissionServiceAosListener.instance = this;

		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			if (unityPlayer == null)
			{
				Debug.LogError(string.Format("PermissionControl - {0} is not found", "com.unity3d.player.UnityPlayer"));
			}
			else
			{
				unityPlayerActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

				if (unityPlayerActivity == null)
				{
					Debug.LogError("PermissionControl - null == unityPlayerActivity");
				}
			}
		}

		DontDestroyOnLoad(this.gameObject);
	}

	public bool HavePermission(PermissionService.PermissionType type)
	{
		if (unityPlayerActivity == null)
		{
			return false;
		}

		return unityPlayerActivity.Call<bool>("HaveStoragePermission");
	}

	public bool ShouldShowPermissionRationale(PermissionService.PermissionType type)
	{
		if (unityPlayerActivity == null)
		{
			return false;
		}

		return unityPlayerActivity.Call<bool>("ShouldShowStoragePermissionDesc");
	}

	public void RequestPermission(PermissionService.PermissionType type, System.Action<bool> onComplete)
	{
		if (unityPlayerActivity == null)
		{
			onComplete(false);
			return;
		}

		UserStorage.User.didStoragePermissionRequest = true;
		onCompleteRequest = onComplete;
		unityPlayerActivity.Call("RequestStoragePermission");
	}

	public void OnComplete_RequestStoragePermission(string result)
	{
		Action<bool> temp = this.onCompleteRequest;
		this.onCompleteRequest = null;

		if (temp != null)
		{
			// Only the exact string success counts as granted; the callback is cleared first, so
			// it runs at most once per request.
			temp(result == "success");
		}
	}
}

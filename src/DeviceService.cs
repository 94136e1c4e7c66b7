/*
 * Static device helpers. impl is fixed once in the static constructor and supplies the market URLs
 * that OpenMarket passes through OpenUrl. The unique identifier and advertising identifier are
 * cached in PlayerPrefs under "_U5_" and "_ADID_". The advertising identifier falls back to the
 * unique identifier when tracking is off or the request cannot start. GetDeviceType maps the
 * running platform to a numeric string code.
 */
using UnityEngine;


/// <summary>
/// 디바이스 정보관련 서비스
/// </summary>
public sealed class DeviceService
{
	public static readonly DeviceServiceImpl impl;
	
	static DeviceService()
	{	
		impl = new DeviceServiceAos();
	}

	/// <summary>
	/// 인터넷에 접속할 수 있는 상태인지?
	/// </summary>
	/// <returns>가능 여부</returns>
	public static bool CanUseInternet()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static string GetUniqueIdentifier()
	{
		// Once generated and stored, the identifier is returned unchanged on every later call.
		if (PlayerPrefs.HasKey("_U5_"))
		{
			return PlayerPrefs.GetString("_U5_");
		}
		else
		{
			var identifier = string.Empty;
			var bytes = new byte[16];
			for (var i = 0; i < 16; ++i)
			{
				// Random.Range with int bounds excludes the upper bound, so bytes fall in 0..254.
				// Each byte becomes two hex digits, for example 10 gives "A" padded to "0A",
				// building a 32-character string.
				bytes[i] = (byte)UnityEngine.Random.Range(0, 255);
				identifier += bytes[i].ToString("X").PadLeft(2, '0');
			}

			identifier = ConvertUtil.MD5(identifier + System.Guid.NewGuid().ToString() + SystemInfo.deviceModel + SystemInfo.deviceName);
			PlayerPrefs.SetString("_U5_", identifier);
			return identifier;
		}
	}

	public static string GetAdvertisingIdentifier()
	{
		return PlayerPrefs.GetString("_ADID_", "");
	}

	public static void RequestAdvertisingIdentifier(System.Action<string> callback, bool forceRequest = false)
	{	
		// A cached value is returned synchronously unless forceRequest is set.
		if (PlayerPrefs.HasKey("_ADID_") && !forceRequest)
		{
			callback(PlayerPrefs.GetString("_ADID_"));
			return;
		}

		var requested = Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, error) =>
		{
			// The error argument is ignored. When tracking is disabled, the unique identifier is
			// stored as the advertising identifier instead.
			var adid = trackingEnabled ? advertisingId : GetUniqueIdentifier();
			PlayerPrefs.SetString("_ADID_", adid);
			callback(adid);
		});

		// When the async request cannot start, the callback runs synchronously with the unique
		// identifier. Callers must accept either immediate or deferred invocation.
		if (!requested)
		{
			var identifier = GetUniqueIdentifier();
			PlayerPrefs.SetString("_ADID_", identifier);
			callback(identifier);
		}
	}

	public static void OpenUrl(string url)
	{
		// Null or empty URLs, including any an impl returns, make the OpenMarket calls no-ops.
		if (string.IsNullOrEmpty(url)) return;
		
		Application.OpenURL(url);
	}

	public static void OpenMarket(string bundleID)
	{
		OpenUrl(impl.GetMarketURL(bundleID));
	}

	public static void OpenMarket()
	{
		OpenUrl(impl.GetMarketURL());
	}

	public static void OpenMarketForReview()
    {
		OpenUrl(impl.GetMarketReviewURL());
	}

	public static string GetDeviceType()
	{
		// Unlisted platforms get "99". Both editors share "0", PSP2 and PS4 share "11", and the
		// three WSA players share "16".
		var deviceType = "99";
		
		switch (Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor: deviceType = "0"; break;
			case RuntimePlatform.IPhonePlayer: deviceType = "1"; break;
			case RuntimePlatform.Android: deviceType = "2"; break;
			case RuntimePlatform.TizenPlayer: deviceType = "3"; break;
			case RuntimePlatform.WindowsPlayer: deviceType = "4"; break;
			case RuntimePlatform.OSXPlayer: deviceType = "6"; break;
			case RuntimePlatform.LinuxPlayer: deviceType = "8"; break;
			case RuntimePlatform.PSP2:
			case RuntimePlatform.PS4: deviceType = "11"; break;
			case RuntimePlatform.XboxOne: deviceType = "12"; break;
			case RuntimePlatform.WiiU: deviceType = "13"; break;
			case RuntimePlatform.WebGLPlayer: deviceType = "14"; break;
			case RuntimePlatform.tvOS: deviceType = "15"; break;
			case RuntimePlatform.WSAPlayerX86:
			case RuntimePlatform.WSAPlayerX64:
			case RuntimePlatform.WSAPlayerARM: deviceType = "16"; break;
			default: deviceType = "99"; break;
		}
		
		return deviceType;
	}
}

/*
 * Bridges game code to an Android-side SDK through Unity's current player activity, for union
 * services such as login and payment, data queries and reports, and ads, while tracking calls go
 * straight to a C# library. Most public methods forward to a private underscore twin. Apart from
 * the inits, these twins return early, or return an empty string, unless the activity is cached
 * and the matching init flag is set. Results come back through one callback proxy registered on
 * the activity, which calls the On* methods here; those update login and order state, then raise
 * the public Action fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using LanroNor;

public class JallaVexControl : SingletonSO<JallaVexControl>, LanroNor.IY2GameDelegate {

	/// <summary>
	/// Set true just before initY2UnionSDK is sent, so at first it only means the request went out.
	/// OnInit later overwrites it with whether the SDK reported SUCCESS, and a FAIL result lets
	/// _InitUnionSDK send init again.
	/// </summary>
	public bool isInitializedUnionSDK { get; private set; }
	/// <summary>
	/// Set once the data init call is sent and not cleared anywhere in this class. The five data
	/// getters and all report methods check it.
	/// </summary>
	public bool isInitializedDataSDK { get; private set; }
	/// <summary>
	/// Set once initY2AdSDK is sent; ShowAd does nothing until it is true.
	/// </summary>
	public bool isInitializedAdSDK{ get; private set; }
    /// <summary>
    /// Guards every Track* call and is set before the library init runs, so a repeat
    /// InitTrackingSDK returns at once.
    /// </summary>
    public bool isInitializedTrackingSDK { get; private set; }

    /// <summary>
    /// True only while the last OnLogin state was SUCCESS; FAIL, CANCEL and RELOGIN all set it
    /// false.
    /// </summary>
    public bool isLoggedIn { get; private set; }

	/// <summary>
	/// Filled from the uid and token keys of a successful login's JSON. If a later login fails or
	/// its JSON cannot be read, the old value stays.
	/// </summary>
	public LanroNor.UserInfo userInfo { get; private set;}
	/// <summary>
	/// Replaced only on PaymentState.SUCCESS; any other payment state leaves the previous order in
	/// place.
	/// </summary>
	public LanroNor.OrderInfo orderInfo { get; private set;}
    
    /// <summary>
    /// Sent as the only argument of initY2UnionSDK; the data and ad IDs below go to their own init
    /// calls the same way.
    /// </summary>
    private const string Y2_UNION_APP_ID = "YOUR_UNION_APP_ID";

    private const string Y2_DATA_APP_ID = "YOUR_DATA_APP_ID";

	private const string Y2_AD_APP_ID = "YOUR_AD_APP_ID";
    private const string Y2_AD_PLACEMENTID_ID = "";

    private const string Y2_TRACKING_APP_ID = "YOUR_TRACKING_APP_ID";
    /// <summary>
    /// Passed together with the tracking app ID to the tracking library's init.
    /// </summary>
    private const string Y2_TRACKING_CHANNEL_ID = "200";

	/// <summary>
	/// Report type codes, sent as the first argument of reportY2Data; each is a distinct power of
	/// two from 1 to 32.
	/// </summary>
	private const int REPORTDATA_SPLASH = 1;
	private const int REPORTDATA_SERVER_LOGIN = 2;
	private const int REPORTDATA_ROLE_LOGIN = 4;
	private const int REPORTDATA_PAY = 8;
	private const int REPORTDATA_EXITGAME = 16;
	private const int REPORTDATA_CUSTOMDATA = 32;
	
	/// <summary>
	/// Selector values for getY2Data, one bit each from 11 to 15; each getter passes exactly one of
	/// them.
	/// </summary>
	private const int FLAG_GET_UDID						= 1<<11;
	private const int FLAG_GET_UID						= 1<<12;
	
	private const int FLAG_GET_DEVICE_ID				= 1<<13;
	
	private const int FLAG_GET_GAME_CHANNEL				= 1<<14;
	private const int FLAG_GET_AD_CHANNEL				= 1<<15;

    /// <summary>
    /// Created by whichever SDK init first reaches SetJallaVexCallback and registered on the
    /// activity that one time; later inits find it non-null and skip registration.
    /// </summary>
    private JallaVexCallbackImpl_Android callbackImpl;
    /// <summary>
    /// Null until GetUnityPlayerActivity finds the activity; while it is null, every call that goes
    /// through it returns early.
    /// </summary>
    private AndroidJavaObject unityPlayerActivity;
    
    /// <summary>
    /// Each event starts as an empty delegate, so raising it with no subscribers does nothing. The
    /// null checks in the On* methods matter only if a caller assigns null.
    /// </summary>
    public Action<string> onNotSupported = delegate(string a) {};
    public Action<string> onError = delegate(string a) {};
    public Action<LanroNor.InitState> onInit = delegate(LanroNor.InitState a) {};
    public Action<LanroNor.LoginState, string> onLogin = delegate(LanroNor.LoginState a, string b) {};
    public Action<LanroNor.PaymentState, string> onPayment = delegate(LanroNor.PaymentState a, string b) {};
    public Action<LanroNor.SwitchAccountState, string> onSwitchAccount = delegate(LanroNor.SwitchAccountState a, string b) {};
    public Action<LanroNor.QueryOrderState, string> onQueryOrder = delegate(LanroNor.QueryOrderState a, string b) {};
    public Action<LanroNor.AdState, string> onAd = delegate(LanroNor.AdState a, string b) {};
    
    /// <summary>
    /// Starts union, data, ad and tracking in that order. Each init skips itself once its flag is
    /// set, so calling this again only retries the services whose earlier attempt returned before
    /// setting the flag.
    /// </summary>
    public void Init()
    {
        _Init();
    }


    public void InitUnionSDK()
    {
        _InitUnionSDK();
    }

	public string GetGameSdkChannel(){
		return _GetGameSdkChannel();
	}

	public string GetCustomParam(){
		return _GetCustomParam();
	}

    public void OpenGameLogin()
    {
        _OpenGameLogin();
    }

    public void SwitchAccount()
    {
        _SwitchAccount();
    }

    /// <summary>
    /// The outcome is not returned here; it arrives later through OnPayment and the onPayment
    /// event.
    /// </summary>
    public void Pay(LanroNor.ProductInfo info)
    {
        _Pay(info);
    }

    public void ExitSDK()
    {
        _ExitSDK();
    }



    public void InitDataSDK()
    {
        _InitDataSDK();
    }

    /// <summary>
    /// Returns an empty string, not null, when the data service is not ready, so an empty result
    /// can mean either "not ready" or "no value".
    /// </summary>
    public string GetUDID()
    {
        return _GetUDID();
    }

    public string GetUID()
    {
        return _GetUID();
    }

    public string GetDeviceId()
    {
        return _GetDeviceId();
    }

    public string GetGameChannel()
    {
        return _GetGameChannel();
    }

    public string GetAdChannel()
    {
        return _GetAdChannel();
    }

    public void ReportLaunchApplition()
    {
        _ReportLaunchApplition();
    }

    public void ReportServerLogin()
    {
        _ReportServerLogin();
    }

    /// <summary>
    /// Both values are sent as strings unchanged, and nothing here checks their format.
    /// </summary>
    public void ReportPay(string orderId, string money)
    {
        _ReportPay(orderId, money);
    }

    public void ReportExitApplition()
    {
        _ReportExitApplition();
    }

    public void ReportCustomData(string tag, string data)
    {
        _ReportCustomData(tag, data);
    }



    public void InitAdSDK()
    {
        _InitAdSDK();
    }

    public void ShowAd(string tag)
    {
        _ShowAd(tag);
    }

    /// <summary>
    /// Unlike the other inits, this needs no Android activity; it calls the tracking library
    /// directly.
    /// </summary>
    public void InitTrackingSDK()
    {
        if (this.isInitializedTrackingSDK)
            return;

        this.isInitializedTrackingSDK = true;
        
        ReYunSDK.Tracking.Instance.init(Y2_TRACKING_APP_ID, Y2_TRACKING_CHANNEL_ID);
    }

    /// <summary>
    /// This and every other Track* method drops the event without notice when tracking init has not
    /// run.
    /// </summary>
    public void TrackRegist(string account)
    {
        if (!this.isInitializedTrackingSDK)
            return;

        ReYunSDK.Tracking.Instance.register(account);
    }

    public void TrackLogin(string account)
    {
        if (!this.isInitializedTrackingSDK)
            return;

        ReYunSDK.Tracking.Instance.login(account);
    }

    /// <summary>
    /// Arguments pass through in order to the library's payment-start call; TrackPay makes the
    /// matching completion call with the same shape.
    /// </summary>
    public void TrackPayStart(string ryTID, string ryzfType, string hbType, float hbAmount)
    {
        if (!this.isInitializedTrackingSDK)
            return;

        ReYunSDK.Tracking.Instance.setryzfStart(ryTID, ryzfType, hbType, hbAmount);
    }
    
    public void TrackPay(string ryTID, string ryzfType, string hbType, float hbAmount)
    {
        if (!this.isInitializedTrackingSDK)
            return;

        ReYunSDK.Tracking.Instance.setryzf(ryTID, ryzfType, hbType, hbAmount);
    }

    public void TrackDD(string ryTID, string hbType, float hbAmount)
    {
        if (!this.isInitializedTrackingSDK)
            return;

        ReYunSDK.Tracking.Instance.setDD(ryTID, hbType, hbAmount);
    }

    public void TrackEvent(string eventName)
    {
        if (!this.isInitializedTrackingSDK)
            return;

        ReYunSDK.Tracking.Instance.setEvent(eventName);
    }

    /// <summary>
    /// Union runs first, so it is the init that creates and registers the callback proxy when the
    /// activity is found; the data and ad inits then find the proxy already set.
    /// </summary>
    private void _Init()
    {
        this.InitUnionSDK();
        this.InitDataSDK();
        this.InitAdSDK();
        this.InitTrackingSDK();
    }

    /// <summary>
    /// Must run only after unityPlayerActivity is set, because it calls into it; each caller checks
    /// for null first.
    /// </summary>
    private void SetJallaVexCallback()
    {
        if (this.callbackImpl != null)
        {
            return;
        }

        this.callbackImpl = new JallaVexCallbackImpl_Android(this);
        this.unityPlayerActivity.Call("setJallaVexCallback", this.callbackImpl);
    }

    /// <summary>
    /// The activity lookup comes before the flag is set, so a failed lookup leaves the flag false
    /// and a later call can retry. The proxy is registered before initY2UnionSDK so that the init
    /// result has a receiver.
    /// </summary>
    private void _InitUnionSDK()
    {
        this.GetUnityPlayerActivity();
        if (this.unityPlayerActivity == null)
        {
            return;
        }

        if(this.isInitializedUnionSDK)
            return;
        this.isInitializedUnionSDK = true;

        this.SetJallaVexCallback();
        this.unityPlayerActivity.Call("initY2UnionSDK", Y2_UNION_APP_ID);
    }

	private string _GetGameSdkChannel(){
		if (this.unityPlayerActivity == null || !isInitializedUnionSDK)
		{
			return string.Empty;
		}

		return this.unityPlayerActivity.Call<string>("getLanroNorChannel");
	}

	private string _GetCustomParam(){
		if (this.unityPlayerActivity == null || !isInitializedUnionSDK)
		{
			return string.Empty;
		}
		return this.unityPlayerActivity.Call<string>("getJallaVexCustomParam");
	}

    private void _OpenGameLogin()
    {
        if (this.unityPlayerActivity == null || !isInitializedUnionSDK)
        {
            return;
        }

        // Login always sends a map argument, even with no options, so an empty Java HashMap is
        // passed.
        this.unityPlayerActivity.Call("openJallaVexLogin", this.CreateHashMapFromDictainary(null));
    }

    private void _SwitchAccount()
    {
        if (this.unityPlayerActivity == null || !isInitializedUnionSDK)
        {
            return;
        }

        this.unityPlayerActivity.Call("openJallaVexSwitchAccount");
    }

    /// <summary>
    /// Copies seven ProductInfo fields into a Java HashMap under fixed keys, each value as a Java
    /// string; the result comes back through OnPayment.
    /// </summary>
    private void _Pay(LanroNor.ProductInfo info)
    {
        if (this.unityPlayerActivity == null || !isInitializedUnionSDK)
        {
            return;
        }

        var parameters = new Dictionary<string, string>();
		parameters["money"] = info.money;
        parameters["productId"] = info.productId;
        parameters["productName"] = info.productName;
        parameters["productDesc"] = info.productDesc;
		parameters["count"] = info.count;
        parameters["productUnit"] = info.productUnit;
        parameters["extendInfo"] = info.extendInfo;
        this.unityPlayerActivity.Call("payJallaVex", this.CreateHashMapFromDictainary(parameters));
    }

    private void _ExitSDK()
    {
        if (this.unityPlayerActivity == null || !isInitializedUnionSDK)
        {
            return;
        }

        this.unityPlayerActivity.Call("exitJallaVex");
    }




    /// <summary>
    /// Follows the same sequence as the union init: find the activity, set the flag, make sure the
    /// proxy is registered, then send the data app ID.
    /// </summary>
    private void _InitDataSDK()
    {
        this.GetUnityPlayerActivity();
        if (this.unityPlayerActivity == null)
        {
            return;
        }

        if(this.isInitializedDataSDK)
            return;
        this.isInitializedDataSDK = true;

        this.SetJallaVexCallback();
        this.unityPlayerActivity.Call("initY2DataSDK", Y2_DATA_APP_ID);
    }

    private string _GetUDID()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return string.Empty;
        }

        // All five getters share getY2Data and differ only in the flag. For example, GetUID passes
        // 1<<12 = 4096.
        return this.unityPlayerActivity.Call<string>("getY2Data", FLAG_GET_UDID);
    }

    private string _GetUID()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return string.Empty;
        }

        return this.unityPlayerActivity.Call<string>("getY2Data", FLAG_GET_UID);
    }

    private string _GetDeviceId()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return string.Empty;
        }

        return this.unityPlayerActivity.Call<string>("getY2Data", FLAG_GET_DEVICE_ID);
    }

    private string _GetGameChannel()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return string.Empty;
        }

        return this.unityPlayerActivity.Call<string>("getY2Data", FLAG_GET_GAME_CHANNEL);
    }

    private string _GetAdChannel()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return string.Empty;
        }

        return this.unityPlayerActivity.Call<string>("getY2Data", FLAG_GET_AD_CHANNEL);
    }

    private void _ReportLaunchApplition ()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return;
        }

        // Reports with no extra fields still send an empty TreeMap rather than null.
        this.unityPlayerActivity.Call("reportY2Data", REPORTDATA_SPLASH, this.CreateTreeMapFromDictainary(null));
    }

    private void _ReportServerLogin ()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return;
        }

        this.unityPlayerActivity.Call("reportY2Data", REPORTDATA_SERVER_LOGIN, this.CreateTreeMapFromDictainary(null));
    }

    private void _ReportPay (string orderId, string money)
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return;
        }

        // A TreeMap orders keys by string, so the Java side sees money before orderId; likewise, a
        // custom report lists data before tag.
        var parameters = new Dictionary<string, string>();
        parameters["orderId"] = orderId;
        parameters["money"] = money;

        this.unityPlayerActivity.Call("reportY2Data", REPORTDATA_PAY, this.CreateTreeMapFromDictainary(parameters));
    }

    private void _ReportExitApplition ()
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return;
        }

        this.unityPlayerActivity.Call("reportY2Data", REPORTDATA_EXITGAME, this.CreateTreeMapFromDictainary(null));
    }

    private void _ReportCustomData (string tag, string data)
    {
        if (this.unityPlayerActivity == null || !isInitializedDataSDK)
        {
            return;
        }

        var parameters = new Dictionary<string, string>();
        parameters["tag"] = tag;
        parameters["data"] = data;

        this.unityPlayerActivity.Call("reportY2Data", REPORTDATA_CUSTOMDATA, this.CreateTreeMapFromDictainary(parameters));
    }




    private void _InitAdSDK()
    {
        this.GetUnityPlayerActivity();
        if (this.unityPlayerActivity == null)
        {
            return;
        }

        if(this.isInitializedAdSDK)
            return;
        this.isInitializedAdSDK = true;

        this.SetJallaVexCallback();
        // The second argument reaches Java as a boolean false.
        this.unityPlayerActivity.Call("initY2AdSDK", Y2_AD_APP_ID, false);
    }

    /// <summary>
    /// The tag goes to the activity unchanged, and ad results come back through OnAd.
    /// </summary>
    private void _ShowAd(string tag)
    {
        if (this.unityPlayerActivity == null || !isInitializedAdSDK)
        {
            return;
        }
        this.unityPlayerActivity.Call("showAd", tag);
    }

    /// <summary>
    /// Caches UnityPlayer.currentActivity. Once it is non-null, it is never looked up again, and
    /// the using block releases only the class handle, not the cached activity.
    /// </summary>
    private void GetUnityPlayerActivity()
    {
        if (this.unityPlayerActivity != null)
        {
            return;
        }

        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            if (unityPlayer == null)
            {
                Debug.LogError(string.Format("PermissionControl - {0} is not found", "com.unity3d.player.UnityPlayer"));
                return;
            }

            this.unityPlayerActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            if (this.unityPlayerActivity == null)
            {
                Debug.LogError("PermissionControl - null == unityPlayerActivity");
            }
        }
    }

    /// <summary>
    /// Builds a Java HashMap by calling put through raw JNI once per entry. The method ID is
    /// resolved once and one two-slot argument array is reused; the key and value Java strings are
    /// disposed after each put. A null dictionary yields an empty map.
    /// </summary>
    private AndroidJavaObject CreateHashMapFromDictainary(IDictionary<string, string> parameters)
    {
        AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap");

        if (parameters != null)
        {
            IntPtr putMethod = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", 
                "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;"); 
            object[] args = new object[2]; 
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                using (AndroidJavaObject keyJNI = new AndroidJavaObject("java.lang.String", kvp.Key))
                {
                    using (AndroidJavaObject valueJNI = new AndroidJavaObject("java.lang.String", kvp.Value))
                    {
                        args[0] = keyJNI; 
                        args[1] = valueJNI; 
                        // put returns the previous value for the key; that result is not used
                        // here.
                        AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }
        }

        return hashMap;
    }

    /// <summary>
    /// Works like the HashMap builder but creates a java.util.TreeMap, so keys reach Java in string
    /// order; every reportY2Data call uses this one.
    /// </summary>
    private AndroidJavaObject CreateTreeMapFromDictainary (IDictionary<string, string> parameters)
    {
        AndroidJavaObject treeMap = new AndroidJavaObject("java.util.TreeMap");

        if (parameters != null)
        {
            IntPtr putMethod = AndroidJNIHelper.GetMethodID(treeMap.GetRawClass(), "put", 
                "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;"); 
            object[] args = new object[2]; 
            foreach (KeyValuePair<string, string> kvp in parameters)
            {
                using (AndroidJavaObject keyJNI = new AndroidJavaObject("java.lang.String", kvp.Key))
                {
                    using (AndroidJavaObject valueJNI = new AndroidJavaObject("java.lang.String", kvp.Value))
                    {
                        args[0] = keyJNI; 
                        args[1] = valueJNI; 
                        AndroidJNI.CallObjectMethod(treeMap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
                    }
                }
            }
        }

        return treeMap;
    }

	/// <summary>
	/// Called by the Android callback proxy for code -2; the message is passed on unchanged.
	/// </summary>
	public void OnNotSupported(string message)
	{
        if(this.onNotSupported != null)
        {
            this.onNotSupported(message);
        }
	}

	public void OnError(string message)
	{
        if(this.onError != null)
        {
            this.onError(message);
        }
	}

	/// <summary>
	/// Replaces the union flag with the real result. After a FAIL the union calls return early
	/// again, and a later InitUnionSDK sends init once more.
	/// </summary>
	public void OnInit(InitState state)
	{
		this.isInitializedUnionSDK = (state == InitState.SUCCESS);

		if(this.onInit != null)
		{
			this.onInit(state);
		}
	}

	/// <summary>
	/// On SUCCESS, parses the message as a JSON object and reads uid and token. If a key is missing
	/// or the message is not an object, the error is logged, userInfo keeps its earlier value, and
	/// isLoggedIn stays true. Subscribers get the raw message whether or not parsing worked.
	/// </summary>
	public void OnLogin(LoginState state, string message)
	{
        this.isLoggedIn = (state == LoginState.SUCCESS);

        if (isLoggedIn)
        {
            try
            {
                var jsonData = MiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
                this.userInfo = new LanroNor.UserInfo
                {
                    uid = jsonData["uid"].ToString(),
                    token = jsonData["token"].ToString(),
                };
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        if(this.onLogin != null)
        {
            this.onLogin(state, message);
        }
	}

	/// <summary>
	/// Only SUCCESS parses the order, mapping the JSON keys cpOrder, y2Order, sTradeOrder and
	/// extendInfo to the four OrderInfo fields. SUCCESS_REPLACEMENT and the other states pass the
	/// message on without touching orderInfo.
	/// </summary>
	public void OnPayment(PaymentState state, string message)
	{
		if(state == PaymentState.SUCCESS)
		{
			try
			{
                var jsonData = MiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
                this.orderInfo = new LanroNor.OrderInfo
                {
                    cpOrderId = jsonData["cpOrder"].ToString(),
                    y2OrderId = jsonData["y2Order"].ToString(),
                    chOrderId = jsonData["sTradeOrder"].ToString(),
                    extendInfo = jsonData["extendInfo"].ToString(),
                };
				
	            Debug.Log("cpOrderId: " + this.orderInfo.cpOrderId);
	            Debug.Log("y2OrderId: " + this.orderInfo.y2OrderId);
	            Debug.Log("chOrderId: " + this.orderInfo.chOrderId);
	            Debug.Log("extendInfo: " + this.orderInfo.extendInfo);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}

		if(this.onPayment != null)
		{
			this.onPayment(state, message);
		}
	}

	/// <summary>
	/// Switch-account results change no state here, unlike login.
	/// </summary>
	public void OnSwitchAccount(SwitchAccountState state, string message)
	{
        if(this.onSwitchAccount != null)
        {
            this.onSwitchAccount(state, message);
        }
	}

	public void OnQueryOrder(QueryOrderState state, string message)
	{
        if(this.onQueryOrder != null)
        {
            this.onQueryOrder(state, message);
        }
	}

	public void OnAd(AdState state, string message)
	{
        if(this.onAd != null)
        {
            this.onAd(state, message);
        }
	}
}

using UnityEngine;
using System;
using Object = UnityEngine.Object;
using System.Collections;
using System.Collections.Generic;

public class Request : MonoBehaviour
{
    public enum HttpMethod
    {
        Get,
        Post
    }

    public enum ResponseType
    {
        AssetBundle,
        Byte,
        Texture,
        Text,
        Json
    }

    /// <summary>
    /// Values 0 to 2 are local conditions and the rest equal HTTP status codes. ProcError parses
    /// the first three characters of an error text as a number and maps that number onto this enum.
    /// </summary>
    public enum HttpError
    {
        Unknown = 0,								//!< unknown error
        Offline = 1,								//!< offline

        Maintenance = 2,                            //!< 서버점검중
        Unauthorized = 401,                         //!< unauthorized
        Forbidden = 403,                            //!< 금지된 사용자
        RequestTimeout = 408,                       //!< request timeout
        InternalServerError = 500,                  //!< internal server error
        ServiceUnavailable = 503                    //!< service unavailable
    }


    //-------------------------------------------------------------
    // private variables
    //-------------------------------------------------------------
    private const float TIME_OUT = 37f;
    /// <summary>
    /// Timeouts in seconds: 37 for ordinary requests, 87 for asset bundles and 120 for asset
    /// bundles whose URL contains /font/.
    /// </summary>
    private const float TIME_OUT_BUNDLE = 87f;
    private const float TIME_OUT_FONT_BUNDLE = 120f;
    /// <summary>
    /// Counter shared by all requests. Start increments it and wraps it, so request IDs run from 0
    /// to 1000 and then repeat.
    /// </summary>
    private static int REQ_ID = 0;
    private int reqId;                                  //!> Request 구분을 위한 시퀀스 ID
    /// <summary>
    /// Both start values are taken when an attempt passes its precondition checks. Latency is later
    /// measured as realtimeSinceStartup minus reqTime.
    /// </summary>
    private int reqTimeUTC;                             //!> Request 시작 시간
    private float reqTime;                              //!> Request 지연 시간 (RTT)
    private HttpMethod method = HttpMethod.Get;         //!> HTTP method
    private bool secure = false;                        //!> secure mode 사용 여부
    private ResponseType responseType = ResponseType.Json;  //!> 응답 타입
    private string url = null;							//!> URL
    private WWWForm formData = null;						//!> FORM DATA
    private int cache = 0;								//!> Caching 버전

    private bool isFontBundle = false;

    private WWW www = null;								//!> WWW 클래스 (인터페이스)

    /// <summary>
    /// Limit on retryCount plus unsentCount. A value of -1 removes the limit, and 0 allows no
    /// automatic restart after the first failure.
    /// </summary>
    private int retryLimit = 3;									//!> 재시도 횟수
    private int unsentCount = 0;                                //!> attempts that failed before sending; they count toward retryLimit only

    #region Properties . . .
    /// <summary>
    /// Incremented once for each attempt that gets past the offline and URL checks.
    /// </summary>
    public int retryCount { get; private set; }                        //!> 재시도 횟수
    public HttpError error { get; private set; }                      //!> Http 통신 오류
    public string errorDescription { get; private set; }				//!> 오류 내용
    #endregion


    #region Callback functions . . .
    /// <summary>
    /// Callbacks are stored as Delegate and cast with as when called. onRetryConfirm must be
    /// Action&lt;Request&gt;, onFailure Action&lt;HttpError&gt; and onSuccess the Action for the
    /// response type; otherwise the cast yields null and the call throws.
    /// </summary>
    private Delegate onRetryConfirm = null;						//!> 재시도시 확인 버튼 callback
    private Delegate onFailure = null;							//!> 실패시 callback
    private Delegate onSuccess = null;							//!> 성공시 callback
    #endregion

    /// <summary>
    /// 요청 ID 
    /// </summary>
    public static int getLastRequestID()
    {
        return REQ_ID;
    }

    /// <summary>
    /// Stops the running attempt by coroutine name, disposes the open WWW, drops every callback and
    /// removes the component without reporting failure.
    /// </summary>
    public void Kill()
    {
        StopCoroutine("ProcRequest");
        if (www != null)
        {
            www.Dispose();
        }
        www = null;

        onRetryConfirm = null;
        onFailure = null;
        onSuccess = null;

        Object.Destroy(this);
    }

    #region Mono behaviours . . .
    /// <summary>
    /// Unity calls Start after the chained setters have run in the same call that added the
    /// component, so the request begins with its final configuration.
    /// </summary>
    void Start()
    {
        //ID 생성
        REQ_ID++;
        // Example: REQ_ID 1000 becomes 1001, which exceeds 1000 and is reset, so this request gets
        // ID 0.
        if (REQ_ID > 1000)
        {
            REQ_ID = 0;
        }
        reqId = REQ_ID;

        //초기화
        retryCount = 0;

        // Started by name so that StopCoroutine("ProcRequest") in Kill and ProcError can stop it.
        StartCoroutine("ProcRequest");
    }
    #endregion


    #region Coroutines . . .
    /// <summary>
    /// Set by every ProcResponse method, including for a JSON reply that carries an error key.
    /// Checked at the end of ProcRequest to tear the component down.
    /// </summary>
    bool success = false;
    private IEnumerator ProcRequest()
    {
        // Failures found before sending are counted in unsentCount rather than retryCount.
        // ProcError stops coroutines named ProcRequest and may start a new one, so this run is not
        // meant to continue past the yield that follows.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            unsentCount++;
            yield return null;
            ProcError("www.text", string.Format("{0}", (int)HttpError.Offline));
            yield return null;
        }

        if (!url.StartsWith("http") && url.Length < 10)
        {
            unsentCount++;
            yield return null;
            ProcError("url", string.Format("{0}", (int)HttpError.Unknown));
            yield return null;
        }

        // Font bundles get the longest timeout, publish their progress and never retry on failure.
        isFontBundle = url.IndexOf("/font/") > -1 ? true : false;

        retryCount++;

        reqTimeUTC = TimeUtil.GetTimeStamp();
        // The deadline computed next adds the timeout to this clock. A font bundle started at 10 s
        // must finish by 130 s, and a JSON request started then must finish by 47 s.
        reqTime = Time.realtimeSinceStartup;

        // 타임아웃 시간 계산
        float reqTimeout = Time.realtimeSinceStartup + ((responseType == ResponseType.AssetBundle) ? (isFontBundle ? TIME_OUT_FONT_BUNDLE : TIME_OUT_BUNDLE) : TIME_OUT);

        // WWW sends a POST only when it is given form data, so a POST without data gets a single
        // _now field holding the current UTC time.
        if (method == HttpMethod.Post && formData == null)
        {
            formData = new WWWForm();
            formData.AddField("_now", System.DateTime.UtcNow.ToString());
        }

        if (responseType == ResponseType.AssetBundle)
        {
            // LoadFromCacheOrDownload needs Caching.ready. The same URL with the same cache
            // version reuses the cached copy, and form data is not sent for bundles.
            while (!Caching.ready)
                yield return null;

            www = WWW.LoadFromCacheOrDownload(url, cache);
        }
        else
        {
            if (formData != null)
            {
                // ZRI is added only on the first attempt because retries reuse the same WWWForm.
                // Its value is the shared counter at send time.
                if (retryCount == 1)
                {
                    //req_id
                    formData.AddField("ZRI", REQ_ID);
                }
                www = new WWW(url, formData);
            }
            else
                www = new WWW(url);
        }

        // Keeps this attempt's handle, because a retry started from ProcError during this run can
        // replace www before the cleanup below.
        WWW current = www;

        while (!www.isDone)
        {
            if (isFontBundle)
            {
                // Font bundle progress, from 0 to 1, is copied to G.FONT_LOAD_PROGRESS on each
                // polled frame.
                G.FONT_LOAD_PROGRESS = www.progress;
            }

            // On timeout or loss of connectivity, ProcError decides whether to retry and the
            // polling loop is left.
            if (reqTimeout < Time.realtimeSinceStartup)
            {
                ProcError(string.Empty, string.Format("{0}", (int)HttpError.RequestTimeout));
                break;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ProcError(string.Empty, string.Format("{0}", (int)HttpError.Offline));
                break;
            }

            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();


        if (!string.IsNullOrEmpty(www.error))
        {
            //error
            ProcError((responseType == ResponseType.AssetBundle) ? string.Empty : www.text, www.error);
        }
        else
        {
            switch (responseType)
            {
                case ResponseType.AssetBundle:
                    ProcResponseAssetBundle(www.assetBundle);
                    break;

                case ResponseType.Byte:
                    ProcResponseByte(www.bytes);
                    break;

                case ResponseType.Texture:
                    ProcResponseTexture(www.texture);
                    break;

                case ResponseType.Text:
                    // An empty body with no error still fails: ProcError gets an empty error text
                    // and maps it to Unknown.
                    if (string.IsNullOrEmpty(www.text))
                    {
                        ProcError(www.text, www.error);
                    }
                    else
                    {
                        ProcResponseText(www.text.Trim());
                    }
                    break;

                case ResponseType.Json:
                    if (string.IsNullOrEmpty(www.text))
                    {
                        ProcError(www.text, www.error);
                    }
                    else
                    {
                        // In secure mode the trimmed body is decoded with ConvertUtil.Decode
                        // before any JSON check.
                        string response = secure ? ConvertUtil.Decode(www.text.Trim()) : www.text.Trim();

                        // Any body not starting with { or [ is a parse error. It is reported as
                        // InternalServerError and never retried.
                        if (!response.StartsWith("{") && !response.StartsWith("["))
                        {
                            ProcParseError(response);
                        }
                        else
                        {
                            // An array or other non-object JSON yields null here, which is
                            // treated as a parse error.
                            Dictionary<string, object> json = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;

                            yield return new WaitForEndOfFrame();
                            if (json == null)
                            {
                                ProcParseError(response);
                            }
                            else
                            {
                                ProcResponseJson(json);
                            }
                        }
                    }
                    break;
            }
        }

        // Only this attempt's WWW is disposed, and www is cleared only if no newer attempt has
        // replaced it.
        current.Dispose();
        if (www == current)
        {
            www = null;
        }

        // Failure paths tear the component down through LazyDestroy, while success tears it down
        // here once the response has been dispatched.
        if (success)
        {
            onRetryConfirm = null;
            onFailure = null;
            onSuccess = null;
            UnityEngine.Object.Destroy(this);
        }
    }
    #endregion

    #region Setters . . .
    public Request SetRetryLimit(int _retryLimit)
    {
        this.retryLimit = _retryLimit;
        return this;
    }

    public Request SetHttpMethod(HttpMethod _method)
    {
        this.method = _method;
        return this;
    }

    public Request SetSecureMode(bool _secure)
    {
        this.secure = _secure;
        return this;
    }

    public Request SetResponseType(ResponseType _responseType)
    {
        this.responseType = _responseType;
        return this;
    }

    public Request SetUrl(string _url)
    {
        this.url = _url;
        return this;
    }

    /// <summary>
    /// Non-null data forces Post, while null leaves the method as it was set.
    /// </summary>
    public Request SetFormData(WWWForm _formData)
    {
        this.formData = _formData;

        if (this.formData != null)
        {
            this.method = HttpMethod.Post;
        }

        return this;
    }

    public Request SetCacheVersion(int _version)
    {
        this.cache = _version;
        return this;
    }

    /// <summary>
    /// T must match the type the call site casts to, for example Request here, or the stored
    /// callback cannot be invoked.
    /// </summary>
    public Request SetRetryConfirmCallback<T>(System.Action<T> _onRetryConfirm)
    {
        this.onRetryConfirm = _onRetryConfirm;
        return this;
    }

    public Request SetFailureCallback<T>(System.Action<T> _onFailure)
    {
        this.onFailure = _onFailure;
        return this;
    }

    public Request SetSuccessCallback<T>(System.Action<T> _onSuccess)
    {
        this.onSuccess = _onSuccess;
        return this;
    }
    #endregion

    #region Callback functions . . .
    /// <summary>
    /// Answer to the retry-confirm callback. true restarts ProcRequest; false reports the current
    /// error and tears the component down. For a timed-out POST on its first attempt, FZE, FZERT
    /// (seconds since startup at send) and FZEUT (timestamp at send) are added to the form before
    /// it is sent again.
    /// </summary>
    public void Retry(bool _retry)
    {
        if (_retry)
        {
            //ZOMBIE Error Detector
            if (formData != null)
            {
                if (error == HttpError.RequestTimeout)
                {
                    if (retryCount == 1) //뻩은만큼 추가
                    {
                        formData.AddField("FZE", 1);
                        formData.AddField("FZERT", reqTime.ToString());
                        formData.AddField("FZEUT", reqTimeUTC.ToString());
                    }
                }
            }

            StartCoroutine("ProcRequest");
        }
        else
        {
            //실행을 중집하고 리소스 할당해제를 예약한다.
            if (onFailure != null)
            {
                (onFailure as System.Action<HttpError>)(error);
            }

            StartCoroutine(LazyDestroy());
        }
    }

    /// <summary>
    /// Waits until the end of the frame, then disposes the WWW, clears the callbacks and removes
    /// the component.
    /// </summary>
    private IEnumerator LazyDestroy()
    {
        yield return new WaitForEndOfFrame();


        if (www != null)
        {
            www.Dispose();
        }
        www = null;

        onRetryConfirm = null;
        onFailure = null;
        onSuccess = null;

        Object.Destroy(this);
    }

    private void ProcError(string _response, string _error)
    {
        Debug.LogWarning(string.Format("[SOLVONOR::Request] {0}(id={1}):: url = {2}", "ProcError", reqId, url));

        StopCoroutine("ProcRequest");

        // An empty error becomes "0", which maps to Unknown. The full trimmed text is kept in
        // errorDescription before it is cut down.
        if (string.IsNullOrEmpty(_error))
        {
            _error = "0";
        }
        _error = _error.Trim();
        errorDescription = _error;

        // Examples: "408 Request Timeout" becomes "408", which is RequestTimeout. "404 Not Found"
        // gives 404, which is not a member, so InternalServerError. "Could not resolve host" gives
        // "Cou", which fails to parse, so InternalServerError.
        if (_error.Length > 3)
        {
            _error = _error.Substring(0, 3);
        }

        error = HttpError.Unknown;

        int errorCode;
        if (int.TryParse(_error, out errorCode))
        {
            // Enum.Parse on a numeric string returns the value even when it is not a member, which
            // is why IsDefined is checked next.
            error = (HttpError)Enum.Parse(typeof(HttpError), errorCode.ToString());
            if (!Enum.IsDefined(typeof(HttpError), error))
            {
                error = HttpError.InternalServerError;
            }
        }
        else
        {
            error = HttpError.InternalServerError;
        }

        if (!isFontBundle)
        {
            // Offline and RequestTimeout go to the confirm callback whatever the retry count. The
            // component then waits for Retry or Kill.
            if (error == HttpError.Offline || error == HttpError.RequestTimeout)
            {
                if (onRetryConfirm != null)
                {
                    (onRetryConfirm as System.Action<Request>)(this);
                    return;
                }
            }

            // 401 and 403 never retry. With retryLimit 3 and no unsent attempts, failures at
            // retryCount 1 and 2 restart, and the one at 3 reports failure.
            if (error != HttpError.Unauthorized && error != HttpError.Forbidden)
            {
                if (retryLimit == -1 || retryCount + unsentCount < retryLimit)
                {
                    if (onRetryConfirm != null)
                    {
                        (onRetryConfirm as System.Action<Request>)(this);
                    }
                    else
                    {
                        StartCoroutine("ProcRequest");
                    }
                    return;
                }
            }
        }
        // 실패시 callback
        if (onFailure != null)
        {
            (onFailure as System.Action<HttpError>)(error);
        }

        //실행을 중집하고 리소스 할당해제를 예약한다.
        StartCoroutine(LazyDestroy());
    }

    /// <summary>
    /// Reports InternalServerError with no retry and schedules teardown.
    /// </summary>
    private void ProcParseError(string _response)
    {
        Debug.LogWarning(string.Format("[SOLVONOR::Request] {0}(id={1}):: url = {2}", "ProcParseError", reqId, url));

        // 실패시 callback
        if (onFailure != null)
        {
            (onFailure as System.Action<HttpError>)(HttpError.InternalServerError);
        }

        //실행을 중집하고 리소스 할당해제를 예약한다.
        StartCoroutine(LazyDestroy());
    }

    /// <summary>
    /// A bundle with no success callback is unloaded, including any objects loaded from it.
    /// </summary>
    private void ProcResponseAssetBundle(AssetBundle _response)
    {
        success = true;

        RequestManager.AddLatency(url, reqTimeUTC, Time.realtimeSinceStartup - reqTime, 0);

        if (onSuccess != null)
        {
            (onSuccess as System.Action<AssetBundle>).Invoke(_response);
        }
        else
        {
            _response.Unload(true);
        }
        _response = null;
    }

    private void ProcResponseByte(byte[] _response)
    {
        success = true;

        RequestManager.AddLatency(url, reqTimeUTC, Time.realtimeSinceStartup - reqTime, 0);

        if (onSuccess != null)
        {
            (onSuccess as System.Action<byte[]>)(_response);
        }
    }

    private void ProcResponseTexture(Texture2D _response)
    {
        success = true;

        RequestManager.AddLatency(url, reqTimeUTC, Time.realtimeSinceStartup - reqTime, 0);

        if (onSuccess != null)
        {
            (onSuccess as System.Action<Texture2D>)(_response);
        }
    }

    private void ProcResponseText(string _response)
    {
        success = true;

        RequestManager.AddLatency(url, reqTimeUTC, Time.realtimeSinceStartup - reqTime, 0);

        if (onSuccess != null)
        {
            (onSuccess as System.Action<string>)(_response);
        }
    }

    private void ProcResponseJson(Dictionary<string, object> _response)
    {
        success = true;

        // _tm is passed as the server-side time. int.Parse is used here, so the value must be an
        // integer string.
        if (_response.Has("_tm"))
        {
            RequestManager.AddLatency(url, reqTimeUTC, Time.realtimeSinceStartup - reqTime, int.Parse(_response["_tm"].ToString()));
        }
        else
        {
            RequestManager.AddLatency(url, reqTimeUTC, Time.realtimeSinceStartup - reqTime, 0);
        }

        // An error key sends the reply to onFailure instead of onSuccess: "1" is reported as
        // Unauthorized, anything else as InternalServerError. success stays true, so the component
        // is still destroyed.
        if (_response.Has("error"))
        {
            if (onFailure != null)
            {
                if (_response["error"].ToString() == "1")
                {
                    (onFailure as System.Action<HttpError>)(HttpError.Unauthorized);
                }
                else
                {
                    (onFailure as System.Action<HttpError>)(HttpError.InternalServerError);
                }
            }
            return;
        }

        // 성공시 callback
        if (onSuccess != null)
        {
            (onSuccess as System.Action<Dictionary<string, object>>)(_response);
        }
    }
    #endregion
}

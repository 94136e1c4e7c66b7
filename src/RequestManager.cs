/*
 * Creates and configures Request components through static shortcuts and keeps a shared record of
 * request latencies. Each shortcut adds a new Request to the singleton's GameObject and chains its
 * setters in one call, so the configuration is complete before Unity runs the component's Start
 * and the request begins. Shorter overloads forward to a full overload with fixed method, data,
 * security and retry values. Request reports timings through AddLatency, which records them only
 * while useRecordRTT is true, and GetLatency drains the record into one string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class RequestManager : SingletonMB<RequestManager>
{
    #region Static functions for Send Log
    /// <summary>
    /// Off by default. While it is false, AddLatency discards every timing.
    /// </summary>
    public static bool useRecordRTT = false;                             //!< RTT 측정 옵션

    /// <summary>
    /// Static list shared by all requests. It is filled by AddLatency and emptied by GetLatency.
    /// </summary>
    private static List<LatencyInfo> latencyList = new List<LatencyInfo>();   //!< 통신 속도 측정 리스트

    /// <summary>
    /// 매니져 오브젝트 생성
    /// </summary>
    /// <returns>생성된 Request 컴포넌트</returns>
    private static Request CreateRequest()
    {
        // Each call adds a separate component, so several requests can run at once on the same
        // object. Each one removes itself when it finishes or fails.
        return SingletonMB<RequestManager>.instance.gameObject.AddComponent<Request>();
    }

    /// <summary>
    /// The only shortcut that returns its Request, so the caller can keep it and call Kill. It
    /// always allows 3 attempts; _version selects the cached copy.
    /// </summary>
    public static Request GetAssetBundle(string _url, int _version, Action<AssetBundle> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        return CreateRequest()
            .SetHttpMethod(Request.HttpMethod.Get)
            .SetSecureMode(false)
            .SetRetryLimit(3)
            .SetResponseType(Request.ResponseType.AssetBundle)
            .SetUrl(_url)
            .SetCacheVersion(_version)
            .SetRetryConfirmCallback<Request>(_retryConfirmCallback)
            .SetFailureCallback<Request.HttpError>(_failureCallback)
            .SetSuccessCallback<AssetBundle>(_successCallback);
    }

    /// <summary>
    /// The short overloads pass a retry limit of 0, so a failed attempt is never restarted
    /// automatically: after the first failure retryCount is 1, and 1 &lt; 0 is false. Offline and
    /// RequestTimeout still reach the retry-confirm callback.
    /// </summary>
    public static void GetByte(string _url, Action<byte[]> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetByte(Request.HttpMethod.Get, _url, null, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    public static void GetByte(Request.HttpMethod _method, string _url, Action<byte[]> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetByte(_method, _url, null, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    public static void GetByte(Request.HttpMethod _method, string _url, WWWForm _data = null, Action<byte[]> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetByte(_method, _url, _data, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    /// <summary>
    /// SetFormData runs after SetHttpMethod, so non-null data turns the request into a POST even
    /// when Get is passed.
    /// </summary>
    public static void GetByte(Request.HttpMethod _method, string _url, WWWForm _data = null, int _retry = 3, Action<byte[]> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        CreateRequest()
            .SetHttpMethod(_method)
            .SetSecureMode(false)
            .SetRetryLimit(_retry)
            .SetResponseType(Request.ResponseType.Byte)
            .SetUrl(_url)
            .SetFormData(_data)
            .SetRetryConfirmCallback<Request>(_retryConfirmCallback)
            .SetFailureCallback<Request.HttpError>(_failureCallback)
            .SetSuccessCallback<byte[]>(_successCallback);
    }

    /// <summary>
    /// Same forwarding as the byte overloads: GET by default and a retry limit of 0.
    /// </summary>
    public static void GetTexture(string _url, Action<Texture2D> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetTexture(Request.HttpMethod.Get, _url, null, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    public static void GetTexture(Request.HttpMethod _method, string _url, Action<Texture2D> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetTexture(_method, _url, null, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    public static void GetTexture(Request.HttpMethod _method, string _url, WWWForm _data = null, Action<Texture2D> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetTexture(_method, _url, _data, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    /// <summary>
    /// The texture arrives in the success callback as Texture2D.
    /// </summary>
    public static void GetTexture(Request.HttpMethod _method, string _url, WWWForm _data = null, int _retry = 3, Action<Texture2D> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        CreateRequest()
            .SetHttpMethod(_method)
            .SetSecureMode(false)
            .SetRetryLimit(_retry)
            .SetResponseType(Request.ResponseType.Texture)
            .SetUrl(_url)
            .SetFormData(_data)
            .SetRetryConfirmCallback<Request>(_retryConfirmCallback)
            .SetFailureCallback<Request.HttpError>(_failureCallback)
            .SetSuccessCallback<Texture2D>(_successCallback);
    }

    /// <summary>
    /// Same forwarding again: GET by default and a retry limit of 0.
    /// </summary>
    public static void GetText(string _url, Action<string> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetText(Request.HttpMethod.Get, _url, null, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    public static void GetText(Request.HttpMethod _method, string _url, Action<string> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetText(_method, _url, null, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    public static void GetText(Request.HttpMethod _method, string _url, WWWForm _data = null, Action<string> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetText(_method, _url, _data, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    /// <summary>
    /// The response body is trimmed before the success callback, and an empty body is reported as a
    /// failure.
    /// </summary>
    public static void GetText(Request.HttpMethod _method, string _url, WWWForm _data = null, int _retry = 3, Action<string> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        CreateRequest()
            .SetHttpMethod(_method)
            .SetSecureMode(false)
            .SetRetryLimit(_retry)
            .SetResponseType(Request.ResponseType.Text)
            .SetUrl(_url)
            .SetFormData(_data)
            .SetRetryConfirmCallback<Request>(_retryConfirmCallback)
            .SetFailureCallback<Request.HttpError>(_failureCallback)
            .SetSuccessCallback<string>(_successCallback);
    }

    /// <summary>
    /// Plain GET without secure decoding and without automatic retries.
    /// </summary>
    public static void GetJson(string _url, Action<Dictionary<string, object>> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetJson(Request.HttpMethod.Get, _url, null, false, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    /// <summary>
    /// Always a POST without secure decoding. With null data, Request adds a single _now field.
    /// </summary>
    public static void GetJson(string _url, WWWForm _data = null, Action<Dictionary<string, object>> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetJson(Request.HttpMethod.Post, _url, _data, false, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    /// <summary>
    /// Secure decoding is on unless _secure is false, so the body is decoded with
    /// ConvertUtil.Decode before it is parsed.
    /// </summary>
    public static void GetJson(string _url, WWWForm _data = null, bool _secure = true, Action<Dictionary<string, object>> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        GetJson(Request.HttpMethod.Post, _url, _data, _secure, 0, _successCallback, _failureCallback, _retryConfirmCallback);
    }

    /// <summary>
    /// Called directly, this overload defaults to secure decoding and 3 attempts.
    /// </summary>
    public static void GetJson(Request.HttpMethod _method, string _url, WWWForm _data = null, bool _secure = true, int _retry = 3, Action<Dictionary<string, object>> _successCallback = null, Action<Request.HttpError> _failureCallback = null, Action<Request> _retryConfirmCallback = null)
    {
        CreateRequest()
            .SetHttpMethod(_method)
            .SetSecureMode(_secure)
            .SetRetryLimit(_retry)
            .SetResponseType(Request.ResponseType.Json)
            .SetUrl(_url)
            .SetFormData(_data)
            .SetRetryConfirmCallback<Request>(_retryConfirmCallback)
            .SetFailureCallback<Request.HttpError>(_failureCallback)
            .SetSuccessCallback<Dictionary<string, object>>(_successCallback);
    }

    /// <summary>
    /// RTT 기록용
    /// </summary>
    public static void AddLatency(string _url, int _reqTimeUTC, float _latency, int _reqTimeServerUTC = 0)
    {
        if (useRecordRTT == false)
        {
            return;
        }

        // When G.API_HOST occurs in the URL, that many leading characters are dropped, leaving the
        // path for a URL that starts with the host.
        if (_url.IndexOf(G.API_HOST) > -1)
        {
            _url = _url.Substring(G.API_HOST.Length);
        }

        // Latency is stored in whole milliseconds, rounded down. For example, 0.2345 s becomes
        // 234.
        latencyList.Add(
            new LatencyInfo
            {
                url = _url,
                requestTime = _reqTimeUTC,
                requestTimeServer = _reqTimeServerUTC,
                latency = Mathf.FloorToInt(_latency * 1000f)
            }
        );
    }

    /// <summary>
    /// RTT 기록용
    /// </summary>
    public static string GetLatency()
    {
        // Returns an empty string when nothing has been recorded.
        if (latencyList.IsNullOrEmpty())
        {
            return string.Empty;
        }

        string strLatencyText = string.Empty;
        foreach (var wLatencyInfo in latencyList)
        {
            // Entries are joined with "@", so three recorded entries give "a@b@c".
            if (strLatencyText != string.Empty)
            {
                strLatencyText += "@";
            }

            strLatencyText += wLatencyInfo.ToString();
        }

        // The list is cleared, so each entry is returned by only one call.
        latencyList.Clear();

        return strLatencyText;
    }
    #endregion
}

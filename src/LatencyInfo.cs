/*
 * Formats one request's timings as a comma-separated line, URL-escaping the address so it cannot
 * add separators.
 */
using UnityEngine;

/// <summary>
/// 网络请求延时类
/// </summary>
public struct LatencyInfo
{
    public string url;
    public int requestTime;
    public int requestTimeServer;
    public int latency;

    public override string ToString()
    {
        return string.Format("{0},{1},{2},{3}",
            requestTime,
            requestTimeServer,
            latency,
            WWW.EscapeURL(url));
    }
}

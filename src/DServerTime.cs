/*
 * Estimates the current server time by adding the real time elapsed since the last SetTime call to
 * the value the server sent.
 */
using UnityEngine;

public class DServerTime
{
    public DServerTime()
    {
        time = 0;
    }

    public int time { get; private set; }
    public float updated { get; private set; }
    /// <summary>
    /// For example, SetTime(1000) at realtime 50.0 reads 1004 at realtime 53.6, since 1003.6 rounds
    /// up. A time of 0 means not yet set and returns 0.
    /// </summary>
    public int now { get { return time == 0 ? 0 : Mathf.RoundToInt(time + (Time.realtimeSinceStartup - updated)); } }

    public void SetTime(int _time)
    {
        time = _time;
        updated = Time.realtimeSinceStartup;
    }
}

/*
 * Count and max for one battery type, both kept in SafeInt. There are also two countdowns (remain,
 * remainAd) in seconds, measured from the shared updated timestamp.
 */
using UnityEngine;


public class DBatteryInfo
{
    SafeInt countF = new SafeInt();
    public int count
    {
        get
        {
            return countF.Get();
        }

        set
        {
            countF.Reset(value);
        }
    }

    SafeInt maxF = new SafeInt();
    public int max
    {
        get
        {
            return maxF.Get();
        }

        set
        {
            maxF.Reset(value);
        }
    }

    public int remain;
    public int remainAd;
    public float updated;

    public int remainTime
    {
        get
        {
            // Zero means no timer. Otherwise, for example, remain 31 with updated 100 and a
            // current time of 110.4 gives round(20.6) = 21, and the result never goes below 0.
            return 0 == remain ? 0 : Mathf.Max(0, Mathf.RoundToInt(remain - (Time.realtimeSinceStartup - updated)));
        }
    }

    public int remainTimeAd
    {
        get
        {
            // Counts down from the same updated stamp as remain.
            return 0 == remainAd ? 0 : Mathf.Max(0, Mathf.RoundToInt(remainAd - (Time.realtimeSinceStartup - updated)));
        }
    }
}

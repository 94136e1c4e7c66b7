/*
 * Provides two small progress trackers: a step counter that reports whether steps remain, and a
 * float tracker whose ratio is clamped to the range 0 to 1.
 */
using UnityEngine;

public class DProgressCount  
{
    public int curr;
    public int total;

    public DProgressCount(int _total)
    {
        total = _total;
        curr = 0;
    }

    public bool hasNext
    {
        // A total of 0 or less gives false from the start.
        get { return curr < total; }
    }
}

public class DProgressPercent
{
    public bool isComplete;

    public float max;
    public float cur;
    public float time;

    public DProgressPercent(float _max)
    {
        isComplete = false;
        cur = 0;
        max = _max;

        // Records Time.time at creation.
        time = Time.time;
    }

    public float p
    {
        // For example, cur 30 with max 120 gives 0.25, and cur above max clamps to 1. A max of 0
        // or less reports 1, as if complete.
        get { return max > 0 ? Mathf.Clamp01(cur / max) : 1; }
    }
}

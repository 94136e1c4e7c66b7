/*
 * Holds an int as fake minus a random offset, and picks a new offset on every reset and increment.
 * Get always returns fake minus rnd.
 */
using System;
using UnityEngine;

public class SafeInt {
    private int rnd;
    private int fake;
    private int tmp;

    public SafeInt() { Reset(0); }
    public SafeInt(int _v) { Reset(_v); }

    public void Reset(int _v) {
        rnd = 1628 + Mathf.FloorToInt(UnityEngine.Random.Range(3f, 6518f));
        fake = rnd + _v;
    }

    public int Get() {
        return fake - rnd;
    }

    public void Incr(int _v) {
        // The current value plus the increment is computed before rnd changes, then stored against
        // the new offset.
        tmp = fake - rnd + _v;
        rnd = 1628 + Mathf.FloorToInt(UnityEngine.Random.Range(3f, 6518f));
        fake = rnd + tmp;
    }
}

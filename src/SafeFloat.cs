/*
 * Stores a float as a fixed-point integer (value times precision, rounded), split over up to ten
 * queued increments. The sum is held only as fake minus a random rnd.
 */
using System;
using UnityEngine;

public class SafeFloat {
    private int rnd;
    private int fake;
    private int tmp;

    /// <summary>
    /// The default of 100000 keeps five decimal places. It also limits the stored value to about
    /// ±21474 before the int sum overflows.
    /// </summary>
    private int precision;
    /// <summary>
    /// Slot 0 holds the base value and slots 1..queueIdx hold later increments. Calc sums slots 0
    /// through queueIdx.
    /// </summary>
    private int[] queue;
    private int queueIdx = 0;

    public SafeFloat() { precision = 100000; Reset(0f); }
    public SafeFloat(int _v) { precision = 100000; Reset(_v); }

    public void SetPrecision(int _precision) {
        tmp = Calc();
        // The value is read under the old precision and re-stored under the new one, so digits
        // beyond the new precision are rounded away.
        float _oldValue = Get();
        precision = _precision;
        Reset(_oldValue);
    }

    public void Reset(float _v) {
        queue = new int[10] { Mathf.RoundToInt(_v * precision), 0, 0, 0, 0, 0, 0, 0, 0, 0 };
        queueIdx = 0;
        // A fresh random offset of at least 1631 is chosen on every reset.
        rnd = 1628 + Mathf.FloorToInt(UnityEngine.Random.Range(3f, 6518f));
        tmp = Calc();
        fake = rnd + tmp;
    }

    public float Get() {
        return (fake - rnd) / (precision*1f);
    }

    public void Incr(float _v) {
        int _value = Mathf.RoundToInt(_v * precision);
        // With all ten slots used, the running sum is folded into slot 0 and the new increment
        // goes in slot 1. The offset is also re-randomised.
        if(queueIdx == 9) {
            tmp = Calc();
            queue[0] = tmp;
            queue[1] = _value;
            queueIdx = 1;
            tmp = Calc();

            rnd = 1628 + Mathf.FloorToInt(UnityEngine.Random.Range(3f, 6518f));
            fake = rnd + tmp;
        } else {
            queueIdx++;
            // Example: Reset(1.5) then Incr(0.25) gives queue 150000, 25000, a sum of 175000, and
            // Get 1.75.
            queue[queueIdx] = _value;
            tmp = Calc();
            fake = rnd + tmp;
        }
    }

    public bool Equal(float _v) {
        // Compares in fixed point, so values that round to the same integer at this precision
        // count as equal.
        return fake - rnd == Mathf.RoundToInt(_v * precision);
    }

    int Calc() {
        int tmp = 0;
        switch(queueIdx) {
            case 0: tmp = queue[0]; break;
            case 1: tmp = queue[0] + queue[1]; break;
            case 2: tmp = queue[0] + queue[1] + queue[2]; break;
            case 3: tmp = queue[0] + queue[1] + queue[2] + queue[3]; break;
            case 4: tmp = queue[0] + queue[1] + queue[2] + queue[3] + queue[4]; break;
            case 5: tmp = queue[0] + queue[1] + queue[2] + queue[3] + queue[4] + queue[5]; break;
            case 6: tmp = queue[0] + queue[1] + queue[2] + queue[3] + queue[4] + queue[5] + queue[6]; break;
            case 7: tmp = queue[0] + queue[1] + queue[2] + queue[3] + queue[4] + queue[5] + queue[6] + queue[7]; break;
            case 8: tmp = queue[0] + queue[1] + queue[2] + queue[3] + queue[4] + queue[5] + queue[6] + queue[7] + queue[8]; break;
            case 9: tmp = queue[0] + queue[1] + queue[2] + queue[3] + queue[4] + queue[5] + queue[6] + queue[7] + queue[8] + queue[9]; break;
            default: tmp = 0; break;
        }
        return tmp;
    }
}

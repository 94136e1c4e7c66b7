/*
 * Keeps counts and regeneration countdowns for five free ad ticket kinds, in DBatteryInfo entries
 * keyed by the TYPE_REWARD value. The constructor creates all five entries up front, so lookups
 * for those types succeed, while any other type makes the dictionary throw KeyNotFoundException.
 * UpdateByJson reads the "regen" object, keyed by each type's numeric string, and then sets ready.
 */
using System.Collections.Generic;
using UnityEngine;

public class DFreeAdTickets
{
    public bool ready;  // 데이터 확보 여부

    private Dictionary<int, DBatteryInfo> infoList;

    public DFreeAdTickets()
    {
        infoList = new Dictionary<int, DBatteryInfo>()
        {
            { (int)TYPE_REWARD.spin1D, new DBatteryInfo() },
            { (int)TYPE_REWARD.spin4H, new DBatteryInfo() },
            { (int)TYPE_REWARD.tbox1D, new DBatteryInfo() },
            { (int)TYPE_REWARD.tbox4H, new DBatteryInfo() },
            { (int)TYPE_REWARD.cube4H, new DBatteryInfo() }
        };
    }

    public int GetCount(TYPE_REWARD _type)
    {
        return infoList[ConvertToInt(_type)].count;
    }

    public int GetRemainTime(TYPE_REWARD _type)
    {
        return infoList[ConvertToInt(_type)].remainTime;
    }

    public bool CanUse(TYPE_REWARD _type)
    {
        // A ticket is usable only while its count is positive; the remaining time is not checked.
        return GetCount(_type) > 0;
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("regen"))
        {
            var jsonRegen = _json["regen"] as Dictionary<string, object>;
            // Server keys are the decimal string of the enum value.
            var itemKey = ConvertToInt(TYPE_REWARD.spin1D).ToString();
            if (jsonRegen.Has(itemKey))
                UpdateInfo(TYPE_REWARD.spin1D, jsonRegen[itemKey] as Dictionary<string, object>);

            itemKey = ConvertToInt(TYPE_REWARD.spin4H).ToString();
            if (jsonRegen.Has(itemKey))
                UpdateInfo(TYPE_REWARD.spin4H, jsonRegen[itemKey] as Dictionary<string, object>);

            itemKey = ConvertToInt(TYPE_REWARD.tbox1D).ToString();
            if (jsonRegen.Has(itemKey))
                UpdateInfo(TYPE_REWARD.tbox1D, jsonRegen[itemKey] as Dictionary<string, object>);

            itemKey = ConvertToInt(TYPE_REWARD.tbox4H).ToString();
            if (jsonRegen.Has(itemKey))
                UpdateInfo(TYPE_REWARD.tbox4H, jsonRegen[itemKey] as Dictionary<string, object>);

            itemKey = ConvertToInt(TYPE_REWARD.cube4H).ToString();
            if (jsonRegen.Has(itemKey))
                UpdateInfo(TYPE_REWARD.cube4H, jsonRegen[itemKey] as Dictionary<string, object>);
        }

        // ready becomes true even when "regen" is absent or holds none of the five keys.
        ready = true;
    }

    void UpdateInfo(TYPE_REWARD _type, Dictionary<string, object> _json)
    {
        // ex: {"cnt"="1","is_full":"Y", "rem":38789, "d"=""}
        var info = infoList[ConvertToInt(_type)];
        // cnt and rem are required; the other keys in the example are not read.
        info.count = int.Parse(_json["cnt"].ToString());
        info.remain = int.Parse(_json["rem"].ToString());
        // A positive remaining time gets one extra second, so rem 38789 becomes 38790; zero stays
        // zero.
        if (0 < info.remain)
            info.remain += 1;
        // Paired with remain so that elapsed time can be measured from this update.
        info.updated = Time.realtimeSinceStartup;
    }

    int ConvertToInt(TYPE_REWARD _type)
    {
        return (int)_type;
    }
}

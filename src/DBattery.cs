/*
 * Tracks battery state per TYPE_BATTERY in two tables of DBatteryInfo. infoList holds the regular
 * count, max and timer, and ftInfoList holds the free-time entries. The enum's integer value is
 * used directly as the dictionary key, so any type used must cast to a key of the table it reads.
 * UpdateByJson fills both tables from the server, and the other UpdateByJson overload sets only
 * the maximums. CanUse combines a regular count with the free-time entries.
 */
using System.Collections.Generic;
using UnityEngine;


public class DBattery
{
    public bool ready;



    /// <summary>
    /// Keys 1 to 3; normal, crazy and race are read here.
    /// </summary>
    Dictionary<int, DBatteryInfo> infoList;
    /// <summary>
    /// Keys 1 to 4; TYPE_BATTERY.all is written only to this table.
    /// </summary>
    Dictionary<int, DBatteryInfo> ftInfoList;



    public DBattery()
    {
        infoList = new Dictionary<int, DBatteryInfo>
        {
            { 1, new DBatteryInfo() },
            { 2, new DBatteryInfo() },
            { 3, new DBatteryInfo() },
        };

        ftInfoList = new Dictionary<int, DBatteryInfo>
        {
            { 1, new DBatteryInfo() },
            { 2, new DBatteryInfo() },
            { 3, new DBatteryInfo() },
            { 4, new DBatteryInfo() },
        };
    }

    public int GetCount(TYPE_BATTERY _type)
    {
        return infoList[ConvertToInt(_type)].count;
    }

    public int GetMax(TYPE_BATTERY _type)
    {
        return infoList[ConvertToInt(_type)].max;
    }

    public int GetRemainTime(TYPE_BATTERY _type)
    {
        return infoList[ConvertToInt(_type)].remainTime;
    }

    public bool HasFT(TYPE_BATTERY _type)
    {
        // Free time counts only while both its count and its remaining time are positive.
        return ftInfoList[ConvertToInt(_type)].count > 0 && ftInfoList[ConvertToInt(_type)].remainTime > 0;
    }

    public int GetRemainFreeTime(TYPE_BATTERY _type)
    {
        return ftInfoList[ConvertToInt(_type)].remainTime;
    }

    public bool CanUse(TYPE_BATTERY _type)
    {
        // Usable with a regular charge, or with free time for this type or for all types.
        return GetCount(_type) > 0 || HasFT(_type) || HasFT(TYPE_BATTERY.all);
    }

    /// <summary>
    /// The array order is normal, crazy, race, so at least three elements are needed.
    /// </summary>
    public void UpdateByJson(int[] _list)
    {
        infoList[ConvertToInt(TYPE_BATTERY.normal)].max = _list[0];
        infoList[ConvertToInt(TYPE_BATTERY.crazy)].max = _list[1];
        infoList[ConvertToInt(TYPE_BATTERY.race)].max = _list[2];
    }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("key1"))
        {
            // "key1" to "key3" fill the regular entries for normal, crazy and race.
            UpdateInfo(false, TYPE_BATTERY.normal, _json["key1"] as Dictionary<string, object>);
        }

        if (_json.Has("key2"))
        {
            UpdateInfo(false, TYPE_BATTERY.crazy, _json["key2"] as Dictionary<string, object>);
        }

        if (_json.Has("key3"))
        {
            UpdateInfo(false, TYPE_BATTERY.race, _json["key3"] as Dictionary<string, object>);
        }

        if (_json.Has("regen"))
        {
            Dictionary<string, object> regen = _json["regen"] as Dictionary<string, object>;

            string str = string.Empty;
            // Free-time entries come under "regen" with the keys "7", "8", "9" and "10", for
            // normal, crazy, race and all.
            str = 7.ToString();

            if (regen.Has(str))
            {
                UpdateInfo(true, TYPE_BATTERY.normal, regen[str] as Dictionary<string, object>);
            }

            str = 8.ToString();

            if (regen.Has(str))
            {
                UpdateInfo(true, TYPE_BATTERY.crazy, regen[str] as Dictionary<string, object>);
            }

            str = 9.ToString();

            if (regen.Has(str))
            {
                UpdateInfo(true, TYPE_BATTERY.race, regen[str] as Dictionary<string, object>);
            }

            str = 10.ToString();

            if (regen.Has(str))
            {
                UpdateInfo(true, TYPE_BATTERY.all, regen[str] as Dictionary<string, object>);
            }
        }

        // Set after any call, even one with none of these keys.
        ready = true;
    }

    void UpdateInfo(bool _isFT, TYPE_BATTERY _batteryType, Dictionary<string, object> _json)
    {
        DBatteryInfo info = _isFT ? ftInfoList[ConvertToInt(_batteryType)] : infoList[ConvertToInt(_batteryType)];
        // "cnt" and "rem" are both required in each entry.
        info.count = int.Parse(_json["cnt"].ToString());
        info.remain = int.Parse(_json["rem"].ToString());
        // One second is added to a positive remaining time, so a rem of 30 becomes 31. The stamp
        // on the next line is the moment remainTime counts down from.
        if (0 < info.remain) info.remain += 1;
        info.updated = Time.realtimeSinceStartup;
    }

    int ConvertToInt(TYPE_BATTERY _batteryType)
    {
        return (int)_batteryType;
    }
}

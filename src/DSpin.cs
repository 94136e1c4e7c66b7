/*
 * Tracks spin state. One UpdateByJson overload replaces the reward list. The other reads battery
 * regeneration data into info and chooses between free and ad money types, so the two overloads
 * update separate state.
 */
using System.Collections.Generic;

public class DSpin
{
    public bool ready;

    public DSpin()
    {
        items = new List<DReward>();
        info = new DBatteryInfo();
        moneyType = TYPE_MONEY.free;
    }

    public List<DReward> items { get; private set; }
    public DBatteryInfo info { get; private set; }
    public TYPE_MONEY moneyType { get; private set; }

    public void UpdateByJson(List<object> json)
    {
        // The list is cleared before the null-or-empty check, so empty input leaves no items.
        items.Clear();
        if (json.IsNullOrEmpty()) return;

        foreach (Dictionary<string, object> item in json)
        {
            items.Add(new DReward(item));
        }
    }

    public void UpdateByJson(Dictionary<string, object> json)
    {
        // ready is set even when the dictionary is null or empty.
        ready = true;
        if (json.IsNullOrEmpty()) return;

        if (!json.Has("regen")) return;
        var battery = json["regen"] as Dictionary<string, object>;
        // Battery entries are keyed by the enum's numeric value written as a string.
        var key = "" + (int)TYPE_BATTERY.normal;
        if (battery.Has(key))
        {
            var regen = battery[key] as Dictionary<string, object>;
            info.count = int.Parse(regen["cnt"].ToString());
            info.remain = int.Parse(regen["rem"].ToString());
            // Only the normal battery stamps the realtime of this update.
            info.updated = UnityEngine.Time.realtimeSinceStartup;
            moneyType = TYPE_MONEY.free;
        }

        key = "" + (int)TYPE_BATTERY.adv;
        if (battery.Has(key))
        {
            var regen = battery[key] as Dictionary<string, object>;
            info.remainAd = int.Parse(regen["rem"].ToString());
            // remainAd is always refreshed, but the ad count and ad money type apply only when the
            // count is 0. For example, normal cnt 0 with adv cnt 3 gives count 3 and ad. Normal
            // cnt 2 keeps count 2 and free. With no normal key present, count is left over from an
            // earlier call.
            if (info.count > 0) return;
            info.count = int.Parse(regen["cnt"].ToString());
            moneyType = TYPE_MONEY.ad;
        }
    }
}

/*
 * Adventure mission parsed from JSON. The sign of "type" picks the comparison direction (isGT),
 * the limit is held in a SafeInt, and the reward is read from the same dictionary.
 */
using UnityEngine;
using System.Collections.Generic;


public class DAdventureMission
{
    public DAdventureMission() { }

    public DAdventureMission(Dictionary<string, object> _json)
    {
        UpdateByJson(_json);
    }

    public TYPE_ADVENTURE_MISSION type { get; private set; }
    public bool isGT { get; private set; }

    SafeInt limitF = new SafeInt();
    public int limit
    {
        get
        {
            return limitF.Get();
        }
    }

    public DReward reward { get; private set; }

    public bool isClear { get; private set; }

    public void UpdateByJson(Dictionary<string, object> _json)
    {
        int typeNum = int.Parse(_json["type"].ToString());

        // Negative means "not greater-than". For example, -3 gives type 3 with isGT false, while 0
        // or any positive value gives isGT true.
        if (typeNum < 0)
        {
            isGT = false;
            typeNum = -typeNum;
        }
        else
        {
            isGT = true;
        }

        // Enum.Parse on a numeric string accepts numbers that the enum does not define.
        type = (TYPE_ADVENTURE_MISSION)System.Enum.Parse(typeof(TYPE_ADVENTURE_MISSION), typeNum.ToString());

        limitF.Reset(int.Parse(_json["limit"].ToString()));
        reward = new DReward(_json);
        // "type", "limit" and "clear" are all required; a missing key throws.
        isClear = _json["clear"].ToString() == "1";
    }
}

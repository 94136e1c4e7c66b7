/*
 * Keeps one DPrice for each priced item: the cube, three keys, three boosters and two retry kinds.
 * The constructor creates every DPrice once, and UpdateByJson only updates those same objects in
 * place. A reference returned by GetKeyPrice or GetBoosterPrice therefore reflects later updates.
 * A key missing from the update dictionary leaves that item's previous price as it was.
 */
using System.Collections.Generic;
using UnityEngine;

public class DPriceTable
{
    public DPrice cube { get; private set; }
    public DPrice key1 { get; private set; }
    public DPrice key2 { get; private set; }
    public DPrice key3 { get; private set; }
    public DPrice booster1 { get; private set; }
    public DPrice booster2 { get; private set; }
    public DPrice booster3 { get; private set; }
    public DPrice retryRevive { get; private set; }
    public DPrice retryCrazy { get; private set; }

    public DPriceTable()
    {
        cube = new DPrice();
        key1 = new DPrice();
        key2 = new DPrice();
        key3 = new DPrice();
        booster1 = new DPrice();
        booster2 = new DPrice();
        booster3 = new DPrice();
        retryRevive = new DPrice();
        retryCrazy = new DPrice();
    }

    /// <summary>
    /// Maps battery types to keys: normal gives key1, crazy gives key2 and race gives key3. Any
    /// other battery type returns null.
    /// </summary>
    public DPrice GetKeyPrice(TYPE_BATTERY _type)
    {
        switch (_type)
        {
            case TYPE_BATTERY.normal: return key1;
            case TYPE_BATTERY.crazy: return key2;
            case TYPE_BATTERY.race: return key3;
        }

        return null;
    }

    /// <summary>
    /// Only booster1, booster2 and booster3 have a price here. Any other reward type returns null.
    /// </summary>
    public DPrice GetBoosterPrice(TYPE_REWARD _type)
    {
        switch (_type)
        {
            case TYPE_REWARD.booster1: return booster1;
            case TYPE_REWARD.booster2: return booster2;
            case TYPE_REWARD.booster3: return booster3;
        }

        return null;
    }

    /// <summary>
    /// Each present value is passed to DPrice.Update as its ToString() text, and DPrice does its
    /// own parsing. A key that is missing is skipped, not reset.
    /// </summary>
    public void UpdateByJson(Dictionary<string, object> _json)
    {
        if (_json.Has("cube")) cube.Update(_json["cube"].ToString());
        if (_json.Has("key1")) key1.Update(_json["key1"].ToString());
        if (_json.Has("key2")) key2.Update(_json["key2"].ToString());
        if (_json.Has("key3")) key3.Update(_json["key3"].ToString());
        if (_json.Has("booster1")) booster1.Update(_json["booster1"].ToString());
        if (_json.Has("booster2")) booster2.Update(_json["booster2"].ToString());
        if (_json.Has("booster3")) booster3.Update(_json["booster3"].ToString());
        if (_json.Has("retryRevive")) retryRevive.Update(_json["retryRevive"].ToString());
        if (_json.Has("retryCrazy")) retryCrazy.Update(_json["retryCrazy"].ToString());
    }
}

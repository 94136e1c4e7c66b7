/*
 * Describes a reward: a type, a parameter and an amount, with display text from TableRewardType.
 * It can be built by copying another reward, from explicit values, or from JSON through the
 * virtual Init that subclasses extend. A gatcha reward carrying ext is normalized to a plain car
 * or pet whose param comes from ext pid. Car and pet rewards also get a texture from PrefabUtil.
 */
using System.Collections.Generic;
using MiniJSON;

public class DReward
{
    public TYPE_REWARD type;
    public int param;
    public int amount;
    public string name;
    public string desc;
    public string icon;

    public string texture;

    public Dictionary<string, object> ext;
    public int bube;

    public DReward(DReward _target)
    {
        type = _target.type;
        param = _target.param;
        amount = _target.amount;
        // ext is a reference assignment, so the copy and the original share one dictionary.
        ext = _target.ext;
        bube = _target.bube;
        name = _target.name;
        desc = _target.desc;
        icon = _target.icon;
        texture = _target.texture;
    }

    /// <summary>
    /// Sets name, desc and icon from the table but never texture. A car or pet reward built this
    /// way has no texture.
    /// </summary>
    public DReward(TYPE_REWARD _type, int _param, int _amount)
    {
        type = _type;
        param = _param;
        amount = _amount;
        ext = null;
        bube = 0;
       RowRewardType info = Singleton<TableRewardType>.instance.GetInfo((int)type);
        
        name = info.name;
        desc = info.desc;
        icon = info.icon;
    }

    public DReward(Dictionary<string, object> _json)
    {
        Init(_json);
    }

    public DReward(string _json)
    {
        Init(Json.Deserialize(_json.Trim()) as Dictionary<string, object>);
    }

    /// <summary>
    /// isCar and isPet also include the gatcha variants, so they hold both before and after
    /// normalization.
    /// </summary>
    public bool isCar { get { return type == TYPE_REWARD.car || type == TYPE_REWARD.carGatcha; } }
    public bool isPet { get { return type == TYPE_REWARD.pet || type == TYPE_REWARD.petGatcha; } }

    public virtual void Init(Dictionary<string, object> _json)
    {
        // The short keys rt, rp and ra take precedence over type, param and amount. For example,
        // {"rt":5,"type":7} gives type 5. One key of each pair is required.
        type = (TYPE_REWARD)int.Parse(_json.Has("rt") ? _json["rt"].ToString() : _json["type"].ToString());
        param = int.Parse(_json.Has("rp") ? _json["rp"].ToString() : _json["param"].ToString());
        amount = int.Parse(_json.Has("ra") ? _json["ra"].ToString() : _json["amount"].ToString());

        // Type 0 stops here, leaving ext, bube, name, desc, icon and texture as they were.
        if ((int)type == 0) return;

        if (_json.Has("ext"))
        {
            ext = _json["ext"] as Dictionary<string, object>;
            // ext pid replaces param when present, and bube defaults to 0.
            param = ext.Has("pid") ? int.Parse(ext["pid"].ToString()) : param;
            bube = ext.Has("bube") ? int.Parse(ext["bube"].ToString()) : 0;

            // Normalization happens only when ext is present. Without ext, a gatcha type is kept
            // and gets no texture below.
            if (type == TYPE_REWARD.carGatcha) type = TYPE_REWARD.car;
            else if (type == TYPE_REWARD.petGatcha) type = TYPE_REWARD.pet;
        }
        else
        {
            ext = null;
            bube = 0;
        }

        // The table lookup uses the type after normalization.
        RowRewardType info = Singleton<TableRewardType>.instance.GetInfo((int)type);

        name = info.name;
        desc = info.desc;
        icon = info.icon;

        // Only car and pet rewards get a texture, chosen by param.
        if (type == TYPE_REWARD.car) texture = PrefabUtil.GetCarImg(param);
        else if (type == TYPE_REWARD.pet) texture = PrefabUtil.GetPetImg(param);
    }
}

/*
 * Adds an optional appId to a reward. The JSON and string constructors reach this override through
 * the base constructors' Init calls. The copy and explicit-value constructors leave appId null.
 */
using System.Collections.Generic;

public class DPromotionReward : DReward
{
    public string appId;

    public DPromotionReward(DReward _target) : base(_target) { }
    public DPromotionReward(TYPE_REWARD _type, int _param, int _amount) : base(_type, _param, _amount) { }
    public DPromotionReward(Dictionary<string, object> _json) : base(_json) { }
    public DPromotionReward(string _json) : base(_json) { }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);

        // appId is read even when base Init returned early for reward type 0.
        if (_json.Has("appId")) appId = _json["appId"].ToString();
    }
}

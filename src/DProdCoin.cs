/*
 * Describes a coin product: base Init reads id, money type, price and amount, then icon and the
 * localized name and description are added. The base constructor already calls this override, so
 * Init runs twice per construction.
 */
using System.Collections.Generic;

public class DProdCoin : DProd
{
    public string icon;

    public DProdCoin(Dictionary<string, object> _json) : base(_json) { Init(_json); }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);
        icon = _json["icon"].ToString();
        name = Localization2.Get(_json["name"].ToString());
        desc = Localization2.Get(_json["desc"].ToString());
    }
}

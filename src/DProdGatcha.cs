/*
 * Describes a gatcha product: base id, money type, price and amount, plus an icon and name and
 * description passed through Localization2.Get. Init runs twice per construction because the base
 * constructor calls the override.
 */
using System.Collections.Generic;

public class DProdGatcha : DProd
{
    public string icon;

    public DProdGatcha(Dictionary<string, object> _json) : base(_json) { Init(_json); }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);
        icon = _json["icon"].ToString();
        name = Localization2.Get(_json["name"].ToString());
        desc = Localization2.Get(_json["desc"].ToString());
    }
}

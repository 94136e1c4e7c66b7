/*
 * Describes a cube product: base fields, an icon, localized text and a store display price. The
 * base constructor already dispatches to this override, so Init runs twice per construction.
 */
using System.Collections.Generic;

public class DProdCube : DProd
{
    public string icon;

    public DProdCube(Dictionary<string, object> _json) : base(_json) { Init(_json); }

    public override void Init(Dictionary<string, object> _json)
    {
        base.Init(_json);
        var sid = _json["sid"].ToString();
        // The display string is looked up in StoreControl.price by the JSON sid. If the store has
        // no entry for that sid, it falls back to "unknown".
        formattedPrice = StoreControl.price.Has(sid) ? StoreControl.price[sid] : "unknown";
        icon = _json["icon"].ToString();
        name = Localization2.Get(_json["name"].ToString());
        desc = Localization2.Get(_json["desc"].ToString());
    }
}

/*
 * Holds a base product record that can be built from JSON text or from a parsed dictionary. Both
 * constructors go through the virtual Init(Dictionary), which subclasses override to read more
 * fields. Price and amount are stored inside SafeInt wrappers and exposed as plain ints.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class DProd
{
    public string id;
    public string name;
    public string desc;
    public TYPE_MONEY moneyType;

    protected SafeInt priceF = new SafeInt();
    public int price
    {
        get { return priceF.Get(); }
        set { priceF.Reset(value); }
    }

    public string formattedPrice { get; protected set; }

    protected SafeInt amountF = new SafeInt();
    public int amount
    {
        get { return amountF.Get(); }
        set { amountF.Reset(value); }
    }


    public DProd(string _json)
    {
        Init(_json);
    }

    public DProd(Dictionary<string, object> _json)
    {
        Init(_json);
    }

    public virtual void Init(string _json)
    {
        // Trims the text before deserializing. JSON that is not an object becomes a null
        // dictionary for the overload below.
        Init(Json.Deserialize(_json.Trim()) as Dictionary<string, object>);
    }
    public virtual void Init(Dictionary<string, object> _json)
    {
        id = _json["id"].ToString();
        moneyType = (TYPE_MONEY)int.Parse(_json["mt"].ToString());
        // A missing price or amount defaults to 1. The id and mt keys are required, and the
        // dictionary indexer throws if either is missing.
        price = _json.Has("price") ? int.Parse(_json["price"].ToString()) : 1;
        amount = _json.Has("amount") ? int.Parse(_json["amount"].ToString()) : 1;
    }
}

/*
 * Describes a car card offered for sale, built either from JSON or from a card row plus an
 * ownership flag. After Init the money type is coin, and the price sits in a SafeInt. The
 * RowCardCar constructor sets only card and has, so price stays 0 and moneyType keeps its default.
 */
using System.Collections.Generic;

public class DProdCar
{
    public DCar card;
    public bool has;
    public bool locked;
    public int usedMoney;
    public TYPE_MONEY moneyType;

    protected SafeInt priceF = new SafeInt();
    public int price
    {
        get { return priceF.Get(); }
        set { priceF.Reset(value); }
    }


    public DProdCar(Dictionary<string, object> _json) { Init(_json, false); }
    public DProdCar(Dictionary<string, object> _json, bool _has) { Init(_json, _has); }
    public DProdCar(RowCardCar _card, bool _has) { card = new DCar(_card.pid, false); has = _has; }

    public void Init(Dictionary<string, object> _json, bool _has)
    {
        // If pid is missing, the card is built with id 0.
        card = new DCar(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, false);
        // Ownership is true when JSON "has" equals "1" or when _has is true. The argument can only
        // turn ownership on.
        has = (_json.Has("has") ? (_json["has"].ToString() == "1") : false) || _has;
        price = _json.Has("price") ? int.Parse(_json["price"].ToString()) : 0;
        moneyType = TYPE_MONEY.coin;
    }
}

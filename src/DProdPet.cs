/*
 * Describes a pet card offered for sale, built from JSON or from a card row plus an ownership
 * flag. Init also reads a locked flag and always sets the money type to coin. The RowCardPet
 * constructor sets only card and has.
 */
using System.Collections.Generic;

public class DProdPet
{
    public DPet card;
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


    public DProdPet(Dictionary<string, object> _json) { Init(_json, false); }
    public DProdPet(Dictionary<string, object> _json, bool _has) { Init(_json, _has); }
    public DProdPet(RowCardPet _card, bool _has) { card = new DPet(_card.pid, false); has = _has; }

    public void Init(Dictionary<string, object> _json, bool _has)
    {
        // If pid is missing, the pet card is built with id 0.
        card = new DPet(_json.Has("pid") ? int.Parse(_json["pid"].ToString()) : 0, false);
        // Ownership is true when JSON "has" equals "1" or when _has is true. The argument can add
        // ownership but never remove it.
        has = (_json.Has("has") ? (_json["has"].ToString() == "1") : false) || _has;
        // The pet is locked only when JSON "locked" equals "1".
        locked = _json.Has("locked") ? (_json["locked"].ToString() == "1") : false;
        price = _json.Has("price") ? int.Parse(_json["price"].ToString()) : 0;
        moneyType = TYPE_MONEY.coin;
    }
}

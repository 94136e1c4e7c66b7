/*
 * Builds a booster entry from a reward type. Price and money type come from the booster table in
 * G.PRICE, and the owned count comes from G.ME.
 */
using MiniJSON;

public class DProdItemBoost
{
    public int id;
    public int random;
    public TYPE_MONEY moneyType;
    public int price;
    public int count;
    public TYPE_REWARD type;

    public DProdItemBoost(TYPE_REWARD _type)
    {
        type = _type;
        // The id is the numeric value of the reward type.
        id = (int)type;

        // This local shadows the price field, which is why this.price is used below.
        var price = G.PRICE.GetBoosterPrice(type);
        moneyType = price.type;
        this.price = price.price;
        count = G.ME.GetItemCount(type);
    }

    public DProdItemBoost(string _json) { Reset(_json); }

    public void Reset(string _json)
    {

    }
}

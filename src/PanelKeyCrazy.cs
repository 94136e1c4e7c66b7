/// <summary>
/// Supplies PanelKeyBase with the crazy key type. Count, maximum and refill timer come from
/// G.BATTERY for that type, and price and currency come from G.PRICE.key2. A purchase is shown as
/// granting the maximum key count.
/// </summary>
public class PanelKeyCrazy : PanelKeyBase
{
	protected override int GetKeyAmount()
	{
		return G.BATTERY.GetCount(TYPE_BATTERY.crazy);
	}

	protected override int GetMaxKeyAmount()
	{
		return G.BATTERY.GetMax(TYPE_BATTERY.crazy);
	}
	protected override int GetBuyableAmount()
	{
		return G.BATTERY.GetMax(TYPE_BATTERY.crazy);
	}

	protected override int GetRemainTime()
	{
		return G.BATTERY.GetRemainTime(TYPE_BATTERY.crazy);
	}

	protected override TYPE_BATTERY GetKeyType()
	{
		return TYPE_BATTERY.crazy;
	}

	protected override bool IsMoneyEnough()
	{
		return G.MONEY.IsBuyable(G.PRICE.key2);
	}

	protected override TYPE_MONEY GetMoneyTypeToBuyKey()
	{
		return G.PRICE.key2.type;
	}

	protected override int GetPriceToBuyKey()
	{
		return G.PRICE.key2.price;
	}
}

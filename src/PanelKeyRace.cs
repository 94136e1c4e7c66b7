/// <summary>
/// Supplies PanelKeyBase with the race key type. Count, maximum and refill timer come from
/// G.BATTERY for that type, and price and currency come from G.PRICE.key3. A purchase is shown as
/// granting the maximum key count.
/// </summary>
public class PanelKeyRace : PanelKeyBase
{
	protected override int GetKeyAmount()
	{
		return G.BATTERY.GetCount(TYPE_BATTERY.race);
	}

	protected override int GetMaxKeyAmount()
	{
		return G.BATTERY.GetMax(TYPE_BATTERY.race);
	}
	
	protected override int GetBuyableAmount()
	{
		return G.BATTERY.GetMax(TYPE_BATTERY.race);
	}

	protected override int GetRemainTime()
	{
		return G.BATTERY.GetRemainTime(TYPE_BATTERY.race);
	}

	protected override TYPE_BATTERY GetKeyType()
	{
		return TYPE_BATTERY.race;
	}

	protected override bool IsMoneyEnough()
	{
		return G.MONEY.IsBuyable(G.PRICE.key3);
	}

	protected override TYPE_MONEY GetMoneyTypeToBuyKey()
	{
		return G.PRICE.key3.type;
	}

	protected override int GetPriceToBuyKey()
	{
		return G.PRICE.key3.price;
	}
}

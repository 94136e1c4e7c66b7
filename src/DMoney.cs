/*
 * Holds the player's three in-game currencies in SafeInt wrappers exposed as plain int properties,
 * and answers whether a price can be paid. Both IsBuyable overloads compare the matching balance
 * with the price. UpdateByJson overwrites only the balances present in the server JSON.
 */
using System.Collections.Generic;

// 인게임 머니: 코인, 호두 구매 및 일무 구매시 조절해주는 거
public class DMoney
{
    private SafeInt coinF = new SafeInt();                                              // 코인
    private SafeInt bubeF = new SafeInt();                                              // 호두
    private SafeInt cubeF = new SafeInt();                                              // 일무

    public int coin
    {
        get { return coinF.Get(); }
        // Setting goes through Reset, so the wrapper is reinitialized with the new value rather
        // than adjusted.
        set { coinF.Reset(value); }
    }

    public int bube
    {
        get { return bubeF.Get(); }
        set { bubeF.Reset(value); }
    }

    public int cube
    {
        get { return cubeF.Get(); }
        set { cubeF.Reset(value); }
    }

    public bool IsBuyable(DPrice amount)
    {
        switch (amount.type)
        {
            // An equal balance is enough: 100 coins can pay a price of 100.
            case TYPE_MONEY.coin: return (coinF.Get() >= amount.price);
            case TYPE_MONEY.cube: return (cubeF.Get() >= amount.price);
            case TYPE_MONEY.bube: return (bubeF.Get() >= amount.price);
        }
        // A money type outside the three cases is never buyable.
        return false;

    }

    public bool IsBuyable(DProd prod)
    {
        switch (prod.moneyType)
        {
            case TYPE_MONEY.coin: return (coinF.Get() >= prod.price);
            case TYPE_MONEY.cube: return (cubeF.Get() >= prod.price);
            case TYPE_MONEY.bube: return (bubeF.Get() >= prod.price);
        }
        return false;
    }

    public void UpdateByJson(Dictionary<string, object> json)
    {
        if (json.Has("coin"))
            coin = int.Parse(json["coin"].ToString());

        if (json.Has("bube"))
            bube = int.Parse(json["bube"].ToString());

        if (json.Has("cube"))
            cube = int.Parse(json["cube"].ToString());
    }
}

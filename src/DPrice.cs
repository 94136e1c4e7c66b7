/// <summary>
/// Parses a "type:price" string, so "1:300" gives money type 1 and price 300, and keeps the price
/// in a SafeInt that is reset on each Update.
/// </summary>
public class DPrice
{
    private SafeInt priceF = new SafeInt();

    public DPrice()
    {
    }

    public DPrice(string _info)
    {
        Update(_info);
    }

    public TYPE_MONEY type { get; private set; }
    public int price { get { return priceF.Get(); } }

    public void Update(string _info)
    {
        var args = _info.Split(':');
        type = (TYPE_MONEY)int.Parse(args[0]);
        priceF.Reset(int.Parse(args[1])); // 반드시 암호화 객체 초기화!!!
    }
}

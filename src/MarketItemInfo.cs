/// <summary>
/// Market item entry giving its type, amount and price as integers.
/// </summary>
public interface MarketItemInfo
{
    int type { get; }
    int amount { get; }
    int price { get; }
}

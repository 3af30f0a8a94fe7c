/// <summary>
/// Purchasable currency bundle with a string id, an amount and a price.
/// </summary>
public interface MoneyBundle
{
    string id { get; }
    int amount { get; }
    int price { get; }
}

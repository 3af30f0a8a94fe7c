/// <summary>
/// Currency balances: golds, and gems split into free and cash amounts.
/// </summary>
public interface RawCurrencyInfo
{
    int golds { get; }
    int freeGems { get; }
    int cashGems { get; }
}

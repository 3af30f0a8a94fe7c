/// <summary>
/// Purchase outcome: a success flag plus RawCurrencyInfo balances.
/// </summary>
public interface PurchaseResult : RawCurrencyInfo
{
    bool isSuccess { get; }
}

/// <summary>
/// 카드 구입 결과
/// </summary>
public interface CardPurchaseResult : PurchaseResult, RawCurrencyInfo
{
    /// <summary>
    /// Uses the typed CardId, while CardOnDisplay keeps its card id as a string.
    /// </summary>
    CardId id { get; }
    int totalPurchased { get; }
}

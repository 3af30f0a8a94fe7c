/// <summary>
/// 카드 레벨업 결과
/// </summary>
public interface CardLevelupResult : IndividualCardInfo, PurchaseResult, RawCurrencyInfo
{
    /// <summary>
    /// 보상으로 얻은 플레이어 레벨
    /// </summary>
    int userLevel { get; }

    /// <summary>
    /// 플레이어 경험치
    /// </summary>
    int userExp { get; }
}

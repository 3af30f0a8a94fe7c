/// <summary>
/// 카드 구입/조합시 필요한 정보
/// </summary>
public interface CardRequest {
    /// <summary>
    /// 카드 아이디
    /// </summary>
    CardId id { get; }
    /// <summary>
    /// 소지한 카드 개수
    /// </summary>
    int amount { get; }
    /// <summary>
    /// 구매 가능한 최대 개수
    /// </summary>
    int maxAmount { get; }
}

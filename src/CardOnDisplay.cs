/// <summary>
/// 스토어에서 표시할 카드 정보
/// </summary>
public interface CardOnDisplay
{
    string cardId { get; }
    int purchasedAmount { get; }
}

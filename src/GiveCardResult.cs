/// <summary>
/// 카드 기부 요청 결과
/// </summary>
public interface GiveCardResult {
    /// <summary>
    /// 성공 여부
    /// </summary>
    bool isSuccess { get; }
    
    /// <summary>
    /// 카드를 요청할 기회가 남은 횟수
    /// </summary>
    int availableGiveAmount { get; }
    
    /// <summary>
    /// 요청 가능한 카드 등급
    /// </summary>
    CardGrade availableGiveGrade { get; }
    
    /// <summary>
    /// 보상으로 얻은 플레이어 레벨
    /// </summary>
    int userLevel { get; }
    
    /// <summary>
    /// 이후 레벨업까지 필요한 경험치
    /// </summary>
    int userExp { get; }
}

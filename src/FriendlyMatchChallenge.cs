/// <summary>
/// 친선전 도전 수락 상태
/// </summary>
public enum FriendlyMatchAcceptStatus
{
    /// <summary>
    /// DeclineBet is a separate reply from Refuse, so handle all three cases.
    /// </summary>
    Accept,
    DeclineBet,
    Refuse
}

/// <summary>
/// 친선전 도전 정보
/// </summary>
public interface FriendlyMatchChallenge
{
    int idx { get; }
    int bet { get; }
}

/// <summary>
/// Friendly-match request outcome: whether it was registered and whether the opponent is online.
/// </summary>
public interface RequestFriendlyMatchResult
{
    bool isRegistered { get; }
    bool isOpponentOnline { get; }
}

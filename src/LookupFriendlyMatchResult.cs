/// <summary>
/// Friendly-match lookup result: any pending challenge and the seconds until the next lookup.
/// </summary>
public interface LookupFriendlyMatchResult
{
    FriendlyMatchChallenge challenge { get; }
    int nextWaitingSeconds { get; }
}

/// <summary>
/// Answers a player can give to a friendly-match invitation, sent through FriendlyMatchContact.
/// </summary>
public enum FriendlyMatchAcceptStatus
{
    Accept,
    Deny,
    Superpass,
    RequestLater,
}

/// <summary>
/// Social friend record: social id, game user index, nickname and profile image.
/// </summary>
public interface SnsFriend
{
    string snsId { get; }
    int userIdx { get; }
    string nickname { get; }
    string profileImageUrl { get; }
}

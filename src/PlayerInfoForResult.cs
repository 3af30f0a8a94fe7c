/// <summary>
/// Per-player duel result data: player info, score and trophies.
/// </summary>
public interface PlayerInfoForResult
{
    DuelPlayerInfo info { get; }
    int score { get; }
    int trophy { get; }
}

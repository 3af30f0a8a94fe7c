/// <summary>
/// 플레이어 전투 정보
/// </summary>
public interface CombatInfo
{
    int level { get; }
    int exp { get; }
    int requireExp { get; }
    int trophies { get; }
    int arenaId { get; }
    /// <summary>
    /// Deck slots open now, kept apart from maxDeckSize, the deck's upper bound.
    /// </summary>
    int availableDeckSize { get; }
    int maxDeckSize { get; }
}

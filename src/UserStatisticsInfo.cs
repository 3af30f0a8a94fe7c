/// <summary>
/// Player statistics: victories, perfect victories, found and max cards, highest trophies, record.
/// </summary>
public interface UserStatisticsInfo
{
    int victories { get; }
    int perfectVictories { get; }
    int foundCards { get; }
    int maxCards { get; }
    int highestTrophies { get; }
    int record { get; }
}

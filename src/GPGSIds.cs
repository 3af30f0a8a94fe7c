/// <summary>
/// Achievement and leaderboard identifiers referenced by name from the rest of the program. They
/// are const strings, so C# copies each value into every assembly that uses it at compile time, and
/// changing a value means rebuilding those assemblies.
/// </summary>
public static class GPGSIds
{
    public const string achievement_apprentice = "<ACHIEVEMENT_APPRENTICE_ID>";
    public const string achievement_prominent = "<ACHIEVEMENT_PROMINENT_ID>";
    public const string achievement_senior = "<ACHIEVEMENT_SENIOR_ID>";
    public const string achievement_novice = "<ACHIEVEMENT_NOVICE_ID>";
    public const string achievement_knight = "<ACHIEVEMENT_KNIGHT_ID>";
    public const string achievement_king = "<ACHIEVEMENT_KING_ID>";
    public const string achievement_champion = "<ACHIEVEMENT_CHAMPION_ID>";
    public const string achievement_renowned = "<ACHIEVEMENT_RENOWNED_ID>";
    public const string achievement_expert = "<ACHIEVEMENT_EXPERT_ID>";
    public const string achievement_grand_master = "<ACHIEVEMENT_GRAND_MASTER_ID>";
    /// <summary>
    /// The only leaderboard identifier here; the other twenty constants name achievements.
    /// </summary>
    public const string leaderboard_zoo_zoo_arena = "<LEADERBOARD_ARENA_ID>";
    public const string achievement_junior = "<ACHIEVEMENT_JUNIOR_ID>";
    public const string achievement_neophyte = "<ACHIEVEMENT_NEOPHYTE_ID>";
    public const string achievement_master = "<ACHIEVEMENT_MASTER_ID>";
    public const string achievement_jeweler = "<ACHIEVEMENT_JEWELER_ID>";
    public const string achievement_emperor = "<ACHIEVEMENT_EMPEROR_ID>";
    public const string achievement_moneybags = "<ACHIEVEMENT_MONEYBAGS_ID>";
    public const string achievement_adept = "<ACHIEVEMENT_ADEPT_ID>";
    public const string achievement_notable = "<ACHIEVEMENT_NOTABLE_ID>";
    public const string achievement_jewelry_collector = "<ACHIEVEMENT_JEWELRY_COLLECTOR_ID>";
    public const string achievement_rich = "<ACHIEVEMENT_RICH_ID>";
}

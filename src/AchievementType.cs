 /// <summary>
 /// Achievement counters: games played, games won, gold taken, gems taken.
 /// </summary>
 public enum AchievementType
{
    PLAY_GAME_COUNT = 0,
    GAME_WIN_COUNT = 1,
    TAKE_GOLD_AMOUNT = 2,
    TAKE_GEM_AMOUNT = 3
}

/// <summary>
/// Login methods. NONE is -1, so default(LOGIN_TYPE), which is 0, is GUEST rather than NONE.
/// </summary>
public enum LOGIN_TYPE : int
{
    NONE = -1,
    GUEST = 0,
    GOOGLE_PLAY = 1,
    GAME_CENTER = 2,
    FACEBOOK = 3,
}

/// <summary>
/// Audio channels: background music is 0 and effects are 1.
/// </summary>
public enum SoundType : int
{
    BGM = 0,
    EFFECT = 1,
}

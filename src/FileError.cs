/// <summary>
/// Outcome codes for a file write, with ETC_ERROR as the catch-all.
/// </summary>
public enum FileError
{
    NO_USE_STORAGE_SIZE,
    WRITE_COMPLETE,
    ETC_ERROR
}

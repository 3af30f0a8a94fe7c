/// <summary>
/// Result codes for a file download and for the state of its file.
/// </summary>
public enum DownResponse //FileDownLoadResultType
{
    SUCCESS,
    PATH_ERROR,
    DOWN_ERROR,
    FILE_SAVED,
    FILE_EXITS,
    FILE_NOWRITE

}

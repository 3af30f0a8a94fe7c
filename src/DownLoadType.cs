/// <summary>
/// Code refers to this as DownLoadType, not the FileDownLoadType named beside it.
/// </summary>
public enum DownLoadType //FileDownLoadType
{
    INSTANT,//즉시
    PERIOD,//주기적
    FORCE_DOWNLOAD,
    RETRY
}

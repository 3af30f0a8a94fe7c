/// <summary>
/// 게임에 쓰이는 각종 상수들을 저장해둔다.
/// </summary>
public static class GameConstant {
    public const string arbitraryText = "<ARBITRARY_TEXT_SECRET>";
    public const string DEFAULT_USER_ID = "Guest";
    /// <summary>
    /// The trailing slash lets a file name be appended directly.
    /// </summary>
    public const string DownloadedImages = "DownloadedImages/";
}

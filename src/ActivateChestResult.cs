using System;

/// <summary>
/// 보물상자 해금 요청 결과
/// </summary>
public interface ActivateChestResult
{
    /// <summary>
    /// 서버 시각
    /// </summary>
    DateTime serverTime { get; }

    /// <summary>
    /// 보물상자가 열리는 시각
    /// </summary>
    DateTime openAt { get; }
}

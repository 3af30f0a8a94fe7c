using System;

/// <summary>
/// 여기서는 보드판
/// </summary>
public interface BlockLookup
{
    /// <summary>
    /// 해당 블록의 색
    /// </summary>
    int color { get; }

    /// <summary>
    /// 해당 블록의 종류
    /// </summary>
    Block.Type type { get; }

    /// <summary>
    /// 오너가 부착된 타일을 반환
    /// </summary>
    TileLookup tile { get; }

    /// <summary>
    /// 이 블록의 남은 내구도
    /// </summary>
    int durability { get; }
}

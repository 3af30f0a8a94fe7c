using System.Collections.Generic;

/// <summary>
/// 손을 대지 않고 보드판을 읽어보는데 목적이 있다.
/// </summary>
public interface BoardLookup
{
    /// <summary>
    /// 지정한 위치의 타일을 보여줌
    /// </summary>
    TileLookup this[BoardCoordinate p] { get; }

    /// <summary>
    /// 지정한 위치의 타일을 보여줌
    /// </summary>
    TileLookup this[int x, int y] { get; }

    /// <summary>
    /// The interface does not inherit IEnumerable, so foreach works by pattern but LINQ extension
    /// methods do not apply.
    /// </summary>
    IEnumerator<TileLookup> GetEnumerator();

    BlockLookup GetBlock(BoardCoordinate p);

    BlockLookup GetBlock(int x, int y);

    /// <summary>
    /// Board size. IsIn tells whether a coordinate falls within these bounds.
    /// </summary>
    int width { get; }
    int height { get; }

    /// <summary>
    /// 해당 좌표가 보드판 내에 있는지의 여부
    /// </summary>
    bool IsIn(BoardCoordinate p);
}

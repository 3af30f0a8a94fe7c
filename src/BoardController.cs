using System;


/// <summary>
/// 보드위의 읽기는 BoardLookup을,
/// 혼일 상태로부터 도출된 결과를 정보화할 BoardHighlighter을 ...
/// 그리고 수정을 위해 BoardController를 따로 제구성한다.
/// </summary>
public interface BoardController : BoardHighlighter, BoardLookup
{
    /// <summary>
    /// 두 타일을 서로 교체합니다.
    /// </summary>
    /// <param name="a">교화할 첫 번째 타일의 위치</param>
    /// <param name="b">교화할 두 번째 타일의 위치</param>
    /// <param name="animDuration">애니메이션 재생 시간</param>
    /// <param name="delay">애니메이션 지연 시간</param>
    void SwapBlocks(BoardCoordinate a, BoardCoordinate b, float animDuration, float delay = 0f);

    /// <summary>
    /// 해당 블록을 파괴합니다.
    /// </summary>
    void DestroyBlock(Tile.Owner tileOwner, BoardCoordinate p, DamageType type, float destroyDelay = 0f);

    /// <summary>
    /// The color is picked at random, unlike SpawnBlock, where the caller supplies it.
    /// </summary>
    void SpawnRandomBlock(BoardCoordinate p, BoardCoordinate offset);

    TileLookup SpawnBlock(Tile.Owner tileOwner, BoardCoordinate p, int color, Block.Type type, float delay);

    /// <summary>
    /// Same as the overload above, but sets an explicit starting durability, read back through
    /// BlockLookup.durability.
    /// </summary>
    TileLookup SpawnBlock(Tile.Owner tileOwner, BoardCoordinate p, int color, Block.Type type, float delay, int durability);

    /// <summary>
    /// 제외할 색을 뺀 나머지 중에서 임의의 색을 뽑습니다.
    /// </summary>
    int DrawRandomColor(params int[] excludeColors);
}

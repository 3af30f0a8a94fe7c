using System.Collections.Generic;

/// <summary>
/// Implements IDisposable, so the owner must call Dispose once it is finished with the mode.
/// </summary>
public interface GameMode : System.IDisposable
{
    /// <summary>
    /// 게임 모드를 초기화한다.
    /// </summary>
    /// <param name="turnLimit">턴 제한</param>
    /// <param name="players">참가할 플레이어들</param>
    void Init(int turnLimit, IList<DuelPlayerInfo> players);

    /// <summary>
    /// 초기 타일 설정을 반환한다.
    /// </summary>
    /// <param name="width">배치하고자 하는 보드의 가로길이</param>
    /// <param name="height">배치하고자 하는 보드의 세로길이</param>
    InitialTiles GetInitialTiles(int width, int height);

    /// <summary>
    /// Takes only width, unlike GetInitialTiles, which also needs height.
    /// </summary>
    InitialBlocks GetInitialBlocks(int width);

    /// <summary>
    /// 현재 차례인 플레이어를 반환한다.
    /// </summary>
    DuelPlayerInfo currentPlayer { get; }

    /// <summary>
    /// 차례를 다음으로 넘긴다.
    /// </summary>
    /// <returns>지나간 이전 차례를 진행했던 플레이어</returns>
    DuelPlayerInfo MoveToNextTurn();

    /// <summary>
    /// 지정한 게임에서 남은 횟수를 반환한다.
    /// </summary>
    int remainedTurns { get; }

    bool isFinished { get; }

    /// <summary>
    /// 각 플레이어의 점수를 취득한다.
    /// </summary>
    Scores scores { get; }
}

/// <summary>
/// Values are implicit: SpreadColor is 0 and Tutorial is 1.
/// </summary>
public enum GameType
{
    SpreadColor,
    Tutorial
}

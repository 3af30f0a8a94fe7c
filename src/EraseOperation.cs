/// <summary>
/// 지워서 그 값을 합산해야 할때
/// </summary>
public interface EraseOperation
{
    /// <summary>
    /// 주어진 보드 상황에서 조건을 만족하는 상황이면 작동시킨다.
    /// </summary>
    /// <param name="board">작용할 보드 정보</param>
    /// <returns>작용하였는지에 대한 여부</returns>
    bool Apply(BoardController board);
}

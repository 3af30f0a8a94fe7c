/// <summary>
/// 보드판에 특정 위치에 이벤트 액션을 결과로 도출한다. 
/// </summary>
public interface BoardHighlighter : BoardLookup
{
    void ClearAllHighlights();
    void SetHighlight(Highlighter.Event evt, BoardCoordinate position, bool enable, params object[] param);
    /// <summary>
    /// Timed variant with no enable flag: the highlight applies from startAt until untilAt.
    /// </summary>
    void SetHighlight(Highlighter.Event evt, BoardCoordinate position, float startAt, float untilAt);
}

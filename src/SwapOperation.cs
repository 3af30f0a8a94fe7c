/// <summary>
/// Board swap that is applied to a board controller and can be undone; Undo returns a bool.
/// </summary>
public interface SwapOperation
{
    void Apply(BoardController board);
    bool Undo(BoardController board);
}

/// <summary>
/// Board pattern given as coordinates and scored by Estimate against a board at a basis coordinate.
/// </summary>
public interface Pattern
{
    BoardCoordinate[] coords { get; }

    int Estimate(BoardLookup board, BoardCoordinate basis);
}

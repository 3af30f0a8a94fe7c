/// <summary>
/// Pattern that also gives a selected coordinate and its movable direction.
/// </summary>
public interface PossibleMovePattern : Pattern
{
    BoardCoordinate select { get; }
    BoardCoordinate movableDirection { get; }
}

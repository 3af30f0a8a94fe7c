/// <summary>
/// Read-only tile state: current and previous owner, position, block, and stuck and protected
/// flags.
/// </summary>
public interface TileLookup
{
    Tile.Owner owner { get; }
    Tile.Owner beforeOwner { get; }
    BoardCoordinate position { get; }
    BlockLookup block { get; }
    bool isSticked { get; }
    bool isProtected { get; }
}

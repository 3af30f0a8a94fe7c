/// <summary>
/// Read-only score lookup indexed by tile owner.
/// </summary>
public interface Scores
{
    int this[Tile.Owner owner] { get; }
}

using System.Collections.Generic;

/// <summary>
/// One player input: the item id used and the board coordinates involved.
/// </summary>
public interface UserInputs
{
    string itemId { get; }
    IEnumerable<BoardCoordinate> coords { get; }
}

/*
 * Computes the board coordinates an effect covers from a basis position.
 */
using System.Collections.Generic;


public interface EffectAreaNode
{
    IEnumerable<BoardCoordinate> GetArea(BoardLookup board, BoardCoordinate basis);
}

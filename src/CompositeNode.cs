/*
 * One step of an effect-area tree: it moves from the parent's center by a fixed direction and
 * yields that cell if it lies on the board. Each child node then continues from that cell. A
 * protected cell is still yielded, but it ends the walk, so its children add nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CompositeNode : EffectAreaNode
{
    private readonly BoardCoordinate            direction;
    private readonly IList<EffectAreaNode> subSequence;
    
    public CompositeNode( BoardCoordinate direction, IEnumerable<EffectAreaNode> subSequence )
    {
        this.direction   = direction;
        // The sequence is copied into a new list, so later changes to the caller's collection do
        // not alter this node.
        this.subSequence = new List<EffectAreaNode>( subSequence );
    }
    
    public IEnumerable<BoardCoordinate> GetArea( BoardLookup board, BoardCoordinate parentCenter )
    {
        BoardCoordinate current = parentCenter + this.direction;
        
        if( board.IsIn( current ) == false ) yield break;
        
        bool isProtected = board[ current ].isProtected;

        yield return current;
        // The protected cell itself is part of the area; only the cells beyond it are cut off.
        if( isProtected ) yield break;
        
        foreach( EffectAreaNode subArea in this.subSequence )
        {
            foreach( BoardCoordinate position in subArea.GetArea( board, current ) )
            {
                yield return position;
            }
        }
    }
    
    public override string ToString()
    {
        return direction.ToString() + "\n" + subSequence.Join( "\n" ) + "\n";
    }
}

/*
 * Destroys blocks along line-shaped areas (a row, a column or both) from a target cell. Each cell
 * is delayed by its Manhattan distance times the beam interval, so the beam sweeps outward.
 * Factories choose the area: default shapes for ordinary striped blocks, wider shapes for combined
 * bombs, and owner-mirrored tables indexed by level for the lollipop item. A single Apply covers
 * the whole area, and nothing is chained afterwards.
 */
using System;

public class DeleteLines : EraseOperation
{
    readonly BoardCoordinate target;

    readonly Tile.Owner matchOwner;

    readonly ScheduledTime startTime;

    readonly EffectAreaNode effectArea;

    readonly bool useSound;

    public enum Direction
    {
        Horizontal,
        Vertical,
        Both
    }

    private DeleteLines(Tile.Owner matchOwner, BoardCoordinate target, ScheduledTime startTime, EffectAreaNode effectArea, bool useSound)
    {
        this.target = target;
        this.matchOwner = matchOwner;
        this.startTime = startTime;
        this.effectArea = effectArea;
        this.useSound = useSound;
    }

    static float animSpeed
    {
        get
        {
            return ControlPanel.Instance.beam_explosionInterval;
        }
    }

    public static DeleteLines ByDefaultBlock(Tile.Owner matchOwner, Direction type, BoardCoordinate target, ScheduledTime startTime, bool useSound)
    {
        EffectAreaNode effectArea = null;
        switch (type)
        {
            case Direction.Horizontal:
                effectArea = StaticData.EffectAreaArchive.DefaultHorizontal;
                break;
            case Direction.Vertical:
                effectArea = StaticData.EffectAreaArchive.DefaultVertical;
                break;
        }

        return new DeleteLines(matchOwner, target, startTime, effectArea, useSound);
    }

    public static DeleteLines ByCombinatedBomb(Tile.Owner matchOwner, Direction type, BoardCoordinate target, ScheduledTime startTime)
    {
        EffectAreaNode effectArea = null;
        switch (type)
        {
            case Direction.Horizontal:
                effectArea = StaticData.EffectAreaArchive.HorizontalBomb;
                break;
            case Direction.Vertical:
                effectArea = StaticData.EffectAreaArchive.VerticalBomb;
                break;
            case Direction.Both:
                effectArea = StaticData.EffectAreaArchive.DoubleStrife;
                break;
        }

        // The sound plays when the operation is created, and useSound false keeps Apply from
        // playing it again.
        InGameSoundEffect.Destroy(Block.Type.STRIPE_H, true, startTime.remainedSeconds);

        return new DeleteLines(matchOwner, target, startTime, effectArea, false);
    }

    public static DeleteLines ByLollipopItem(Tile.Owner matchOwner, Direction type, BoardCoordinate target, ScheduledTime startTime, int level)
    {
        var table = GetTable(type, matchOwner);
        // level indexes the chosen table directly, so it must be a valid index into it.
        return new DeleteLines(matchOwner, target, startTime, table[level], true);
    }

    static StaticData.EffectAreaData GetTable(Direction type, Tile.Owner owner)
    {
        // Reverse tables apply when the owner's side is flipped relative to the world: the local
        // player on a mirrored board, or the opponent on an unmirrored one.
        var isReverse = BoardCoordinate.mirroredToWorld && owner == Tile.Owner.My || (!BoardCoordinate.mirroredToWorld && owner == Tile.Owner.Opponent);

        switch (type)
        {
            case Direction.Horizontal:
                if (isReverse)
                { 
                    return StaticData.EffectAreaArchive.HorizontalReverse;
                }
                else
                {
                    return StaticData.EffectAreaArchive.Horizontal;
                }
            case Direction.Vertical:
                if (isReverse)
                {
                    return StaticData.EffectAreaArchive.VerticalReverse;
                }
                else
                {
                    return StaticData.EffectAreaArchive.Vertical;
                }
            case Direction.Both:
                if (isReverse)
                {
                    return StaticData.EffectAreaArchive.CrossReverse;
                }
                else
                {
                    return StaticData.EffectAreaArchive.Cross;
                }
        }

        // Reached only for a Direction value outside the three declared members, such as a cast
        // integer.
        throw new ArgumentOutOfRangeException("Unknown type value '" + type + "'");
    }

    public bool Apply(BoardController board)
    {
        // If the target tile is protected, every cell in the area is destroyed as Neutral rather
        // than as matchOwner.
        var matchOwner = EvaluateMatchOwner(board);
        var area = effectArea.GetArea(board, target);
        foreach (var position in area)
        {
            ReleaseBlock(board, position, matchOwner);
        }

        if (useSound)
        {
            InGameSoundEffect.Destroy(Block.Type.STRIPE_H, false, startTime.remainedSeconds);
        }

        return true;
    }

    private Tile.Owner EvaluateMatchOwner(BoardLookup board)
    {
        if (board[target].isProtected)
        {
            return Tile.Owner.Neutral;
        }
        return matchOwner;
    }

    static int ComputeDistance(BoardCoordinate left, BoardCoordinate right)
    {
        // Unlike the bomb version, the distance is not capped, so the delay keeps growing along
        // the whole line.
        return (left-right).manhattanDistance;
    }

    void ReleaseBlock(BoardController board, BoardCoordinate position, Tile.Owner matchOwner)
    {
        var distance = ComputeDistance(target, position);
        // A cell 4 columns from the target reacts at startTime.remainedSeconds + 4 ×
        // beam_explosionInterval.
        var reactIn = startTime.remainedSeconds + distance * animSpeed;
        board.DestroyBlock(matchOwner, position, DamageType.AreaOfEffect, reactIn);
    }
}

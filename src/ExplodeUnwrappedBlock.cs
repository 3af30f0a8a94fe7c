/*
 * Detonates an unwrapped block left by a chained bomb. It plays a destroy effect at once and
 * removes the block after a short delay. It then runs a DeleteAround from that block's cell and
 * color with the shared area queue, which consumes the next area and may chain again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplodeUnwrappedBlock : EraseOperation
{
    readonly Queue<EffectAreaNode> effectArea;

    readonly BlockLookup unwrappedBlock;

    readonly Tile.Owner matchOwner;

    public ExplodeUnwrappedBlock(BlockLookup unwrappedBlock, Queue<EffectAreaNode> effectArea, Tile.Owner matchOwner)
    {
        this.unwrappedBlock = unwrappedBlock;
        this.effectArea = effectArea;
        this.matchOwner = matchOwner;
    }

    public bool Apply(BoardController board)
    {
        var tile = unwrappedBlock.tile;
        if (tile == null)
        {
            // board에서 지워졌다는 얘기..
            return true;
        }

        const float Delay = 0.3f;
        var startTime = ScheduledTime.After(Delay);

        SingletonWithoutMono<DestroyEffectSpawner>.Instance.SpawnDefault(tile.position, unwrappedBlock.color, Block.Type.WRAPPED, 0f);
        board.DestroyBlock(matchOwner, tile.position, DamageType.Remove, startTime.remainedSeconds);

        // Passing the same queue object makes DeleteAround reuse it, so this burst takes the next
        // pending area, and PostEffect chains again only if further areas remain.
        var burst = new DeleteAround(matchOwner, tile.position, unwrappedBlock.color, effectArea, startTime, true);
        return burst.Apply(board);
    }
}

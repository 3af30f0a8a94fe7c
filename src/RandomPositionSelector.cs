/*
 * Picks random target cells for projectiles by trying a list of block predicates in priority
 * order. The matches of each predicate, excluding unwrapped, cookie and liquorice blocks, fill as
 * many of the remaining slots as they can. Later predicates are tried only while slots remain. All
 * selection is lazy, so it happens when the result is enumerated.
 */
using System.Collections.Generic;

public static class RandomPositionSelector
{
    public static FireProjectile.FindTargets GetDelegate(int numProjectiles, IEnumerable<System.Predicate<BlockLookup>> estimates = null)
    {
        return new FireProjectile.FindTargets((BoardLookup board) => {
            return GetTargets(board, numProjectiles, estimates);
        });
    }

    public static IEnumerable<TileLookup> GetTargets(BoardLookup board, int numTargets, IEnumerable<System.Predicate<BlockLookup>> estimatePriorities)
    {
        if (estimatePriorities == null)
        {
            // With no priorities given, only NORMAL blocks qualify.
            estimatePriorities = DefaultEstimateFunction;
        }
        var randomPositions = SelectRandomBlocks(board, numTargets, estimatePriorities);
        foreach (var position in randomPositions)
        {
            yield return board[position];
        }
    }

    private static IEnumerable<System.Predicate<BlockLookup>> DefaultEstimateFunction
    {
        get
        {
            yield return (BlockLookup block) => {
                return block.type == Block.Type.NORMAL;
            };
        }
    }

    public static IEnumerable<BoardCoordinate> SelectRandomBlocks(BoardLookup board, int numTargets, IEnumerable<System.Predicate<BlockLookup>> estimatePriorities)
    {
        foreach (var estimateFunc in estimatePriorities)
        {
            var candidates = FindCandidates(board, estimateFunc);
            if (candidates.IsNullOrEmpty())
            {
                continue;
            }

            // With 5 targets and 3 matches for the first predicate, all 3 are yielded, 2 slots
            // remain, and the next predicate is tried; if there is no next predicate, fewer than 5
            // are returned.
            var selected = SelectRandomFrom(candidates, numTargets);
            foreach (var position in selected)
            {
                yield return position;
                --numTargets;
            }

            if (numTargets <= 0)
            {
                yield break;
            }
        }
    }

    private static IList<BoardCoordinate> FindCandidates(BoardLookup board, System.Predicate<BlockLookup> estimateFunc)
    {
        var ret = new List<BoardCoordinate>();
        foreach (var tileLookup in board)
        {
            if (tileLookup.block == null)
            {
                continue;
            }

            if (!estimateFunc(tileLookup.block))
            {
                continue;
            }
            
            if (tileLookup.block.type == Block.Type.UNWRAPPED ||
                tileLookup.block.type == Block.Type.COOKIE ||
                tileLookup.block.type == Block.Type.LIQUORICE)
            {
                continue;
            }

            ret.Add(tileLookup.position);
        }
        return ret;
    }

    private static IList<BoardCoordinate> SelectRandomFrom(IList<BoardCoordinate> candidates, int numSelect)
    {
        // When there are no more candidates than requested, the list is returned as found, in
        // board order.
        if (candidates.Count <= numSelect)
        {
            return candidates;
        }

        // Draws from a Fisher-Yates shuffle fed by the shared RandomManager. Because candidates
        // outnumber numSelect here, each MoveNext has an item.
        var random = new FisherYateShuffle(PassiveSingleton<RandomManager>.Instance.Get);
        var iter = random.RandomDraw(candidates).GetEnumerator();

        var ret = new BoardCoordinate[numSelect];
        for (var i = 0; i < ret.Length; ++i)
        {
            iter.MoveNext();
            ret[i] = iter.Current;
        }

        return ret;
    }
}

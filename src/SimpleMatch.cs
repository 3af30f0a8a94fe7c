/*
 * Resolves the ordinary matches on the board in one pass. Apply asks a MatchFinder for all current
 * matches and returns false if there are none. Otherwise each match is destroyed outright, or
 * merged into a special block when it earns a reward type. In both cases, obstacles orthogonally
 * next to the match take adjacent damage. The optional moved positions given at construction
 * decide where a merged special block appears.
 */
using System.Collections.Generic;

using UnityEngine;

using StaticData;

public class SimpleMatch : EraseOperation
{
    /// <summary>
    /// Positions moved by the triggering action. When this is null, reward positions come from the
    /// match itself.
    /// </summary>
    private IEnumerable<BoardCoordinate> moved;
    private const float startDelay = 0;

    private static readonly BoardCoordinate[] directions = new BoardCoordinate[]
        {
            BoardCoordinate.left,
            BoardCoordinate.right,
            BoardCoordinate.up,
            BoardCoordinate.down,
        };

    public SimpleMatch ()
    {
        moved = null;
    }

    public SimpleMatch (params BoardCoordinate[] moved)
    {
        this.moved = moved;
    }

    public bool Apply (BoardController board)
    {
        IList<MatchedBlocks> matches = FindMatches(board);

        // A true result means at least one match was handled.
        bool nothing = matches == null || matches.Count == 0;
        if (nothing) {
            return false;
        }

        foreach (MatchedBlocks match in matches) {
            if (match.GetRewardType() == Block.Type.NONE) {
                DeleteMatchedBlocks(match, board);
            } else {
                MergeAsSpecialBlock(match, board);
            }

            DeleteObstacles(match, board);
        }

        return true;
    }

    /// <summary>
    /// Board에서 매칭된 블럭을 찾는다.
    /// </summary>
    private IList<MatchedBlocks> FindMatches (BoardLookup board)
    {
        var finder = new MatchFinder(board);
        return finder.Find();
    }

    /// <summary>
    /// 주어진 매칭으로 폭발을 일으킨다.
    /// </summary>
    private void DeleteMatchedBlocks (MatchedBlocks match, BoardController board)
    {
        // The credited tile owner is estimated once from the whole match, so every block in it is
        // destroyed for the same owner.
        Tile.Owner owner = BasicMatch.EstimateTileOwner(board, match);
        foreach (BoardCoordinate position in match) {
            board.DestroyBlock(owner, position, DamageType.Normal);
        }

        InGameSoundEffect.Reserve(SoundArchive.Instance.match);
    }

    private void MergeAsSpecialBlock (MatchedBlocks match, BoardController board)
    {
        Tile.Owner owner = BasicMatch.EstimateTileOwner(board, match);
        BoardCoordinate rewardPosition = FindRewardPosition(match);

        // When the match contains any special block, the merge and the reward spawn wait
        // specialDestroyLength; otherwise they start at once.
        float delay = startDelay;
        if (HasAnySpecialBlock(match, board)) {
            delay = DestroyEffectSpawner.specialDestroyLength;
        }

        foreach (BoardCoordinate position in match) {
            BlockLookup block = board.GetBlock(position);

            // Normal blocks fly toward the reward position and are removed after the delay, while
            // other blocks are removed immediately with their default effect.
            if (block.type == Block.Type.NORMAL) {
                DestroyEffectSpawner.Instance.SpawnMerge(position, rewardPosition, block.color, delay);
                board.DestroyBlock(owner, position, DamageType.Merge, delay);
            } else {
                DestroyEffectSpawner.Instance.SpawnDefault(position, block.color, block.type);
                board.DestroyBlock(owner, position, DamageType.Merge);
            }
        }

        board.SpawnBlock(owner, rewardPosition, match.color, match.GetRewardType(), delay);
        InGameSoundEffect.Reserve(SoundArchive.Instance.merge);
    }

    private static bool HasAnySpecialBlock (MatchedBlocks match, BoardLookup board)
    {
        foreach (BoardCoordinate position in match) {
            BlockLookup block = board.GetBlock(position);
            if (Block.IsSpecialBlock(block.type)) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The first moved position that lies inside the match wins and raises the
    /// special-block-created event. If none lies inside, the match's own reward position is used
    /// and no event is raised.
    /// </summary>
    private BoardCoordinate FindRewardPosition (MatchedBlocks match)
    {
        if (this.moved == null) {
            return match.GetRewardPosition();
        } else {
            foreach (BoardCoordinate move in moved) {
                if (match.Contains(move)) {
                    InGameEvents.SpecialBlockCreated();
                    return move;
                }
            }

            return match.GetRewardPosition();
        }
    }

    /// <summary>
    /// 매칭 주변의 장애물을 처리한다.
    /// </summary>
    private void DeleteObstacles (MatchedBlocks match, BoardController board)
    {
        // The set is kept per match, so an obstacle touching several cells of one match is damaged
        // once, while one touching two separate matches is damaged once for each.
        var damaged = new HashSet<BoardCoordinate>();
        foreach (BoardCoordinate position in match) {
            foreach (BoardCoordinate dir in directions) {
                BoardCoordinate next = position + dir;

                BlockLookup block = board.GetBlock(next);
                // Neighbours for which the board returns no block are skipped.
                if (block == null) {
                    continue;
                }

                bool blockIsObstacle = Block.IsObstacle(block.type);
                if (!blockIsObstacle) {
                    continue;
                }

                if (!damaged.Add(next)) {
                    continue;
                }

                board.DestroyBlock(Tile.Owner.Neutral, next, DamageType.Adjacent);
            }
        }
    }
}

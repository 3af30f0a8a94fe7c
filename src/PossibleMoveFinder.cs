/*
 * Finds legal moves on a board and, for the AI entry points, ranks them by who owns the blocks
 * they cover. The constructor fixes the order of the shared pattern archive, either shuffled or as
 * declared, and hands it to one PatternFinder over the board. Find takes the first match. The
 * other Find methods wrap each match FindList yields in a PossibleMove and pass the list through
 * CalculateMatch, which tags each move with a MatchType from its cell count and owners. Each then
 * picks a random move from the best tier in its own priority list. CalculateMatch builds a fresh
 * BoardSnapshot of the same board on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class PossibleMoveFinder {

    /// <summary>
    /// Shared by every search method and built over the same board as the board field.
    /// </summary>
    public PatternFinder<PossibleMovePattern> finder;

    private IEnumerable<PossibleMovePattern> patterns;
    public BoardLookup board;

    /// <summary>
    /// useRandomOrder only changes the order in which patterns reach the finder; the set of
    /// patterns is always the whole archive.
    /// </summary>
    public PossibleMoveFinder(BoardLookup board, bool useRandomOrder) {
        finder = new PatternFinder<PossibleMovePattern>(board);
        this.board = board;
        if(useRandomOrder) {
            // Draws the archive through a Fisher-Yates shuffle fed by RandomManager's unmanaged
            // generator, so which match Find reports first can vary between finders.
            patterns = new FisherYateShuffle(
                PassiveSingleton<RandomManager>.Instance.GetUnmanaged).
                    RandomDraw<PossibleMovePattern>(PossibleMoveArchive.possiblePatterns);
        } else {
            // Read-only view over the archive in declaration order, so earlier archive entries are
            // offered first.
            patterns = System.Array.AsReadOnly<PossibleMovePattern>(PossibleMoveArchive.possiblePatterns);
        }
    }

    /**
     * 現在の盤情報から一致するパターンを探す。
     * 見つかった場合はその情報を含んだ PossibleMove クラスを戻す。
     */
    public PossibleMove Find() {
        // Returns on the first result, so at most one pattern match is turned into a PossibleMove.
        // Null means the finder yielded nothing.
        foreach(var foundResult in finder.Find(patterns)) {
            return new PossibleMove(foundResult.position, foundResult.pattern);
        }

        return null;
    }

    /// <summary>
    /// Pairs a match with the tier CalculateMatch gave it; the pickers filter on type and return
    /// move.
    /// </summary>
    public struct MoveData {
        public MoveData(MatchType type, PossibleMove move) {
            this.type = type;
            this.move = move;
        }
        public MatchType type { get; set; }
        public PossibleMove move { get; set; }
    }

    /// <summary>
    /// Tiers are owner group times size. The owner groups are ally (the player passed to
    /// CalculateMatch), enemy (any other non-neutral owner) and neutral. The sizes are 3, exactly
    /// 4, 5 or more, and MIX, which CalculateMatch assigns when a move covers exactly two cells.
    /// </summary>
    public enum MatchType {
        NONE,
        // 自分のみ マッチ損数
        ALLY_3_BLOCK_MATCH,
        ALLY_4_BLOCK_MATCH,
        ALLY_5_OVER_BLOCK_MATCH,
        ALLY_MIX_MATCH,
        // 敵のみ マッチ損数
        ENEMY_3_BLOCK_MATCH,
        ENEMY_4_BLOCK_MATCH,
        ENEMY_5_OVER_BLOCK_MATCH,
        ENEMY_MIX_MATCH,
        // フリーのみ マッチ損数
        NEUTRAL_3_BLOCK_MATCH,
        NEUTRAL_4_BLOCK_MATCH,
        NEUTRAL_5_OVER_BLOCK_MATCH,
        NEUTRAL_MIX_MATCH,

    }

    /// どれが可能性のない移動可能データか　より確定しているかを返す
    public PossibleMove FindSpecialPattern() {
        // Scores from Tile.Owner.My's side, so the ALLY tiers here mean blocks that owner holds.
        List<PossibleMove> matchList = new List<PossibleMove>();
        foreach(var foundResult in finder.FindList(patterns)) {
            matchList.Add(new PossibleMove(foundResult.position, foundResult.pattern));
        }
        return GetSpecialMatchMove(matchList, 0, Tile.Owner.My);
    }
    /// <summary>
    /// Only the 4 and 5+ tiers for the player or for neutral blocks qualify. With none of them,
    /// including when matchList is empty, the result is null and no fallback move is offered.
    /// </summary>
    public PossibleMove GetSpecialMatchMove(List<PossibleMove> matchList, int difficult, Tile.Owner player) {
        // どれが可能性のない移動可能データか　より確定しているかを返す
        List<MoveData> moveList = CalculateMatch(matchList, player);

        MatchType type = MatchType.NONE;
        // Checks tiers from strongest to weakest and stops at the first one present: ally 5+, ally
        // 4, neutral 5+, neutral 4.
        if(moveList.Exists(d => d.type == MatchType.ALLY_5_OVER_BLOCK_MATCH)) {
            type = MatchType.ALLY_5_OVER_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ALLY_4_BLOCK_MATCH)) {
            type = MatchType.ALLY_4_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.NEUTRAL_5_OVER_BLOCK_MATCH)) {
            type = MatchType.NEUTRAL_5_OVER_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.NEUTRAL_4_BLOCK_MATCH)) {
            type = MatchType.NEUTRAL_4_BLOCK_MATCH;
        }

        if(type != MatchType.NONE) {
            var currentMatch = moveList.FindAll(d => d.type == type);
            // Random.Range with int bounds excludes the maximum, so the index falls in 0..Count-1.
            // Count is at least 1 because Exists found that tier. Example: three ALLY_4 moves give
            // an index of 0, 1 or 2.
            return currentMatch[UnityEngine.Random.Range(0, currentMatch.Count)].move;
        }
        return null;
    }

    /// <summary>
    /// Scores from Tile.Owner.Opponent's side, so the ALLY tiers here mean blocks the opponent
    /// owns.
    /// </summary>
    public PossibleMove FindAI() {
        List<PossibleMove> matchList = new List<PossibleMove>();
        foreach(var foundResult in finder.FindList(patterns)) {
            matchList.Add(new PossibleMove(foundResult.position, foundResult.pattern));
        }
        return GetMatchMove(matchList, 0, Tile.Owner.Opponent);
    }
    /// <summary>
    /// Returns null only when CalculateMatch tags nothing, such as for an empty matchList or for
    /// moves that enumerate fewer than two cells.
    /// </summary>
    public PossibleMove GetMatchMove(List<PossibleMove> matchList, int difficult, Tile.Owner player) {
        // どれが可能性のない移動可能データか　より確定しているかを返す
        List<MoveData> moveList = CalculateMatch(matchList, player);

        // Priority: ally two-cell MIX first, then ally 5+, ally 4, neutral 5+, neutral 4, ally 3,
        // neutral MIX, neutral 3, enemy 4, enemy 5+, enemy 3 and enemy MIX. The first tier present
        // wins, regardless of how large later tiers are.
        MatchType type = MatchType.NONE;

        // 魔王に時間制限があるため時間をなるべくかけないように
        if(moveList.Exists(d => d.type == MatchType.ALLY_MIX_MATCH)) {
            type = MatchType.ALLY_MIX_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ALLY_5_OVER_BLOCK_MATCH)) {
            type = MatchType.ALLY_5_OVER_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ALLY_4_BLOCK_MATCH)) {
            type = MatchType.ALLY_4_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.NEUTRAL_5_OVER_BLOCK_MATCH)) {
            type = MatchType.NEUTRAL_5_OVER_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.NEUTRAL_4_BLOCK_MATCH)) {
            type = MatchType.NEUTRAL_4_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ALLY_3_BLOCK_MATCH)) {
            type = MatchType.ALLY_3_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.NEUTRAL_MIX_MATCH)) {
            type = MatchType.NEUTRAL_MIX_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.NEUTRAL_3_BLOCK_MATCH)) {
            type = MatchType.NEUTRAL_3_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ENEMY_4_BLOCK_MATCH)) {
            type = MatchType.ENEMY_4_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ENEMY_5_OVER_BLOCK_MATCH)) {
            type = MatchType.ENEMY_5_OVER_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ENEMY_3_BLOCK_MATCH)) {
            type = MatchType.ENEMY_3_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ENEMY_MIX_MATCH)) {
            type = MatchType.ENEMY_MIX_MATCH;
        }
        
        if(type != MatchType.NONE) {
            List<MoveData> currentMatch = moveList.FindAll(d => d.type == type);
            // Uniform pick among the moves of the chosen tier. Random resolves to
            // UnityEngine.Random through the using directive.
            MoveData moveData = currentMatch[Random.Range(0, currentMatch.Count)];
            return moveData.move;
        }
        // どれでもないの場合はすべてを配列に乗せてランダムで選択する
        if(moveList.Count > 0) {
            return moveList[Random.Range(0, moveList.Count)].move;
        }

        return null;
    }

    /// <summary>
    /// The caller chooses whose blocks count as ally.
    /// </summary>
    public PossibleMove FindAIForThreeMatch(Tile.Owner player) {
        List<PossibleMove> matchList = new List<PossibleMove>();
        foreach (var foundResult in finder.FindList(patterns)) {
            matchList.Add(new PossibleMove(foundResult.position, foundResult.pattern));
        }
        return GetMatchMoveForThreeMatch(matchList, 0, player);
    }
    /// <summary>
    /// Prefers 3-cell matches: ally first, then neutral, then enemy. Unlike GetSpecialMatchMove, it
    /// falls back to any tagged move when no 3-cell match exists.
    /// </summary>
    public PossibleMove GetMatchMoveForThreeMatch(List<PossibleMove> matchList, int difficult, Tile.Owner player) {
        // どれが可能性のない移動可能データか　より確定しているかを返す
        List<MoveData> moveList = CalculateMatch(matchList, player);

        MatchType type = MatchType.NONE;

        // 魔王に時間制限があるため時間をなるべくかけないように
        if(moveList.Exists(d => d.type == MatchType.ALLY_3_BLOCK_MATCH)) {
            type = MatchType.ALLY_3_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.NEUTRAL_3_BLOCK_MATCH)) {
            type = MatchType.NEUTRAL_3_BLOCK_MATCH;
        } else if(moveList.Exists(d => d.type == MatchType.ENEMY_3_BLOCK_MATCH)) {
            type = MatchType.ENEMY_3_BLOCK_MATCH;
        }

        if(type != MatchType.NONE) {
            List<MoveData> currentMatch = moveList.FindAll(d => d.type == type);
            MoveData moveData = currentMatch[Random.Range(0, currentMatch.Count)];
            return moveData.move;
        }
        // どれでもないの場合はすべてを配列に乗せてランダムで選択する
        if(moveList.Count > 0) {
            // Fallback over every tagged move, so a 2-, 4- or 5+-cell move can be returned here.
            // Moves that CalculateMatch dropped are never candidates.
            return moveList[Random.Range(0, moveList.Count)].move;
        }

        return null;
    }

    /// <summary>
    /// Tags each move by counting, over the coordinates it enumerates, how many blocks belong to
    /// player, to Tile.Owner.Neutral, or to anyone else. A move enumerating fewer than two
    /// coordinates gets no entry, so it never reaches the pickers.
    /// </summary>
    private List<MoveData> CalculateMatch(List<PossibleMove> matchList, Tile.Owner player) {
        // Blocks and their owners are read from a snapshot built with a type mask over UNWRAPPED,
        // not from board directly.
        BoardSnapshot snapshot = new BoardSnapshot(board, new BlockTypeMask(false, new Block.Type[] { Block.Type.UNWRAPPED }));
        // 各ブロックがどの所有物かで分けていく
        List<MoveData> returnValue = new List<MoveData>();
        foreach (PossibleMove data in matchList) {
            int allyCount = 0;  // 自分
            int enemyCount = 0; // 敵
            int neautralCount = 0;  // デフォルト
            int totalCount = 0; // くっつくすべての数を保存する
            foreach(BoardCoordinate pos in data) {
                BlockLookup block;
                // For the selected cell, the count uses the block at select + direction instead of
                // the block sitting there now.
                if(pos.Equals(data.GetSelectPosition())) {
                    block = snapshot.GetBlock(pos + data.GetMoveDirection());
                } else {
                    block = snapshot.GetBlock(pos);
                } 
                // Owner tests run in order: the passed player first, then Neutral. Anything else
                // counts as enemy.
                if(block.tile.owner.Equals(player)) {
                    allyCount++;
                } else if(block.tile.owner.Equals(Tile.Owner.Neutral)) {
                    neautralCount++;
                } else {
                    enemyCount++;
                }
                totalCount++;
            }
            // Sizes map as 2 to MIX, 3 to 3, exactly 4 to 4, and 5 or more to 5+. Within a size, a
            // single ally block is enough for an ALLY tier; otherwise any enemy block makes it
            // ENEMY. Example: owners (enemy, neutral, player) give totalCount 3 and allyCount 1,
            // so the tag is ALLY_3_BLOCK_MATCH.
            if(totalCount == 2) {
                if(allyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ALLY_MIX_MATCH, data));
                } else if(enemyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ENEMY_MIX_MATCH, data));
                } else {
                    returnValue.Add(new MoveData(MatchType.NEUTRAL_MIX_MATCH, data));
                }
            } else if(totalCount == 3) {
                if(allyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ALLY_3_BLOCK_MATCH, data));
                } else if(enemyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ENEMY_3_BLOCK_MATCH, data));
                } else {
                    returnValue.Add(new MoveData(MatchType.NEUTRAL_3_BLOCK_MATCH, data));
                }
            } else if(totalCount > 3 && totalCount < 5) {
                // Only a totalCount of exactly 4 reaches here; the range test excludes 3 and 5.
                if(allyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ALLY_4_BLOCK_MATCH, data));
                } else if(enemyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ENEMY_4_BLOCK_MATCH, data));
                } else {
                    returnValue.Add(new MoveData(MatchType.NEUTRAL_4_BLOCK_MATCH, data));
                }
            } else if(totalCount > 4) {
                // Reached for five or more cells.
                if(allyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ALLY_5_OVER_BLOCK_MATCH, data));
                } else if(enemyCount > 0) {
                    returnValue.Add(new MoveData(MatchType.ENEMY_5_OVER_BLOCK_MATCH, data));
                } else {
                    returnValue.Add(new MoveData(MatchType.NEUTRAL_5_OVER_BLOCK_MATCH, data));
                }
            }
        }
        return returnValue;
    }
}

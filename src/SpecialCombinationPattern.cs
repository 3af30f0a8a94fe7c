/// <summary>
/// Matches a one-step move toward a fixed neighbour direction given at construction, with the
/// selected cell always at basis itself. Estimate accepts in two cases. In the first, the block at
/// basis passes the specialBlock mask and the neighbour passes it too. In the second, the basis
/// block also passes combinateWithNormal and the neighbour passes combinateSpecialBlock. On success
/// it stores the direction in movableDirection and returns 0; otherwise it returns -1.
/// </summary>
public class SpecialCombinationPattern : PossibleMovePattern {

    private static BlockTypeMask specialBlock =
        new BlockTypeMask(
            false,
            new Block.Type[] {
                Block.Type.NORMAL,
                Block.Type.UNWRAPPED,
                Block.Type.LIQUORICE,
                Block.Type.COOKIE
            });

    private static BlockTypeMask combinateSpecialBlock =
        new BlockTypeMask(
            false,
            new Block.Type[] {
                Block.Type.UNWRAPPED,
                Block.Type.LIQUORICE,
                Block.Type.COOKIE
            });

    private static BlockTypeMask combinateWithNormal =
        new BlockTypeMask(
            true,
            new Block.Type[] {
                Block.Type.MIRROR_BALL,
                Block.Type.PAINT_BALL
            });

    /// <summary>
    /// 探索の優先順位
    /// </summary>
    private static readonly BoardCoordinate[] candidates = new BoardCoordinate[] {
        BoardCoordinate.down,
        BoardCoordinate.right,
        BoardCoordinate.up,
        BoardCoordinate.left
    };

    private BoardCoordinate coord;

    public SpecialCombinationPattern(BoardCoordinate coord) : base() {
        this.coord = coord;
    }

    /// <summary>
    /// Two relative cells, basis and the neighbour. Before any successful Estimate, the second is
    /// movableDirection's default value.
    /// </summary>
    public BoardCoordinate[] coords {
        get {
            return new BoardCoordinate[] {
                select,
                movableDirection
            };
        }
    }

    public BoardCoordinate select {
        get {
            return BoardCoordinate.zero;
        }
    }

    public BoardCoordinate movableDirection { get; private set; }

    public int Estimate(BoardLookup board, BoardCoordinate basis) {
        // 選択黄村のブロックがスペシャルブロックかを判定する
        BlockLookup block = board.GetBlock(basis);
        bool isValid = specialBlock.DoesAllow(block);
        if(!isValid) {
            return -1;
        }
        // 対象がスペシャルブロックだったら
        BoardCoordinate find = FindBlock(board, basis, specialBlock);
        // A zero result doubles as not-found. This works because the archive builds these patterns
        // only with up, down, left or right.
        if(find != BoardCoordinate.zero) {
            movableDirection = find;
            return 0;
        }
        if(!combinateWithNormal.DoesAllow(block)) {
            return -1;
        }
        // ノーマルブロックにスペシャルブロックが重なった場合の処理
        find = FindBlock(board, basis, combinateSpecialBlock);
        if(find != BoardCoordinate.zero) {
            movableDirection = find;
            return 0;
        }



        return -1;
    }

    private BoardCoordinate FindBlock(BoardLookup board, BoardCoordinate basis, BlockTypeMask mask) {
        BoardCoordinate neighbor = basis + coord;
        BlockLookup foundBlock = board.GetBlock(neighbor);
        // No neighbouring block means no match.
        if(foundBlock == null) {
            return BoardCoordinate.zero;
        }
        // 条件のブロックではなかった
        if(mask != null && !mask.DoesAllow(foundBlock)) {
            return BoardCoordinate.zero;
        }
        // Reached when the neighbour exists and the mask allows it, or when the mask is null.
        return coord;
    }
}

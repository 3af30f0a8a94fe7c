/// <summary>
/// Shuffles the blocks on the board randomly: tiles whose masked color is negative stay where they
/// are, and every other block is sent to a free slot found by linear probing from a random start. A
/// third pass performs the swaps. The static flag picks the filtering mask when each instance is
/// constructed.
/// </summary>
public class ShuffleBoard : SwapOperation
{
    public static bool dontShuffleSpecialBlocks = true;
    private const float animDuration = 0.5f;
    private BlockTypeMask mask;
    private readonly BoardCoordinate empty = new BoardCoordinate(-1, -1);

    public ShuffleBoard()
    {
        if (dontShuffleSpecialBlocks)
        {
            this.mask = new BlockTypeMask(true, Block.Type.NONE);
        }
        else
        {
            this.mask = new BlockTypeMask();
        }
    }

    public void Apply(BoardController board)
    {
        int length = board.width * board.height;
        var shuffled = new BoardCoordinate[length];
        var index = new int[length];

        // The first pass fixes the tiles with a negative color in place and marks every other slot
        // as free with the (-1, -1) sentinel.
        TraverseAllPositions(board, (i, p, c) => {
            if (c < 0) {
                shuffled[i] = p;
                index[i] = i;
            }
            else {
                shuffled[i] = empty;
                index[i] = -1;
            }
        });

        TraverseAllPositions(board, (i, p, c) => {
            if (c < 0) return;
            int s = PassiveSingleton<RandomManager>.Instance.Get(length);
            while (shuffled[s] != empty) s = (s + 1) % length;
            shuffled[s] = p;
            index[i] = s;
        });

        TraverseAllPositions(board, (i, p, c) => {
            board.SwapBlocks(p, shuffled[i], animDuration, 0f);
            int s = index[i];
            // After the swap, the block that was at p now sits at shuffled[i], so slot s is
            // pointed there and later swaps move the right block; fixed tiles swap with
            // themselves.
            if (s >= 0) shuffled[s] = shuffled[i];
        });
    }

    private delegate void ProcessBlock(int index, BoardCoordinate position, int color);

    private void TraverseAllPositions(BoardLookup board, ProcessBlock process)
    {
        int width = board.width;
        int height = board.height;
        for (int x = 0; x < width; x++) {
            for (int y = 0; y < height; y++) {
                // Indexes are column-major; with height 9, position (2, 3) maps to 21.
                int i = x * height + y;
                BoardCoordinate p = new BoardCoordinate(x, y);
                int c = mask.GetColorWithFilter(board[p].block);
                process(i, p, c);
            }
        }
    }

    public bool Undo(BoardController board)
    {
        return false;
    }
}

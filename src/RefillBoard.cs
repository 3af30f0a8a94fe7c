/*
 * Refills the board column by column: blocks slide into gaps below them, and random blocks are
 * spawned into the empty positions that remain. FillGaps walks a column from y 0 upward and queues
 * empty tiles. Each block that has a gap below it is swapped into the oldest queued gap, and the
 * position it left is queued in turn. Sticked tiles are skipped, so they neither move nor count as
 * gaps. The board reference is held only while Apply runs.
 */
using System.Collections.Generic;

public class RefillBoard : SwapOperation
{
    private const float dummyDurationToBeIgnored = 0.5f;
    private BoardController board;
    private int width;
    private int height;

    public RefillBoard()
    {
    }

    public void Apply(BoardController board)
    {
        GenericSingleton<EffectManager>.Instance.HoldForAnimFinish();
        this.board = board;
        width = board.width;
        height = board.height;

        for (int i = 0; i < width; i++)
        {
            Queue<BoardCoordinate> emptyPositions = FillGaps(i);
            SpawnForEmpties(emptyPositions);
        }

        // The board reference is kept only for the duration of Apply.
        this.board = null;
    }

    private Queue<BoardCoordinate> FillGaps(int x)
    {
        Queue<BoardCoordinate> emptyPositions = new Queue<BoardCoordinate>(height);

        IEnumerable<TileLookup> column = GetColumn(x);
        foreach (TileLookup tile in column)
        {
            // A sticked tile keeps its block and is neither a gap nor a source, so blocks can move
            // past it.
            if (tile.isSticked) continue;

            if (tile.block == null)
            {
                emptyPositions.Enqueue(tile.position);
            }
            else if (emptyPositions.Count > 0)
            {
                // Example: empties at y 0 and y 1 and a block at y 2 give the queue [0, 1]; the
                // block moves to y 0 and the queue becomes [1, 2].
                BoardCoordinate empty = emptyPositions.Dequeue();
                board.SwapBlocks(tile.position, empty, dummyDurationToBeIgnored, 0f);
                emptyPositions.Enqueue(tile.position);
            }
        }

        return emptyPositions;
    }

    private IEnumerable<TileLookup> GetColumn(int x)
    {
        for (int y = 0; y < height; y++)
        {
            yield return board[x, y];
        }
    }

    private void SpawnForEmpties(IEnumerable<BoardCoordinate> empties)
    {
        int offset = height;
        foreach (BoardCoordinate empty in empties)
        {
            // The offset grows by one for each empty, so for contiguous trailing empties the value
            // stays constant; with height 8 and empties at y 6 and 7, both get (0, 2).
            BoardCoordinate squeezedEmpty = new BoardCoordinate(0, offset - empty.y);
            board.SpawnRandomBlock(empty, squeezedEmpty);
            offset++;
        }
    }

    public bool Undo(BoardController board)
    {
        return false;
    }
}

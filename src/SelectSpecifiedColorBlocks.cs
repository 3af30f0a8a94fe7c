/*
 * Yields every board tile whose block matches one of the given colors, skipping empty tiles. No
 * colors, or a single negative color such as AllColors, matches every block. The search is lazy
 * and reads the board as it is when enumerated.
 */
using System;
using System.Collections.Generic;

public class SelectSpecifiedColorBlocks
{
    public const int AllColors = -1;

    protected readonly int[] targetColor;

    protected readonly int[] excludeColorsFromRandom;

    public SelectSpecifiedColorBlocks(params int[] targetColor)
    {
        this.targetColor = targetColor;
    }

    public IEnumerable<TileLookup> GetSelectedTiles(BoardController board)
    {
        return FindAll(board, targetColor);
    }

    protected IEnumerable<TileLookup> FindAll(BoardLookup board, params int[] findColors)
    {
        foreach (var tile in board)
        {
            if (tile.block == null)
            {
                continue;
            }

            if (!IsSpecifiedColor(tile.block.color, findColors))
            {
                continue;
            }

            yield return tile;
        }
    }

    private static bool IsSpecifiedColor(int subjectColor, int[] colors)
    {
        var allColorWhenEmpty = colors == null || colors.Length == 0 || (colors.Length == 1 && colors[0] < 0);
        if (allColorWhenEmpty)
        {
            return true;
        }

        // With several colors, a negative one is just another value to compare: {-1, 2} matches
        // color 2 and only blocks whose color is -1 otherwise.
        return Array.Exists(colors, (color) => {
            return color == subjectColor;
        });
    }
}

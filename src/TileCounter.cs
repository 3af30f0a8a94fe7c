/*
 * Counts board cells per owner from the TileEffect owners, which change halfway through each
 * flight rather than when the tile changes. The counter then passes itself to the GUI as the score
 * source.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileCounter : Scores
{
    /// <summary>
    /// Three slots indexed by the Owner value: Neutral 0, Opponent 1, My 2.
    /// </summary>
    private const int NumTypes = 3;
    private int[] counts = new int[NumTypes];

    private void Reset()
    {
        for (int i = 0; i < NumTypes; i++) {
            counts[i] = 0;
        }
    }

    public void Count(BoardLookup board)
    {
        Reset();

        // Requires the BoardLookup to be a Board; otherwise the cast gives null and the access
        // throws.
        var tiles = (board as Board).tiles;
        var list = tiles.GetTileEffect();
        var xCount = list.GetLength(0);
        var yCount = list.GetLength(1);

        TileEffect tile;

        for (int x = 0; x < xCount; x++) {
            for (int y = 0; y < yCount; y++) {
                tile = list[x, y];

                // A None owner has no slot of its own and counts as Neutral.
                if (tile.owner != Tile.Owner.None) {
                    counts[(int)tile.owner]++;
                } else {
                    counts[(int)Tile.Owner.Neutral]++;
                }
            }
        }

        GenericSingleton<InGameGUIManager>.Instance.SetScores(this);
    }

    public int this[Tile.Owner owner] { get { return counts[(int)owner]; } }
}

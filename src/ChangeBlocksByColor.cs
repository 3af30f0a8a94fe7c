/*
 * Recolors every block whose color is one of the given colors to the first of them, by launching
 * petal projectiles from a source position. Each projectile's callback highlights its target and
 * respawns the block there with the new color at the finish time. Blocks of type NONE take the
 * configured type instead, and a stripe type is resolved to horizontal or vertical at random for
 * each block. When more than one color is given, the petals carry the target color; otherwise they
 * get -1. Undo reports false.
 */
using System.Collections.Generic;

public class ChangeBlocksByColor : SwapOperation
{
    private readonly Block.Type _typeToChange;
    private readonly int colorToChange;
    private readonly BoardCoordinate source;
    private readonly ScheduledTime startTime;
    protected readonly Tile.Owner matchOwner;
    private readonly SelectSpecifiedColorBlocks filter;
    private readonly bool isPaint;

    public ChangeBlocksByColor(BoardCoordinate source, Tile.Owner matchOwner, Block.Type changeTo, ScheduledTime startTime, params int[] colors)
    {
        this._typeToChange = changeTo;
        this.colorToChange = colors[0];
        this.source = source;
        this.startTime = startTime;
        this.matchOwner = matchOwner;
        this.filter = new SelectSpecifiedColorBlocks(colors);
        // A single color means recoloring one color to itself; the flag changes only the petal
        // color passed to the spawner.
        this.isPaint = colors.Length > 1;
    }

    private Block.Type typeToChange
    {
        get {
            // Either stripe orientation makes every read roll a fresh random orientation, so
            // blocks changed in one pass can end up with different orientations.
            bool random = _typeToChange == Block.Type.STRIPE_H || _typeToChange == Block.Type.STRIPE_V;
            if (!random) return _typeToChange;
            return PassiveSingleton<RandomManager>.Instance.Select(Block.Type.STRIPE_H, Block.Type.STRIPE_V);
        }
    }

    /// <summary>
    /// Rejects null or empty arrays, negative colors and repeats; for example {2, 5, 2} fails when
    /// i is 0 and c is 2.
    /// </summary>
    private static bool ValidateColors(int[] colors)
    {
        if (colors == null || colors.Length == 0) return false;

        for (int i = 0; i < colors.Length; i++)
        {
            if (colors[i] < 0) return false;
            for (int c = i + 1; c < colors.Length; c++)
            {
                if (colors[i] == colors[c]) return false;
            }
        }
        return true;
    }

    public void Apply(BoardController board)
    {
        IEnumerable<TileLookup> tiles = filter.GetSelectedTiles(board);
        // Runs once per targeted tile, so the highlight and the respawn both use the timing that
        // the spawner supplies for that petal.
        ProjectileSpawner.OnEachProjectileCallback callback = (target, flightTime, hitAt, finishAt) => {
            board.SetHighlight(Highlighter.Event.PetalHit, target.position,
                hitAt + flightTime, finishAt);
            ChangeBlock(board, target, finishAt);
        };

        PetalSpawner projectileSpawner = isPaint ? new PetalSpawner(colorToChange) : new PetalSpawner(-1);
        projectileSpawner.Spawn(startTime, source, tiles, callback);
    }

    private void ChangeBlock(BoardController board, TileLookup tile, float changeTiming)
    {
        BlockLookup block = tile.block;
        // Tiles whose block is gone by the time the petal lands are left empty.
        if (block == null) return;
        Block.Type type = block.type;
        // Blocks that already have a type keep it and change only their color; only NONE blocks
        // are given the new type.
        if (type == Block.Type.NONE) type = typeToChange;
        board.SpawnBlock(matchOwner, tile.position, colorToChange, type, changeTiming);
    }

    public bool Undo(BoardController board)
    {
        return false;
    }
}

/*
 * Recolors every block of one color, or of all colors with AllColors, by flying petals in the
 * target color from a source cell. Each hit highlights the cell and, when the flight finishes,
 * spawns a block of the same type in the new color.
 */
using UnityEngine;

public class PaintBlocks : EraseOperation
{
    readonly int toColor;

    readonly BoardCoordinate source;

    readonly ScheduledTime startTime;

    protected readonly Tile.Owner matchOwner;

    readonly SelectSpecifiedColorBlocks filter;

    readonly ProjectileSpawner spawner;

    readonly bool useDoubleSound;

    public PaintBlocks(BoardCoordinate source, Tile.Owner matchOwner, int fromColor, int toColor, ScheduledTime startTime)
    {
        this.toColor = toColor;
        this.source = source;
        this.startTime = startTime;
        this.matchOwner = matchOwner;
        this.filter = new SelectSpecifiedColorBlocks(fromColor);
        this.spawner = new PetalSpawner(toColor);
        this.useDoubleSound = (fromColor == SelectSpecifiedColorBlocks.AllColors);
    }

    public bool Apply(BoardController board)
    {
        var targets = filter.GetSelectedTiles(board);
        var releaseBlockCallback = new ProjectileSpawner.OnEachProjectileCallback((TileLookup target, float flightTime, float startAt, float finishAt) => {
            board.SetHighlight(Highlighter.Event.PetalHit, target.position, startAt + flightTime, finishAt);
            // Keeps the hit block's type and changes only its color, with matchOwner as the owner.
            board.SpawnBlock(matchOwner, target.position, toColor, target.block.type, finishAt);
        });

        InGameSoundEffect.Destroy(Block.Type.PAINT_BALL, useDoubleSound, startTime.remainedSeconds);

        spawner.Spawn(startTime, source, targets, releaseBlockCallback);

        return true;
    }

    public bool Undo(BoardController board)
    {
        // Reports false regardless of the board's state.
        return false;
    }
}

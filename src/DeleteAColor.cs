/*
 * Clears every block of one color, or of all colors when given AllColors, by flying petals from a
 * source cell to each matching block. Each petal hit highlights the cell and destroys its block
 * when the flight finishes. The sound cues are timed to the start time and to the end time that
 * the spawner reports.
 */
using UnityEngine;

public class DeleteAColor : EraseOperation
{
    readonly BoardCoordinate source;

    readonly ScheduledTime startTime;

    protected readonly Tile.Owner matchOwner;

    readonly SelectSpecifiedColorBlocks filter;

    readonly bool useDoubleSound = false;

    public DeleteAColor(BoardCoordinate source, Tile.Owner matchOwner, int targetColor, ScheduledTime startTime)
    {
        this.source = source;
        this.startTime = startTime;
        this.matchOwner = matchOwner;
        this.filter = new SelectSpecifiedColorBlocks(targetColor);
        // Passing AllColors plays the doubled variant of the start sound.
        this.useDoubleSound = (targetColor == SelectSpecifiedColorBlocks.AllColors);
    }

    public bool Apply(BoardController board)
    {
        var releaseBlockCallback = new ProjectileSpawner.OnEachProjectileCallback((TileLookup target, float flightTime, float startAt, float finishAt) => {
            board.SetHighlight(Highlighter.Event.PetalHit, target.position, startAt + flightTime, finishAt);
            board.DestroyBlock(matchOwner, target.position, DamageType.Normal, finishAt);
        });

        var projectileSpawner = new PetalSpawner(-1);
        var targets = filter.GetSelectedTiles(board);
        // Spawn enumerates the lazily filtered tiles and returns the time the last petal finishes,
        // which schedules the closing sound.
        var finishAnimAt = projectileSpawner.Spawn(startTime, source, targets, releaseBlockCallback);

        InGameSoundEffect.Destroy(Block.Type.MIRROR_BALL, useDoubleSound, startTime.remainedSeconds);
        InGameSoundEffect.Destroy(Block.Type.NORMAL, false, finishAnimAt);

        return true;
    }
}

/*
 * Fires projectiles from a source cell at targets chosen by a supplied finder. As each projectile
 * is launched, a supplied erase operation is applied, scheduled for its arrival. The finder sees a
 * BoardSnapshot built with a mask over unwrapped, cookie and liquorice block types, while erasing
 * and highlighting act on the live board. NormalBees wires this to random NORMAL targets and block
 * deletion.
 */
using System.Collections.Generic;

public class FireProjectile : EraseOperation
{
    readonly ScheduledTime startTime;

    readonly BoardCoordinate source;

    readonly FindTargets findTargets;

    readonly ProjectileSpawner spawner;

    readonly ExplodeOperation explode;

    public delegate IEnumerable<TileLookup> FindTargets(BoardLookup board);

    public delegate EraseOperation ExplodeOperation(BoardCoordinate position, ScheduledTime startTime);

    public FireProjectile(ScheduledTime startTime, BoardCoordinate source, FindTargets findTargets, ProjectileSpawner spawner, ExplodeOperation explode)
    {
        this.startTime = startTime;
        this.source = source;
        this.findTargets = findTargets;
        this.spawner = spawner;
        this.explode = explode;
    }

    public bool Apply(BoardController board)
    {
        var snapshot = new BoardSnapshot(board, new BlockTypeMask(false, Block.Type.UNWRAPPED, Block.Type.COOKIE, Block.Type.LIQUORICE));
        // The finder may return a lazy iterator, so targets are actually picked while the spawner
        // enumerates them.
        var points = findTargets(snapshot);
        spawner.Spawn(startTime, source, points, OnEachProjectile(board));
        return true;
    }

    private ProjectileSpawner.OnEachProjectileCallback OnEachProjectile(BoardController board)
    {
        return new ProjectileSpawner.OnEachProjectileCallback((TileLookup target, float flightTime, float startAt, float finishAt) => {
            // Arrival is startAt + flightTime seconds from now. The erase operation is built and
            // applied with that time, and the highlight lasts from launch until arrival.
            var explodeTime = ScheduledTime.After(startAt + flightTime);
            explode(target.position, explodeTime).Apply(board);
            board.SetHighlight(Highlighter.Event.BeeTarget, target.position, startAt, explodeTime.remainedSeconds);
        });
    }

    public static FireProjectile NormalBees(BoardCoordinate source, int color, Tile.Owner matchOwner, int numBees, ScheduledTime startTime)
    {
        var spawner = new BeeSpawner(color, Block.Type.NORMAL);
        // Passing null priorities makes the selector fall back to NORMAL blocks only.
        var finder = RandomPositionSelector.GetDelegate(numBees, null);
        var eraser = new ExplodeOperation((BoardCoordinate position, ScheduledTime explodeTime) => {
            return new DeleteBlocks(matchOwner, false, explodeTime, position);
        });

        return new FireProjectile(startTime, source, finder, spawner, eraser);
    }
}

/*
 * Fires the block at a source cell as a bullet at one or more target tiles. Apply destroys the
 * source block, then for each target schedules a slingshot animation, a bullet flight, a highlight
 * and the destruction of the target block. It then runs a follow-up effect chosen by the bullet's
 * block type. The per-target times are offsets from the moment Apply reads the current scheduled
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public class Slingshot : EraseOperation
{
    private readonly BoardCoordinate source;
    /// <summary>
    /// Produces the targets: either one randomly picked tile or the single fixed tile passed to the
    /// constructor.
    /// </summary>
    private readonly FireProjectile.FindTargets target;

    public Slingshot (Tile.Owner itemOwner, BoardCoordinate source) : this (itemOwner, source, RandomPositionSelector.GetDelegate(1))
    {}

    public Slingshot (Tile.Owner itemOwner, BoardCoordinate source, BoardCoordinate target) : this (itemOwner, source, board => FixedTarget(board, target))
    {
    }

    private Slingshot (Tile.Owner itemOwner, BoardCoordinate source, FireProjectile.FindTargets target)
    {
        this.source = source;
        this.target = target;
    }

    private static IEnumerable<TileLookup> FixedTarget (BoardLookup board, BoardCoordinate target)
    {
        yield return board[target];
    }

    /// <summary>
    /// Returns the current time on every read, so Apply keeps one reading in anim0 for the
    /// per-target schedule.
    /// </summary>
    private static ScheduledTime startTime { get { return ScheduledTime.now; } }

    public bool Apply (BoardController board)
    {
        BlockLookup bullet = board[source].block;
        // Destruction and follow-up effects are credited to the owner of the bullet's tile.
        Tile.Owner matchOwner = bullet.tile.owner;
        board.DestroyBlock(matchOwner, source, DamageType.Slingshot, startTime.remainedSeconds);
        var explodeOp = GetExplodeOp(matchOwner, bullet, board);

        // Copying into a list enumerates the target delegate once, before any animation is
        // scheduled.
        var targets = new List<TileLookup>(this.target(board));

        float anim0 = startTime.remainedSeconds;
        foreach (TileLookup target in targets) {
            float startAt;
            float flightDuration;
            {
                // The slingshot animation is created right away, because its timeToFire and
                // flightDuration set the schedule. The effect manager then only receives a
                // delegate that returns this same instance at anim0.
                SlingshotAnim slingshotAnim = SpawnSlingshotAnim(bullet, target.position);
                startAt = anim0 + slingshotAnim.timeToFire;
                flightDuration = slingshotAnim.flightDuration;
                GenericSingleton<EffectManager>.Instance.Register(() => slingshotAnim, anim0);
            }
            {
                float animToBullet = startAt;
                // The bullet animation is built inside the delegate, using the flight duration
                // read from the slingshot animation.
                GenericSingleton<EffectManager>.Instance.Register(() => SpawnBulletAnim(bullet, target.position, flightDuration), animToBullet);
                InGameSoundEffect.Reserve(StaticData.SoundArchive.Instance.slingshot, animToBullet);
            }
            // Example: anim0 0.2, timeToFire 0.3 and a flight of 0.5 give a launch at 0.5 and an
            // impact at 1.0; the target stays highlighted from 0.2 to 1.0.
            float explodeTime = startAt + flightDuration;
            board.SetHighlight(Highlighter.Event.BeeTarget, target.position, anim0, explodeTime);

            board.DestroyBlock(matchOwner, target.position, DamageType.Normal, explodeTime);
            // The callback recomputes the impact time as startAt plus flightTime, which equals
            // explodeTime.
            explodeOp(target, flightDuration, startAt, explodeTime);
        }
        return true;
    }

    private SlingshotAnim SpawnSlingshotAnim (BlockLookup bullet, BoardCoordinate target) {
        var anim = ObjectPoolManager.GetObject("Templates/SlingshotAnim");
        var slingshotAnim = anim.GetComponent<SlingshotAnim>();
        slingshotAnim.Init(bullet, source, target);

        return slingshotAnim;
    }

    private EffectAnimation SpawnBulletAnim (BlockLookup bullet, BoardCoordinate target, float flightDuration)
    {
        var anim = ObjectPoolManager.GetObject("Templates/bulletAnim");
        var bulletAnim = anim.GetComponent<BulletAnim>();
        bulletAnim.SetBlock(bullet);
        bulletAnim.Init(source, target, flightDuration, 0);

        return bulletAnim;
    }

    /// <summary>
    /// Unlisted block types share the NORMAL branch, which only plays the destroy sound and default
    /// effect at impact. Every other branch applies a second erase operation, scheduled for the
    /// impact time and credited to the match owner.
    /// </summary>
    private static ProjectileSpawner.OnEachProjectileCallback GetExplodeOp (Tile.Owner matchOwner, BlockLookup bullet, BoardController board)
    {
        switch (bullet.type) {
        default:
        case Block.Type.NORMAL:
        case Block.Type.UNWRAPPED:
            return (target, flightTime, startAt, finishAt) => {
                float removeFlightProjectileTime = startAt + flightTime;
                InGameSoundEffect.Destroy(Block.Type.NORMAL, false, removeFlightProjectileTime);
                DestroyEffectSpawner.Instance.SpawnDefault(target.position, -1, Block.Type.NORMAL, removeFlightProjectileTime);
            };
        case Block.Type.STRIPE_H:
            return (target, flightTime, startAt, finishAt) => {
                DeleteLines.ByDefaultBlock(matchOwner, DeleteLines.Direction.Horizontal, target.position, ScheduledTime.After(startAt + flightTime), true).Apply(board);
            };
        case Block.Type.STRIPE_V:
            return (target, flightTime, startAt, finishAt) => {
                DeleteLines.ByDefaultBlock(matchOwner, DeleteLines.Direction.Vertical, target.position, ScheduledTime.After(startAt + flightTime), true).Apply(board);
            };
        case Block.Type.WRAPPED:
            return (target, flightTime, startAt, finishAt) => {
                DeleteAround.ByDefaultBlock(matchOwner, target.position, bullet.color, ScheduledTime.After(startAt + flightTime), true).Apply(board);
            };
        case Block.Type.FISH:
            return (target, flightTime, startAt, finishAt) => {
                FireProjectile.NormalBees(target.position, bullet.color, matchOwner, 1, ScheduledTime.After(startAt + flightTime)).Apply(board);
            };
        case Block.Type.MIRROR_BALL:
            return (target, flightTime, startAt, finishAt) => {
                // The color for a mirror ball is drawn when the callback runs; the paint ball
                // passes the bullet's color both to the draw and to PaintBlocks.
                int randomColor = board.DrawRandomColor();
                new DeleteAColor(target.position, matchOwner, randomColor, ScheduledTime.After(startAt + flightTime)).Apply(board);
            };
        case Block.Type.PAINT_BALL:
            return (target, flightTime, startAt, finishAt) => {
                int randomColor = board.DrawRandomColor(bullet.color);
                new PaintBlocks(target.position, matchOwner, randomColor, bullet.color, ScheduledTime.After(startAt + flightTime)).Apply(board);
            };
        }
    }
}

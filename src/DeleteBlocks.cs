/// <summary>
/// Deletes the blocks at fixed target positions for a match owner, each scheduled at the seconds
/// remaining until startTime. Setting doSilently switches the damage from Remove to
/// RemoveWithoutAnimation. Apply skips positions that hold no block, runs the effect function for
/// each remaining block, destroys it with the same delay, and always returns true. Without a
/// supplied effect function, DefaultDestroyEffects spawns a normal-type destroy effect in the
/// block's color, but only for Remove, so silent deletions show no effect.
/// </summary>
public class DeleteBlocks : EraseOperation {
    readonly Tile.Owner matchOwner;
    readonly DamageType damageType;
    readonly ScheduledTime startTime;

    readonly BoardCoordinate[] targets;

    readonly EffectFunction effectFunction;
    delegate void DeleteFunction(Tile.Owner matchOwner, BoardCoordinate target, float startAt);

    public delegate void EffectFunction(BlockLookup target, float startAt);

    public DeleteBlocks(Tile.Owner matchOwner, bool doSilently, ScheduledTime startTime, params BoardCoordinate[] targets) 
        : this(matchOwner, doSilently, effectFunction: null, startTime: startTime, targets: targets) { }

    public DeleteBlocks(Tile.Owner matchOwner, bool doSilently, EffectFunction effectFunction, ScheduledTime startTime, params BoardCoordinate[] targets) {
        this.matchOwner = matchOwner;
        this.damageType = doSilently ? DamageType.RemoveWithoutAnimation : DamageType.Remove;
        this.startTime = startTime;
        this.targets = targets;
        this.effectFunction = effectFunction ?? DefaultDestroyEffects;
    }

    public bool Apply(BoardController board) {
        foreach (var pos in targets) {
            var block = board.GetBlock(pos);
            if (block == null) continue;

            var remainSeconds = startTime.remainedSeconds;
            effectFunction(block, remainSeconds);
            board.DestroyBlock(matchOwner, pos, damageType, remainSeconds);
        }

        return true;
    }

    void DefaultDestroyEffects(BlockLookup target, float startAt) {
        if (damageType != DamageType.Remove) {
            return;
        }

        SingletonWithoutMono<DestroyEffectSpawner>.Instance.SpawnDefault(target.tile.position, target.color, Block.Type.NORMAL, startAt);
    }
}

/*
 * Turns a swap of two blocks into an erase operation by looking up the pair of block types in a
 * static SpecialCombinationTable that is built once in the static constructor. Each instance holds
 * only the swapped source and destination coordinates and hands them to that shared table.
 * Registered pairs map to handlers that return line, area, projectile, color-delete, paint or
 * change-and-delete operations. The table's default hook builds a SimpleMatch, and its
 * before-combination hook removes both blocks, plays the mixing animation and returns when mixing
 * ends. Static helpers at the end collect tile owners at board positions for
 * InGameEvents.EstimateTileOwner.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class BasicMatch : EraseOperation {
    /// <summary>
    /// Shared by all instances. Pairs are registered as ordered arguments, so stripe plus wrapped
    /// is added in both orders, while fish and the two ball types appear only as the first type.
    /// </summary>
    static SpecialCombinationTable table;

    readonly BoardCoordinate source;
    readonly BoardCoordinate destination;

    /// <summary>
    /// Runs once, before the first instance is created or Apply is called, so the table is complete
    /// before any lookup.
    /// </summary>
    static BasicMatch() {
        table = new SpecialCombinationTable();

        // DoSimpleMatch is subscribed as the table's defaultFunction and RemoveMatchedBlocks as
        // its beforeCombination step.
        table.defaultFunction += DoSimpleMatch;
        table.beforeCombination += RemoveMatchedBlocks;

        // LINE_H + LINE_H
        // Cross
        table.Add(Block.Type.STRIPE_H, Block.Type.STRIPE_H, DeleteCross);

        // LINE_H + LINE_V
        // Cross
        table.Add(Block.Type.STRIPE_H, Block.Type.STRIPE_V, DeleteCross);

        // LINE_V + LINE_H
        // Cross
        table.Add(Block.Type.STRIPE_V, Block.Type.STRIPE_H, DeleteCross);

        // LINE_V + LINE_V
        // Cross
        table.Add(Block.Type.STRIPE_V, Block.Type.STRIPE_V, DeleteCross);

        // WRAPPED + LINE_H
        // 3x3 expanded lines
        table.Add(Block.Type.WRAPPED, Block.Type.STRIPE_H, Delete3LinesH);

        // WRAPPED + LINE_V
        // 3x3 expanded lines
        table.Add(Block.Type.WRAPPED, Block.Type.STRIPE_V, Delete3LinesV);

        // LINE_H + WRAPPED
        // 3x3 expanded lines
        table.Add(Block.Type.STRIPE_H, Block.Type.WRAPPED, Delete3LinesH);

        // LINE_V + WRAPPED
        // 3x3 expanded lines
        table.Add(Block.Type.STRIPE_V, Block.Type.WRAPPED, Delete3LinesV);

        // WRAPPED + WRAPPED
        // Double bomb
        table.Add(Block.Type.WRAPPED, Block.Type.WRAPPED, Bomb);

        // Bee + LINE_H
        table.Add(Block.Type.FISH, Block.Type.STRIPE_H, FireProjectileH);

        // Bee + LINE_V
        table.Add(Block.Type.FISH, Block.Type.STRIPE_V, FireProjectileV);

        // Bee + WRAPPED
        table.Add(Block.Type.FISH, Block.Type.WRAPPED, FireProjectileBomb);

        // Bee + Bee
        table.Add(Block.Type.FISH, Block.Type.FISH, FireProjectile3);

        // Mirror + Normal item
        table.Add(Block.Type.MIRROR_BALL, Block.Type.NORMAL, DeleteColor);

        // Mirror + Mirror
        table.Add(Block.Type.MIRROR_BALL, Block.Type.MIRROR_BALL, DeleteAll);

        // Mirror + Cornice
        table.Add(Block.Type.MIRROR_BALL, Block.Type.PAINT_BALL, DeleteAll);

        // Cornice + Normal item
        table.Add(Block.Type.PAINT_BALL, Block.Type.NORMAL, PaintColor);

        // Cornice + Cornice
        table.Add(Block.Type.PAINT_BALL, Block.Type.PAINT_BALL, PaintAll);

        // Mirror + LINE_H
        table.Add(Block.Type.MIRROR_BALL, Block.Type.STRIPE_H, ChangeAndDeleteColor);

        // Mirror + LINE_V
        table.Add(Block.Type.MIRROR_BALL, Block.Type.STRIPE_V, ChangeAndDeleteColor);

        // Mirror + WRAPPED
        table.Add(Block.Type.MIRROR_BALL, Block.Type.WRAPPED, ChangeAndDeleteColor);

        // Mirror + Bee
        table.Add(Block.Type.MIRROR_BALL, Block.Type.FISH, ChangeAndDeleteColor);

        // Cornice + LINE_H
        table.Add(Block.Type.PAINT_BALL, Block.Type.STRIPE_H, ChangeAndDeleteColor);

        // Cornice + LINE_V
        table.Add(Block.Type.PAINT_BALL, Block.Type.STRIPE_V, ChangeAndDeleteColor);

        // Cornice + WRAPPED
        table.Add(Block.Type.PAINT_BALL, Block.Type.WRAPPED, ChangeAndDeleteColor);

        // Cornice + Bee
        table.Add(Block.Type.PAINT_BALL, Block.Type.FISH, ChangeAndDeleteColor);
    }

    public BasicMatch(BoardCoordinate source, BoardCoordinate destination) {
        this.source = source;
        this.destination = destination;
    }

    /// <summary>
    /// Returns whatever the shared table reports for this source and destination pair; the instance
    /// keeps no other state.
    /// </summary>
    public bool Apply(BoardController board) {
        return table.Apply(board, source, destination);
    }

    #region Default matching
    /// <summary>
    /// Ignores board and startTime: the plain match is described only by the two positions, the
    /// other block first and the center second.
    /// </summary>
    static EraseOperation DoSimpleMatch(BoardController board, SpecialCombinationTable.Inputs input, ScheduledTime startTime) {
        return new SimpleMatch(new BoardCoordinate[] { input.other.position, input.center.position });
    }

    /// <summary>
    /// Both blocks are destroyed with zero delay, and the mixing animation starts at that same zero
    /// time. The destroy effect is spawned when the animation ends, and 0.3 s more is added on top.
    /// Example: animLength 0.5 places the effect at 0.5 and returns ScheduledTime.After(0.8).
    /// </summary>
    static ScheduledTime RemoveMatchedBlocks(BoardController board, SpecialCombinationTable.Inputs input) {
        float mixingTime = 0f;

        board.DestroyBlock(input.matchOwner, input.center.position, DamageType.Remove, mixingTime);
        board.DestroyBlock(input.matchOwner, input.other.position, DamageType.Remove, mixingTime);

        mixingTime += PlayMixingAnim(input, mixingTime);

        SingletonWithoutMono<DestroyEffectSpawner>.Instance.SpawnDefault(input.center.position, input.center.color, input.center.type, mixingTime);

        mixingTime += 0.3f;

        return ScheduledTime.After(mixingTime);
    }

    /// <summary>
    /// Takes a MixingAnim from the object pool, fills its sprites from both inputs, registers it
    /// with the EffectManager at startAt and reserves the combination sound for the same moment.
    /// The returned length lets the caller place later steps after the animation.
    /// </summary>
    static float PlayMixingAnim(SpecialCombinationTable.Inputs input, float startAt) {
        var newObj = ObjectPoolManager.GetObject("Templates/MixingAnim");
        // Left inactive right after fetching; the EffectManager registration below schedules it at
        // startAt.
        newObj.SetActive(false);

        var anim = newObj.GetComponent<MixingAnim>();

        anim.SetSprite(input);

        GenericSingleton<EffectManager>.Instance.Register(() => anim, startAt);

        InGameSoundEffect.Reserve(StaticData.SoundArchive.Instance.specialCombination, startAt);

        return anim.animLength;
    }

    #endregion Default matching

    #region Counter: Projectile

    #region Match type

    /// <summary>
    /// The three ByCombinatedBomb handlers differ only in direction: Both for two stripes, and
    /// Horizontal or Vertical for wrapped plus stripe, each centered on the center block.
    /// </summary>
    static EraseOperation DeleteCross(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        return DeleteLines.ByCombinatedBomb(input.matchOwner, DeleteLines.Direction.Both, input.center.position, startTime);
    }

    static EraseOperation Delete3LinesH(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        return DeleteLines.ByCombinatedBomb(input.matchOwner, DeleteLines.Direction.Horizontal, input.center.position, startTime);
    }

    static EraseOperation Delete3LinesV(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        return DeleteLines.ByCombinatedBomb(input.matchOwner, DeleteLines.Direction.Vertical, input.center.position, startTime);
    }

    static EraseOperation Bomb(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        return DeleteAround.ByCombinatedDoubleBomb(input.matchOwner, input.center.position, input.center.color, startTime);
    }
    #endregion

    static EraseOperation FireProjectileH(BoardController board, SpecialCombinationTable.Inputs input, ScheduledTime startTime) {
        return FireProjectileBeam(board, input, startTime, DeleteLines.Direction.Horizontal);
    }

    static EraseOperation FireProjectileV(BoardController board, SpecialCombinationTable.Inputs input, ScheduledTime startTime) {
        return FireProjectileBeam(board, input, startTime, DeleteLines.Direction.Vertical);
    }

    /// <summary>
    /// The bee carries a stripe type matching the direction, in the center's color. On impact, the
    /// explode callback clears a line in that same direction at the hit position, with sound, owned
    /// by the match owner.
    /// </summary>
    static EraseOperation FireProjectileBeam(BoardController board, SpecialCombinationTable.Inputs input, ScheduledTime startTime, DeleteLines.Direction direction) {
        var spawner = new BeeSpawner(input.center.color, ConvertToBlockType(direction));
        var targetFinder = RandomPositionSelector.GetDelegate(1);
        var explode = new FireProjectile.ExplodeOperation((position, explodeTime) =>
            DeleteLines.ByDefaultBlock(input.matchOwner, direction, position, explodeTime, useSound: true));

        return new FireProjectile(startTime, input.center.position, targetFinder, spawner, explode);
    }

    /// <summary>
    /// Maps a line direction to the matching stripe type for the BeeSpawner; any other value, such
    /// as Both, falls through to NORMAL.
    /// </summary>
    static Block.Type ConvertToBlockType(DeleteLines.Direction direction) {
        switch (direction)
        {
            case DeleteLines.Direction.Horizontal:
                return Block.Type.STRIPE_H;
            case DeleteLines.Direction.Vertical:
                return Block.Type.STRIPE_V;
        }

        return Block.Type.NORMAL;
    }

    /// <summary>
    /// Same as FireProjectileBeam, except that the bee carries WRAPPED and its impact clears the
    /// area around the landing position using the center's color.
    /// </summary>
    static EraseOperation FireProjectileBomb(BoardController board, SpecialCombinationTable.Inputs input, ScheduledTime startTime) {
        var spawner = new BeeSpawner(input.center.color, Block.Type.WRAPPED);
        var targetFinder = RandomPositionSelector.GetDelegate(1);
        var explode = new FireProjectile.ExplodeOperation((position, explodeTime) =>
            DeleteAround.ByDefaultBlock(input.matchOwner, position, input.center.color, explodeTime, useSound: true));

        return new FireProjectile(startTime, input.center.position, targetFinder, spawner, explode);
    }

    static EraseOperation FireProjectile3(BoardController board, SpecialCombinationTable.Inputs input, ScheduledTime startTime) {
        return FireProjectile.NormalBees(input.center.position, input.center.color, input.matchOwner, numBees: 3, startTime: startTime);
    }

    /// <summary>
    /// AllColors is passed as the colour, meaning every colour, not one.
    /// </summary>
    static EraseOperation DeleteAll(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        return DeleteColor(board, input.matchOwner, input.center.position, SelectSpecifiedColorBlocks.AllColors, startTime);
    }

    /// <summary>
    /// Deletes every block of the other block's color; the center position is passed on as the
    /// mirror ball position.
    /// </summary>
    static EraseOperation DeleteColor(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        return DeleteColor(board, input.matchOwner, input.center.position, input.other.color, startTime);
    }

    static EraseOperation DeleteColor(BoardController board, Tile.Owner matchOwner, BoardCoordinate mirrorballPosition, int colorToDelete, ScheduledTime startTime) {
        return new DeleteAColor(mirrorballPosition, matchOwner, colorToDelete, startTime);
    }

    /// <summary>
    /// Repaints blocks of the other block's color into the center's color, once SelectColor has
    /// settled any clash between them.
    /// </summary>
    static EraseOperation PaintColor(BoardController board, SpecialCombinationTable.Inputs input, ScheduledTime startTime) {
        int fromColor, toColor;
        SelectColor(board, input, out fromColor, out toColor);

        return new PaintBlocks(input.center.position, input.matchOwner, fromColor, toColor, startTime);
    }

    /// <summary>
    /// fromColor is the other block's color and toColor the center's. When they are equal,
    /// fromColor is replaced by board.DrawRandomColor(toColor); for example, with other=2 and
    /// center=2, a new fromColor is drawn with 2 passed in.
    /// </summary>
    private static void SelectColor(BoardController board, SpecialCombinationTable.Inputs input, out int fromColor, out int toColor) {
        fromColor = input.other.color;
        toColor = input.center.color;

        if(fromColor == toColor) {
            fromColor = board.DrawRandomColor(toColor);
        }
    }

    static EraseOperation PaintAll(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        // AllColors as the source colour repaints every colour into the centre's colour.
        return new PaintBlocks(input.center.position, input.matchOwner, SelectSpecifiedColorBlocks.AllColors, input.center.color, startTime);
    }

    /// <summary>
    /// Shared by every ball-plus-special pair. A negative toColor is dropped from the list: to=3,
    /// from=1 gives {3, 1}, while to=-1 gives just {1}.
    /// </summary>
    static EraseOperation ChangeAndDeleteColor(BoardController board, SpecialCombinationTable.Inputs input,
        ScheduledTime startTime) {
        int fromColor, toColor;
        SelectColor(board, input, out fromColor, out toColor);

        var colors = (toColor >= 0 ? new int[] { toColor, fromColor } : new int[] { fromColor });

        // Inside a new expression the name resolves to the ChangeAndDeleteColor type, not to this
        // method of the same name; the other block's type is passed along.
        return new ChangeAndDeleteColor(input.center.position, input.matchOwner, input.other.type, colors,
            startTime);
    }
    #endregion

    #region static utility method

    public static Tile.Owner EstimateTileOwner(BoardLookup board, params BoardCoordinate[] positions) {
        var owners = ExtractTileOwner(board, positions);

        return EstimateTileOwner(owners);
    }

    public static Tile.Owner EstimateTileOwner(BoardLookup board, IEnumerable<BoardCoordinate> positions) {
        var owners = ExtractTileOwner(board, positions);

        return EstimateTileOwner(owners);
    }

    /// <summary>
    /// Lazy iterator: tiles are read only when the result is enumerated. Positions with no tile are
    /// skipped, so an empty or all-missing input yields no owners.
    /// </summary>
    static IEnumerable<Tile.Owner> ExtractTileOwner(BoardLookup board, IEnumerable<BoardCoordinate> positions) {
        foreach (var pos in positions) {
            var tile = board[pos];
            if (tile == null) continue;

            yield return tile.owner;
        }
    }

    public static Tile.Owner EstimateTileOwner(params Tile.Owner[] owners) {
        // The cast is needed: without it, the array argument binds to this params overload again
        // and recurses forever instead of reaching the IEnumerable overload.
        return EstimateTileOwner((IEnumerable<Tile.Owner>)owners);
    }

    static Tile.Owner EstimateTileOwner(IEnumerable<Tile.Owner> owners) {
        return InGameEvents.EstimateTileOwner(owners);
    }

    #endregion
}

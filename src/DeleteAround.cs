/*
 * Destroys blocks in shaped areas around a center cell, delaying each cell by its capped distance
 * from the center so the blast spreads outward. Factory methods pick the area shapes, mirrored per
 * owner for item bombs, and pass them as a queue. Apply consumes one area per call. If more areas
 * remain and a color was given, PostEffect drops an unwrapped block at the emptied center and
 * reserves an ExplodeUnwrappedBlock holding the same queue, which later builds another
 * DeleteAround to consume the next area.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeleteAround : EraseOperation
{
    readonly BoardCoordinate center;

    /// <summary>
    /// Shared with any ExplodeUnwrappedBlock that PostEffect reserves, so dequeuing here advances
    /// the whole chain of bursts.
    /// </summary>
    readonly Queue<EffectAreaNode> effectArea;

    readonly ScheduledTime startTime;

    readonly Tile.Owner matchOwner;

    readonly int spawnColor;

    readonly bool useSound;

    /// <summary>
    /// Maps a double-bomb item level, clamped to 1..10, to the table index of its second burst;
    /// only level 10 or higher gets index 2.
    /// </summary>
    static readonly int[] secondBombLevelTable = new [] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 2 };

    public DeleteAround(Tile.Owner matchOwner, BoardCoordinate center, int spawnColor, IEnumerable<EffectAreaNode> effectArea, ScheduledTime startTime, bool useSound)
    {
        this.center = center;
        this.spawnColor = spawnColor;
        this.startTime = startTime;
        this.matchOwner = matchOwner;
        this.useSound = useSound;
        // A queue passed in is kept as is rather than copied, which lets ExplodeUnwrappedBlock
        // hand over a partly consumed queue; any other sequence is copied into a new queue.
        this.effectArea = effectArea as Queue<EffectAreaNode>;

        if (this.effectArea == null)
        {
            this.effectArea = new Queue<EffectAreaNode>(effectArea);
        }
    }

    static float animSpeed
    {
        get
        {
            return ControlPanel.Instance.bomb_explosionInterval;
        }
    }

    public static DeleteAround ByDefaultBlock(Tile.Owner matchOwner, BoardCoordinate center, int spawnColor, ScheduledTime startTime, bool useSound)
    {
        // A colored block gets two default bursts and a negative color gets one; PostEffect never
        // chains a negative color.
        var num = 2;
        if (spawnColor < 0)
        {
            // 무지개색 블럭이 펑
            num = 1;
        }
        return new DeleteAround(matchOwner, center, spawnColor, DefaultBomb(num), startTime, useSound);
    }

    private static IEnumerable<EffectAreaNode> DefaultBomb(int count)
    {
        for (int i = 0; i < count; i++)
        {
            yield return StaticData.EffectAreaArchive.DefaultBomb;
        }
    }

    public static DeleteAround ByCombinatedDoubleBomb(Tile.Owner matchOwner, BoardCoordinate center, int spawnColor, ScheduledTime startTime)
    {
        // The combined sound plays once here at creation, so the operation is built with useSound
        // false and Apply plays no second cue.
        InGameSoundEffect.Destroy(Block.Type.WRAPPED, true, startTime.remainedSeconds);
        return new DeleteAround(matchOwner, center, spawnColor, CombinatedBomb(), startTime, false);
    }

    private static IEnumerable<EffectAreaNode> CombinatedBomb()
    {
        var bomb = StaticData.EffectAreaArchive.CombinatedBomb;
        yield return bomb;
        yield return bomb;
    }

    public static DeleteAround BySingleBombItem(Tile.Owner matchOwner, BoardCoordinate center, int level, ScheduledTime startTime)
    {
        return new DeleteAround(matchOwner, center, -1, SingleBombItem(level, matchOwner), startTime, true);
    }

    private static IEnumerable<EffectAreaNode> SingleBombItem(int level, Tile.Owner owner)
    {
        // Mirrored areas are used when the owner's side is flipped relative to the world: the
        // local player on a mirrored board, or the opponent on an unmirrored one.
        var isReverse = BoardCoordinate.mirroredToWorld && owner == Tile.Owner.My || (!BoardCoordinate.mirroredToWorld && owner == Tile.Owner.Opponent);
        yield return isReverse ? StaticData.EffectAreaArchive.BombReverse[level] : StaticData.EffectAreaArchive.Bomb[level];
    }

    public static DeleteAround ByDoubleBombItem(Tile.Owner matchOwner, BoardCoordinate center, int spawnColor, int level, ScheduledTime startTime)
    {
        return new DeleteAround(matchOwner, center, spawnColor, DoubleBombItem(level, matchOwner), startTime, true);
    }

    private static IEnumerable<EffectAreaNode> DoubleBombItem(int level, Tile.Owner owner)
    {
        var isReverse = BoardCoordinate.mirroredToWorld && owner == Tile.Owner.My || (!BoardCoordinate.mirroredToWorld && owner == Tile.Owner.Opponent);
        var table = isReverse ? StaticData.EffectAreaArchive.DoubleBombReverse : StaticData.EffectAreaArchive.DoubleBomb;

        // The first burst uses the entry one above the level, so the table needs level + 1
        // entries. The second burst uses secondBombLevelTable: level 3 clamps to 3, gives index 2
        // and entry 1, while level 12 clamps to 10, gives index 9 and entry 2.
        yield return table[level + 1];
        {
            var index = Mathf.Clamp(level, 1, secondBombLevelTable.Length) - 1;
            var spawnLevel = secondBombLevelTable[index];
            yield return table[spawnLevel];
        }
    }

    public static DeleteAround ByBeeBombItem(Tile.Owner matchOwner, BoardCoordinate center, int level, ScheduledTime startTime)
    {
        return new DeleteAround(matchOwner, center, -1, BeeBombItem(level, matchOwner), startTime, true);
    }

    public static DeleteAround ByBlueBirdIsItem(Tile.Owner matchOwner, BoardCoordinate center, int level, ScheduledTime startTime)
    {
        return new DeleteAround(matchOwner, center, -1, BlueBirdIsItem(level, matchOwner), startTime, true);
    }

    private static IEnumerable<EffectAreaNode> BeeBombItem(int level, Tile.Owner owner)
    {
        var isReverse = BoardCoordinate.mirroredToWorld && owner == Tile.Owner.My || (!BoardCoordinate.mirroredToWorld && owner == Tile.Owner.Opponent);
        yield return isReverse ? StaticData.EffectAreaArchive.BeeBombReverse[level] : StaticData.EffectAreaArchive.BeeBomb[level];
    }

    private static IEnumerable<EffectAreaNode> BlueBirdIsItem(int level, Tile.Owner owner)
    {
        var isReverse = BoardCoordinate.mirroredToWorld && owner == Tile.Owner.My || (!BoardCoordinate.mirroredToWorld && owner == Tile.Owner.Opponent);
        yield return isReverse ? StaticData.EffectAreaArchive.BlueBirdIsReverse[level] : StaticData.EffectAreaArchive.BlueBirdIs[level];
    }

    public bool Apply(BoardController board)
    {
        var matchOwner = EvaluateMatchOwner(board);
        // Removes exactly one area per call, and Dequeue throws on an empty queue; each factory
        // here supplies at least one area.
        var area = effectArea.Dequeue().GetArea(board, center);

        var animStartDelay = startTime.remainedSeconds;
        foreach (var position in area)
        {
            ReleaseBlock(board, position, matchOwner, animStartDelay);
        }

        if (effectArea.Count > 0)
        {
            // 아직 더 터뜨려야 할 게 남아있다!
            PostEffect(board);
        }

        if (useSound)
        {
            InGameSoundEffect.Destroy(Block.Type.WRAPPED, false, animStartDelay);
        }

        return true;
    }

    private void ReleaseBlock(BoardController board, BoardCoordinate position, Tile.Owner matchOwner, float animStartDelay)
    {
        var distance = ComputeDistance(center, position);
        // With the distance capped at 3, a cell 5 steps away reacts at animStartDelay + 3 ×
        // bomb_explosionInterval, the same time as a cell 3 steps away.
        var reactIn = animStartDelay + distance * animSpeed;
        board.DestroyBlock(matchOwner, position, DamageType.AreaOfEffect, reactIn);
    }

    private Tile.Owner EvaluateMatchOwner(BoardLookup board)
    {
        // A protected center tile makes the whole area's destruction Neutral-owned.
        if (board[center].isProtected)
        {
            return Tile.Owner.Neutral;
        }
        return matchOwner;
    }

    private int ComputeDistance(BoardCoordinate left, BoardCoordinate right)
    {
        var value = (left - right).manhattanDistance;
        return Mathf.Min(value, 3);
    }

    void PostEffect(BoardController board)
    {
        if (spawnColor < 0)
        {
            // 무색 이면 아무것도 하지 않는다
            return;
        }

        if (board.GetBlock(center) != null)
        {
            // 현재 빈칸이 아니면 생성하지 않는다
            return;
        }

        // The block is spawned with the same start time as the burst just applied. The follow-up
        // is reserved through the OperationRequester instance instead of being applied at once.
        var spawnedTile = board.SpawnBlock(Tile.Owner.Neutral, center, spawnColor, Block.Type.UNWRAPPED, startTime.remainedSeconds);
        // The reserved explosion receives the owner given at construction together with the shared
        // queue, so it continues with the next remaining area.
        PassiveSingleton<OperationRequester>.Instance.Reserve((EraseOperation)new ExplodeUnwrappedBlock(spawnedTile.block, effectArea, matchOwner));
    }
}

/*
 * Builds lollipop commands from item rows. The constructor looks up a creation lambda by the row's
 * integer type and keeps the row's extra string. Generate returns null when the equipped item has
 * no levels. Otherwise it builds the operation from the item, the extra string and the owner, and
 * wraps it in a LollipopItemCommand with a block constraint. That constraint groups the item's own
 * constraint with a filter on the tile owner, except for one item id, whose owner filter is
 * swapped for a type mask on cookie and liquorice blocks.
 */
using System.Collections.Generic;
using UnityEngine;
using currency = System.Int32;

public class LollipopItemFactory : ItemCommandFactory
{
    private readonly CreateOperationFunc generateOp;
    private readonly string extraParams;

    public LollipopItemFactory(int type, string extraParams)
    {
        // An unknown type throws KeyNotFoundException here, so a bad row fails while the item list
        // is being loaded.
        generateOp = table[type];
        this.extraParams = extraParams;
    }

    /// <summary>
    /// Consumes two columns, the type and then the extra string, leaving i on the next unread
    /// column.
    /// </summary>
    public static LollipopItemFactory Create(CsvRow row, ref int i)
    {
        var type = row.GetInt(i++);

        var extraParams = row.GetString(i++);

        return new LollipopItemFactory(type, extraParams);
    }

    public Command Generate(string itemId, Tile.Owner owner, EquippedItem userParam)
    {
        LollipopItemLevel levels = userParam.levels;
        // Without levels no command is made, and the caller gets null.
        if (null == levels || 0 >= levels.Count)
        {
            return null;
        }
        UseLollipop op = generateOp(userParam, extraParams, owner);

        var constraint = new BlockFilterGroup(
            userParam.GetConstraint(),
            new BlockFilterByTileOwner(true, owner));

        // This reassignment replaces the whole constraint, so this item gets no owner filter.
        if (userParam.info.id == 1100027)
        {
            constraint = new BlockFilterGroup(
            userParam.GetConstraint(),
            new BlockTypeMask(false, Block.Type.COOKIE, Block.Type.LIQUORICE));
        }

        return new LollipopItemCommand(itemId, op, constraint);
    }

    /// <summary>
    /// Only type 18 uses this, as its second string argument, while the row's extra string goes
    /// into the first.
    /// </summary>
    static string defualtExplosionLevel = "1,2,3,4,5,6,7,8,9,10";
    private delegate UseLollipop CreateOperationFunc(EquippedItem item, string extraParams, Tile.Owner owner);

    /// <summary>
    /// Keys 0 to 2 pick the stripe direction, and keys 3 and 4 pick the wrapped flag; only the
    /// FishLollipop entries use owner. Types 5 to 7 pass extra as the first string argument and
    /// null as the second, and types 8 to 17 do the reverse. From 8 to 17, even keys use Butterfly
    /// with FullRandom and odd keys use BlueBird with PriorNeutral, and each even and odd pair
    /// shares one explode type.
    /// </summary>
    static readonly Dictionary<int, CreateOperationFunc> table = new Dictionary<int, CreateOperationFunc>()
    {
        { 0, (item, extra, owner) => new StripedLollipop(DeleteLines.Direction.Horizontal, item.levels)},
        { 1, (item, extra, owner) => new StripedLollipop(DeleteLines.Direction.Vertical, item.levels)},
        { 2, (item, extra, owner) => new StripedLollipop(DeleteLines.Direction.Both, item.levels)},
        { 3, (item, extra, owner) => new WrappedLollipop(true, item.levels) },
        { 4, (item, extra, owner) => new WrappedLollipop(false, item.levels) },
        { 5, (item, extra, owner) => new FishLollipop(item.levels, extra, null, FishLollipop.ProjectileType.Bee, FishLollipop.ExplodeType.Normal, FishLollipop.AIType.Snipe, owner) },
        { 6, (item, extra, owner) => new FishLollipop(item.levels, extra, null, FishLollipop.ProjectileType.Bee, FishLollipop.ExplodeType.Blackhole, FishLollipop.AIType.Snipe, owner) },
        { 7, (item, extra, owner) => new FishLollipop(item.levels, extra, null, FishLollipop.ProjectileType.Bee, FishLollipop.ExplodeType.Normal, FishLollipop.AIType.NormalOnly, owner) },
        { 8, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.Butterfly, FishLollipop.ExplodeType.HorizontalBeam, FishLollipop.AIType.FullRandom, owner) },
        { 9, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.BlueBird, FishLollipop.ExplodeType.HorizontalBeam, FishLollipop.AIType.PriorNeutral, owner) },
        { 10, (item, extra, owner) => new FishLollipop(item.levels, null,extra, FishLollipop.ProjectileType.Butterfly, FishLollipop.ExplodeType.VerticalBeam, FishLollipop.AIType.FullRandom, owner) },
        { 11, (item, extra, owner) => new FishLollipop(item.levels,null, extra, FishLollipop.ProjectileType.BlueBird, FishLollipop.ExplodeType.VerticalBeam, FishLollipop.AIType.PriorNeutral, owner) },
        { 12, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.Butterfly, FishLollipop.ExplodeType.Bomb, FishLollipop.AIType.FullRandom, owner) },
        { 13, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.BlueBird, FishLollipop.ExplodeType.Bomb, FishLollipop.AIType.PriorNeutral, owner) },
        { 14, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.Butterfly, FishLollipop.ExplodeType.DoubleBomb, FishLollipop.AIType.FullRandom, owner) },
        { 15, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.BlueBird, FishLollipop.ExplodeType.DoubleBomb, FishLollipop.AIType.PriorNeutral, owner) },
        { 16, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.Butterfly, FishLollipop.ExplodeType.CrossBeam, FishLollipop.AIType.FullRandom, owner) },
        { 17, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.BlueBird, FishLollipop.ExplodeType.CrossBeam, FishLollipop.AIType.PriorNeutral, owner) },
        // 武器変更用キャンディ
        { 18, (item, extra, owner) => new FishLollipop(item.levels, extra, defualtExplosionLevel, FishLollipop.ProjectileType.BeeBomb, FishLollipop.ExplodeType.BeeBomb, FishLollipop.AIType.Snipe, owner) },
        // 指定色クリアキャンディ
        { 19, (item, extra, owner) => new FishLollipop(item.levels, null, extra, FishLollipop.ProjectileType.BlueBirdIs, FishLollipop.ExplodeType.BlueBirdIs, FishLollipop.AIType.Select, owner) },
    };
}

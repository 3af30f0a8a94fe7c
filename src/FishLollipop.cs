/*
 * Turns a lollipop item into volleys of projectiles. The constructor picks three strategy
 * delegates from enum settings: what spawns the projectiles, which blocks they aim at, and what
 * each one does when it lands. It also works out a projectile count per color from a
 * comma-separated table. When the effects are enumerated, the target block is destroyed first
 * unless the AI type is Select, and then one FireProjectile is yielded per counted entry. Fire
 * joins the spawner, a random picker fed by the AI predicates, and an explosion operation whose
 * strength comes from a second level table.
 */
using System.Collections.Generic;

using UnityEngine;

public class FishLollipop : UseLollipop
{
    // 먼저 발사할 것을 가져올 수 있어야 한다.
    private delegate ProjectileSpawner GetSpawner (int color);

    // AI로부터 calc.을 가져와야 한다.
    private delegate IEnumerable<System.Predicate<BlockLookup>> GetEstimates (Tile.Owner itemOwner, int level, BoardCoordinate target);

    /// <summary>
    /// Curried factory: binding item owner, level and color gives an ExplodeOperation that still
    /// needs a landing position and a scheduled time.
    /// </summary>
    private delegate FireProjectile.ExplodeOperation CreateExplodeOp (Tile.Owner itemOwner, int level, int color);

    /// <summary>
    /// The three strategy delegates are assigned once in the constructor from the enum arguments
    /// and are called again for every fired volley.
    /// </summary>
    private GetSpawner getSpawner = null;

    private GetEstimates getEstimates = null;
    private CreateExplodeOp getExplode = null;
    private readonly ProjectileCounter projectileCounter;

    /// <summary>
    /// Explosion levels indexed by apply level minus one; null when no table string was given,
    /// which makes every explosion level 1.
    /// </summary>
    private readonly IList<int> explosionLevelTable;

    public enum ProjectileType
    {
        Bee,
        BlueBird,
        RedBird,
        Butterfly,
        BlueBirdIs,
        BeeBomb,
    };

    private static class Projectile
    {
        /// <summary>
        /// Each spawner delegate receives a color, but only the bee variants use it; the bird and
        /// butterfly spawners ignore it. Unlisted values fall back to a bee built from normal
        /// blocks.
        /// </summary>
        public static GetSpawner Get (ProjectileType type)
        {
            switch (type) {
            case ProjectileType.BlueBird:
                return color => BirdSpawner.NewBlueBird();
            case ProjectileType.RedBird:
                return color => BirdSpawner.NewRedBird();
            case ProjectileType.Butterfly:
                return color => new ButterflySpawner();
            case ProjectileType.BlueBirdIs:
                return color => BirdSpawner.NewBlueBirdIs();
            case ProjectileType.BeeBomb:
                return color => new BeeSpawner(color, Block.Type.WRAPPED);
            case ProjectileType.Bee:
            default:
                return color => new BeeSpawner(color, Block.Type.NORMAL);
            }
        }
    }

    private struct ProjectileCounter
    {
        public struct Params
        {
            public readonly int color;
            public readonly int level;
            public readonly int amount;

            public Params (int color, int level, int amount)
            {
                this.color = color;
                this.level = level;
                this.amount = amount;
            }
        }

        private readonly IList<Params> projectiles;

        /// <summary>
        /// Every color gets floor(table[0]) projectiles, and the color with the highest level also
        /// gets the floored sum of table[level-1] - table[0] over all colors. Example: table
        /// "2,3,4.5" with color A at level 3 and color B at level 2 gives extra = floor(2.5 + 1) =
        /// 3, so A gets 5 and B gets 2. A null or empty string leaves the list null.
        /// </summary>
        public ProjectileCounter (string numProjectiles, LollipopItemLevel itemLevels)
        {
            float[] table = Parse(numProjectiles);

            if (table.IsNullOrEmpty()) {
                this.projectiles = null;
            } else {
                float defaultNumberOfProjectile = CalculateDefaultNumberOfProjectile(table);
                int extra = CalculateNumberForExtra(itemLevels, defaultNumberOfProjectile, table);
                int biggestColors = FindBiggestLevelColor(itemLevels);

                this.projectiles = new List<Params>(itemLevels.Count + 1);
                foreach (LollipopItemLevel.Level level in itemLevels) {
                    int projectile = Mathf.FloorToInt(defaultNumberOfProjectile);
                    if (level.color == biggestColors) {
                        projectile += extra;
                    }
                    var prams = new Params(level.color,
                        level.value, projectile);
                    projectiles.Add(prams);
                }
            }
        }

        private static float[] Parse (string extraParams)
        {
            if (string.IsNullOrEmpty(extraParams)) {
                return null;
            } else {
                string[] strs = extraParams.Split(',');
                // float.Parse uses the invariant culture and throws on malformed entries, so a bad
                // table fails the constructor.
                return System.Array.ConvertAll(strs, s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private static float CalculateDefaultNumberOfProjectile (IList<float> table)
        {
            return table[0];
        }

        /// <summary>
        /// Each level value is used directly as an index, so it must lie between 1 and the table
        /// length. The sum is floored only once at the end, so fractional surpluses from several
        /// colors can add up to a whole projectile.
        /// </summary>
        private static int CalculateNumberForExtra (LollipopItemLevel itemLevels, float defaultNumberForeachColors, IList<float> table)
        {
            float extra = 0;
            foreach (LollipopItemLevel.Level level in itemLevels) {
                int masteryIndex = level.value - 1;
                extra += table[masteryIndex] - defaultNumberForeachColors;
            }

            return Mathf.FloorToInt(extra);
        }

        /// <summary>
        /// Starting from value -1 lets any real level win. The comparison is strict, so on a tie
        /// the first color in iteration order is kept. With no levels the result is color 0.
        /// </summary>
        private static int FindBiggestLevelColor (LollipopItemLevel itemLevels)
        {
            var highest = new LollipopItemLevel.Level(0, -1);
            foreach (LollipopItemLevel.Level level in itemLevels) {
                if (level.value > highest.value)
                    highest = level;
            }

            return highest.color;
        }

        /// <summary>
        /// Without a table the arguments become a single entry with one projectile. With a table
        /// they are ignored and the precomputed list is returned.
        /// </summary>
        public IEnumerable<Params> Get (int targetColor, int applyLevel)
        {
            if (projectiles == null) {
                return new Params[] { new Params(targetColor, applyLevel, 1) };
            } else {
                return projectiles;
            }
        }
    }

    private static class ExplodeOp
    {
        /// <summary>
        /// Only values outside the declared enum reach the final return of null.
        /// </summary>
        public static CreateExplodeOp Get (ExplodeType type)
        {
            switch (type) {
            case ExplodeType.Normal:
                return Normal(false);
            case ExplodeType.Blackhole:
                return Normal(true);
            case ExplodeType.HorizontalBeam:
                return Beam(DeleteLines.Direction.Horizontal);
            case ExplodeType.VerticalBeam:
                return Beam(DeleteLines.Direction.Vertical);
            case ExplodeType.CrossBeam:
                return Beam(DeleteLines.Direction.Both);
            case ExplodeType.Bomb:
                return Bomb(false);
            case ExplodeType.DoubleBomb:
                return Bomb(true);
            case ExplodeType.BeeBomb:
                return BeeBomb();
            case ExplodeType.BlueBirdIs:
                return BlueBirdIs();
            } return null;
        }

        private static CreateExplodeOp Normal (bool isBlackhole)
        {
            // Normal and Blackhole both delete only the landing cell and differ only in the flag
            // passed to DeleteBlocks; level and color are not used.
            return (Tile.Owner itemOwner, int level, int color) => (BoardCoordinate position, ScheduledTime explodeTime) => {
                var target = new BoardCoordinate[] { position };
                return new DeleteBlocks(itemOwner, isBlackhole, explodeTime, target);
            };
        }

        private static CreateExplodeOp Beam (DeleteLines.Direction direction)
        {
            return (Tile.Owner itemOwner, int level, int color) => (BoardCoordinate position, ScheduledTime explodeTime) => {
                return DeleteLines.ByLollipopItem(itemOwner, direction, position, explodeTime, level);
            };
        }

        /// <summary>
        /// The double bomb is the only bomb variant that passes the item color through.
        /// </summary>
        private static CreateExplodeOp Bomb (bool isDoubleBomb)
        {
            return (Tile.Owner itemOwner, int level, int color) => {
                if (isDoubleBomb) {
                    return (BoardCoordinate position, ScheduledTime explodeTime) => {
                        return DeleteAround.ByDoubleBombItem(itemOwner, position, color, level, explodeTime);
                    };
                } else {
                    return (BoardCoordinate position, ScheduledTime explodeTime) => {
                        return DeleteAround.BySingleBombItem(itemOwner, position, level, explodeTime);
                    };
                }
            };
        }

        private static CreateExplodeOp BeeBomb ()
        {
            return (Tile.Owner itemOwner, int level, int color) => (BoardCoordinate position, ScheduledTime explodeTime) => {
                return DeleteAround.ByBeeBombItem(itemOwner, position, level, explodeTime);
            };
        }

        private static CreateExplodeOp BlueBirdIs ()
        {
            return (Tile.Owner itemOwner, int level, int color) => (BoardCoordinate position, ScheduledTime explodeTime) => {
                return DeleteAround.ByBlueBirdIsItem(itemOwner, position, level, explodeTime);
            };
        }
    }

    public enum ExplodeType
    {
        Normal,
        Blackhole,
        HorizontalBeam,
        VerticalBeam,
        CrossBeam,
        Bomb,
        DoubleBomb,
        BeeBomb,
        BlueBirdIs,
    };

    public enum AIType
    {
        FullRandom, // 비콘 제외 박스 포함 아무 타일
        NormalOnly, // 노멀 타입 블럭(fish 제외) 타일
        PriorNeutral, // 중립 -> 적 -> 아군 순
        Snipe, // 뱀파이어 아이템 같은 타겟팅, level은 version 식으로 n 레벨 -> (n-1) 상대 -> (n-2) 뭐시기...
        Select, // 특정 위치(플레이어의 입력값)
    };

    private static class AI
    {
        /// <summary>
        /// PriorNeutral is served by snipeTargetEx, which falls back to the plain neutral-first
        /// order only at level 1 or below.
        /// </summary>
        public static GetEstimates Get (AIType type)
        {
            switch (type) {
            case AIType.NormalOnly:
                return normalOnly;
            case AIType.PriorNeutral:
                return snipeTargetEx;
            case AIType.Snipe:
                return snipeTarget;
            case AIType.Select:
                return selectTarget;
            case AIType.FullRandom:
            default:
                return randomTarget;
            }
        }

        /// <summary>
        /// Each generator returns an ordered sequence of block predicates; the single always-true
        /// predicate here accepts any block.
        /// </summary>
        private static IEnumerable<System.Predicate<BlockLookup>> randomTarget (Tile.Owner itemOwner, int level, BoardCoordinate target)
        {
            yield return block => true;
        }

        private static IEnumerable<System.Predicate<BlockLookup>> normalOnly (Tile.Owner itemOwner, int level, BoardCoordinate target)
        {
            yield return block => block.type == Block.Type.NORMAL;
        }

        private static IEnumerable<System.Predicate<BlockLookup>> snipeTarget (Tile.Owner itemOwner, int level, BoardCoordinate target)
        {
            return SnipePriorityTable.GenerateEstimateFunc(level, new BlockFilterByTileOwner(false, itemOwner));
        }

        /// <summary>
        /// Matches only the block whose tile sits at the target position, so Select mode hits
        /// exactly the chosen cell.
        /// </summary>
        private static IEnumerable<System.Predicate<BlockLookup>> selectTarget (Tile.Owner itemOwner, int level, BoardCoordinate target)
        {
            yield return block => block.tile.position == target;
        }

        private static IEnumerable<System.Predicate<BlockLookup>> snipeTargetEx (Tile.Owner itemOwner, int level, BoardCoordinate target)
        {
            // Above level 1, the priority table is built for the owner's opponent with the level
            // lowered by one. Example: level 3 for My builds the level-2 table filtered on
            // Opponent.
            if (level <= 1) {
                return priorNeutral(itemOwner, level);
            } else {
                // 타겟팅 하는 주인 입장에서, 그놈이 따먹은 것에 대해 상대 편이 어떻게 가질 지를 정하는 것

                Tile.Owner opponent = GetOpponent(itemOwner);
                return SnipePriorityTable.GenerateEstimateFunc(level - 1,
                    new BlockFilterByTileOwner(true, opponent));
            }
        }

        /// <summary>
        /// Neutral, and any other value, maps to Neutral.
        /// </summary>
        private static Tile.Owner GetOpponent (Tile.Owner owner)
        {
            switch (owner) {
            case Tile.Owner.My:
                return Tile.Owner.Opponent;
            case Tile.Owner.Opponent:
                return Tile.Owner.My;
            case Tile.Owner.Neutral:
            default:
                return Tile.Owner.Neutral;
            }
        }

        /// <summary>
        /// The second predicate also matches neutral tiles, so the sequence overlaps the first one.
        /// The level argument is not used.
        /// </summary>
        private static IEnumerable<System.Predicate<BlockLookup>> priorNeutral (Tile.Owner itemOwner, int level)
        {
            yield return block => block.tile.owner == Tile.Owner.Neutral;
            yield return block => block.tile.owner != itemOwner;
            yield return block => block.tile.owner == itemOwner;
        }
    }

    private readonly Tile.Owner itemOwner;
    private readonly AIType aiType;

    public FishLollipop (LollipopItemLevel itemLevels, string numProjectiles, string explosionLevels,
        ProjectileType projectileType, ExplodeType explodeType, AIType aiType, Tile.Owner owner) : base(itemLevels)
    {
        this.getSpawner = Projectile.Get(projectileType);
        this.getExplode = ExplodeOp.Get(explodeType);
        this.getEstimates = AI.Get(aiType);
        this.aiType = aiType;
        this.itemOwner = owner;
        this.projectileCounter = new ProjectileCounter(numProjectiles, this.itemLevels);
        this.explosionLevelTable = ParseExplosionLevelTable(explosionLevels);
    }

    private static IList<int> ParseExplosionLevelTable (string explosionLevels)
    {
        if (string.IsNullOrEmpty(explosionLevels)) {
            return null;
        }

        string[] strs = explosionLevels.Split(',');
        // int.Parse uses the current culture and throws on a malformed entry, so a bad explosion
        // table fails the constructor.
        return System.Array.ConvertAll(strs, int.Parse);
    }

    /// <summary>
    /// This is an iterator, so the target block is destroyed only when the caller starts
    /// enumerating, and each FireProjectile is built as it is pulled. When a table is set, each
    /// volley uses its own color and level rather than targetColor and applyLevel.
    /// </summary>
    protected override IEnumerable<EraseOperation> GetLollipopEffects (Tile.Owner tileOwner, BoardController board, int targetColor, int applyLevel)
    {
        if (this.aiType != AIType.Select) {
            board.DestroyBlock(tileOwner, target, DamageType.Normal);
        }

        var projectiles = projectileCounter.Get(targetColor ,applyLevel);
        foreach (ProjectileCounter.Params projectile in projectiles) {
            yield return Fire(projectile.color, projectile.level, projectile.amount, tileOwner);
        }
    }

    private FireProjectile Fire (int targetColor, int applyLevel, int numProjectile, Tile.Owner tileOwner)
    {
        ProjectileSpawner spawner = getSpawner(targetColor);
        // The AI predicates are generated with the volley's level and the target position, and the
        // picker chooses numProjectile tiles using them.
        var pick = RandomPositionSelector.GetDelegate(numProjectile, getEstimates(tileOwner, applyLevel, target));

        int explosionLevel = GetExplosionLevel(applyLevel);

        // Non-Select volleys launch from the target and credit the explosions to the tile owner.
        // Select volleys launch from a corner and credit the item owner given at construction.
        if (this.aiType != AIType.Select) {
            var explosion = getExplode(tileOwner, explosionLevel, targetColor);
            return new FireProjectile(startTime, target, pick, spawner, explosion);
        } else {
            var explosion = getExplode(itemOwner, explosionLevel, targetColor);
            return new FireProjectile(startTime, SelectTypeSource(target), pick, spawner, explosion);
        }
    }

    /// <summary>
    /// Picks the corner opposite the target on each axis: a coordinate of at most 4 maps to 8, and
    /// any larger one maps to 0. Example: (2, 6) gives (8, 0).
    /// </summary>
    private BoardCoordinate SelectTypeSource(BoardCoordinate source) {
        return new BoardCoordinate( source.x <= 4 ? 8 : 0, source.y <= 4 ? 8 : 0 );
    }

    /// <summary>
    /// Apply level 1 reads the first entry; a missing table or an index past its end gives level 1.
    /// Example: with table "1,2,2", apply level 2 gives 2 and apply level 5 gives 1.
    /// </summary>
    private int GetExplosionLevel(int applyLevel)
    {
        if (this.explosionLevelTable == null) {
            return 1;
        }

        int applyLevelIndex = applyLevel - 1;
        if (this.explosionLevelTable.IsOutOfIndex(applyLevelIndex)) {
            return 1;
        }

        return this.explosionLevelTable[applyLevelIndex];
    }
}

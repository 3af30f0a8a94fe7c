/*
 * Holds a level per block color, indexed by color number, where zero or less means the color is
 * unused. Count, enumeration and GetConstraint all consider only colors with a positive level. For
 * example, levels [0, 2, 0, 1] give a Count of 2, enumerate as (1, 2) and (3, 1), and constrain
 * blocks to colors 1 and 3. The indexer returns 0 for an out-of-range color.
 */
using System.Collections.Generic;

using MiniJSON;

public class LollipopItemLevel
{
    IList<int> levels;
    public readonly int Count;

    public LollipopItemLevel(List<object> jsonArray)
        : this(ParseLevels(jsonArray))
    { }

    public LollipopItemLevel(IList<int> levels)
    {
        this.levels = levels;
        this.Count = GetCount(levels);
    }

    /// <summary>
    /// A null array stays null, giving a Count of 0; 0 is passed as the fallback value for each
    /// entry.
    /// </summary>
    private static IList<int> ParseLevels(List<object> jsonArray)
    {
        if (jsonArray == null)
        {
            return null;
        }

        int[] levels = new int[jsonArray.Count];
        for (int i = 0; i < jsonArray.Count; i++)
        {
            int level = JsonUtil.GetIntValue(jsonArray, i, 0);
            levels[i] = level;
        }

        return levels;
    }

    /// <summary>
    /// Computed once in the constructor, so later changes to a list passed in are not reflected.
    /// </summary>
    private static int GetCount(IList<int> levels)
    {
        if (levels == null)
        {
            return 0;
        }

        int count = 0;
        foreach (int level in levels)
        {
            if (level > 0)
            {
                ++count;
            }
        }

        return count;
    }

    public int this[int color]
    {
        get
        {
            if (levels.IsOutOfIndex(color) == true)
            {
                return 0;
            }

            return levels[color];
        }
    }

    public IEnumerator<Level> GetEnumerator()
    {
        for (int color = 0; color < levels.Count; ++color)
        {
            if (levels[color] <= 0)
            {
                continue;
            }

            yield return new Level(color, levels[color]);
        }
    }

    /// <summary>
    /// With no levels, an empty BlockColorFilter is returned; otherwise the filter is built from
    /// the colors whose level is positive.
    /// </summary>
    public BlockFilter GetConstraint()
    {
        if (levels.IsNullOrEmpty())
        {
            return new BlockColorFilter();
        }

        return new BlockColorFilter(ExtractConstraints());
    }

    private IEnumerable<int> ExtractConstraints()
    {
        for (int color = 0; color < levels.Count; ++color)
        {
            if (levels[color] <= 0)
            {
                continue;
            }

            yield return color;
        }
    }

    public override string ToString()
    {
        return levels.Join();
    }

    public List<object> ToJsonObject()
    {
        return levels.ToJsonArray<int>();
    }

    public struct Level
    {
        public readonly int color;
        public readonly int value;

        public Level(int color, int level)
        {
            this.color = color;
            this.value = level;
        }
    }
}

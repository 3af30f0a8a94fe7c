/*
 * Maps player level to deck size. Entry i of the list is the size at level i + 1, and the defaults
 * 2, 3, 4, 5, 6 apply when no list is given. Create must run before any query, because the queries
 * read availableSize without a null check.
 */
using System.Collections.Generic;
using UnityEngine;

namespace StaticData
{
    public static class DeckSizeTable
    {
        private static readonly List<object> defaultValues = new List<object>(5)
        {
            2, 3, 4, 5, 6
        };

        public static void Create(List<object> deckSizeByLevel)
        {
            if (deckSizeByLevel.IsNullOrEmpty())
            {
                availableSize = Convert(defaultValues);
            }
            else
            {
                availableSize = Convert(deckSizeByLevel);
            }

            // max is the size at the last level, which is 6 with the defaults.
            max = GetAvailableSize(availableSize.Count);
        }

        private static IList<int> Convert(List<object> deckSizeByLevel)
        {
            IList<int> converted = new int[deckSizeByLevel.Count];
            for (int i = 0; i < converted.Count; i++)
            {
                int value = MiniJSON.JsonUtil.GetIntValue(deckSizeByLevel, i, 0);
                converted[i] = value;
            }

            return converted;
        }

        public static int GetAvailableSize(int level)
        {
            // Levels below 1 or past the table clamp to its ends: with the defaults, level 0 gives
            // 2 and level 9 gives 6.
            int index = Mathf.Clamp(level, 1, availableSize.Count) - 1;
            return availableSize[index];
        }

        /// <summary>
        /// Returns the first level whose size is greater than index. With the defaults, index 3
        /// first fits at size 4, which is level 3. Any index of 6 or more returns the last level,
        /// 5.
        /// </summary>
        public static int GetUnlockLevel(int index)
        {
            for (int i = 0; i < availableSize.Count; i++)
            {
                if (index < availableSize[i])
                {
                    return i + 1;
                }
            }

            return availableSize.Count;
        }

        public static int max { get; private set; }
        private static IList<int> availableSize;
    }
}

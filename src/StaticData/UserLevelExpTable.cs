/*
 * Maps user level to the experience value stored for it: level n reads entry n - 1 of a table
 * loaded by Create. A missing table or an out-of-range level gives 0.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class UserLevelExpTable
    {
        public static int Get(int level)
        {
            if (table.IsNullOrEmpty())
            {
                return 0;
            }

            int index = level - 1;
            if (table.IsOutOfIndex(index))
            {
                return 0;
            }
            return table[index];
        }

        /// <summary>
        /// A null or empty list leaves any earlier table unchanged.
        /// </summary>
        public static void Create(List<object> rawTable)
        {
            if (rawTable.IsNullOrEmpty())
            {
                return;
            }

            table = new int[rawTable.Count];
            for (int i = 0; i < table.Count; i++)
            {
                table[i] = MiniJSON.JsonUtil.GetIntValue(rawTable, i);
            }
        }

        private static IList<int> table;
    }
}

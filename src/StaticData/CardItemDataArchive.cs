/*
 * Holds the card item table as a static map from item type to per-card data; Create fills it from
 * a JSON list. Every public lookup goes through Find, which returns null when Create has not run
 * or the type is unknown. The public methods turn that null into neutral results: the Normal
 * grade, zero values or a null price list. Level-based queries read the card's requirement table
 * at index level minus one, so level 1 reads the first row.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class CardItemDataArchive
    {
        /// <summary>
        /// An unknown type falls back to CardGrade.Normal instead of failing.
        /// </summary>
        public static CardGrade GetGrade(int type)
        {
            CardItemData result = Find(type);
            if (result == null)
            {
                return CardGrade.Normal;
            }

            return result.grade;
        }

        /// <summary>
        /// True only when Create has loaded a table that contains this type.
        /// </summary>
        public static bool IsActivateCard(int type)
        {
            return datas != null && datas.ContainsKey(type);
        }

        /// <summary>
        /// Both outputs are zero when the type is unknown or the level has no row in its table.
        /// </summary>
        public static void GetExpAndPrice(int type, int level, out int exp, out int price)
        {
            CardItemData data = Find(type);
            if (data == null)
            {
                exp = 0;
                price = 0;
                return;
            }

            data.GetExpAndPrice(level, out exp, out price);
        }

        /// <summary>
        /// Same lookup as GetExpAndPrice, with the row's user experience added. All three outputs
        /// are zero on any miss.
        /// </summary>
        public static void GetExpAndPriceAndUserExp(int type, int level, out int exp, out int price, out int userExp)
        {
            CardItemData data = Find(type);
            if (data == null)
            {
                exp = 0;
                price = 0;
                userExp = 0;
                return;
            }

            data.GetExpAndPriceAndUserExp(level, out exp, out price, out userExp);
        }

        /// <summary>
        /// Reads the flat give values stored for each card; the level plays no part.
        /// </summary>
        public static void GetGiveValue(int type, out int exp, out int price)
        {
            CardItemData data = Find(type);
            if (data == null)
            {
                exp = 0;
                price = 0;
                return;
            }

            price = data.givePrice;
            exp = data.giveExp;
        }

        public static int GetSlotRefundPrice(int type)
        {
            CardItemData data = Find(type);
            if (data == null)
            {
                return 0;
            }

            return data.slotRefundPrice;
        }

        /// <summary>
        /// Returns the stored array itself, not a copy, so writing through the returned list
        /// changes the table. Returns null when the type is unknown or the entry had no shop_value.
        /// </summary>
        public static IList<int> GetSalePrices(int type)
        {
            CardItemData data = Find(type);
            if (data == null)
            {
                return null;
            }

            return data.salePrice;
        }

        private static CardItemData Find(int type)
        {
            if (datas == null)
            {
                return null;
            }

            if (!datas.ContainsKey(type))
            {
                return null;
            }

            return datas[type];
        }

        /// <summary>
        /// A null list leaves the previous table in place; otherwise the map is rebuilt from
        /// scratch. When two entries share an item_type, the later one wins.
        /// </summary>
        public static void Create(List<object> rawData)
        {
            if (rawData == null)
            {
                return;
            }

            datas = new Dictionary<int, CardItemData>();
            // The cast throws if an element of the list is not a string-keyed dictionary.
            foreach (Dictionary<string, object> rawCardItem in rawData)
            {
                int key = MiniJSON.JsonUtil.GetIntValue(rawCardItem, "item_type");
                CardGrade grade = (CardGrade)MiniJSON.JsonUtil.GetIntValue(rawCardItem, "grade");

                List<object> rawRequireTable = MiniJSON.JsonUtil.GetJsonNode<List<object>>(rawCardItem, "require_table");
                int slotRefundPrice = MiniJSON.JsonUtil.GetIntValue(rawCardItem, "slot_value");
                List<object> rawSalePriceTable = MiniJSON.JsonUtil.GetJsonNode<List<object>>(rawCardItem, "shop_value");

                int givePrice = MiniJSON.JsonUtil.GetIntValue(rawCardItem, "give_value", 0);
                int giveExp = MiniJSON.JsonUtil.GetIntValue(rawCardItem, "give_exp", 0);

                CardItemData data = new CardItemData(grade, slotRefundPrice, rawRequireTable, rawSalePriceTable, givePrice, giveExp);
                if (datas.ContainsKey(key))
                {
                    datas[key] = data;
                }
                else
                {
                    datas.Add(key, data);
                }
            }
        }

        private class CardItemData
        {
            /// <summary>
            /// One row of the requirement table, read from item_req_exp, price and get_exp, with
            /// zero for any missing key.
            /// </summary>
            public struct CardItemLevelData
            {
                public CardItemLevelData(Dictionary<string, object> rawData)
                {
                    this.exp = MiniJSON.JsonUtil.GetIntValue(rawData, "item_req_exp", 0);
                    this.price = MiniJSON.JsonUtil.GetIntValue(rawData, "price", 0);
                    this.userExp = MiniJSON.JsonUtil.GetIntValue(rawData, "get_exp", 0);
                }

                public readonly int exp;
                public readonly int price;
                public readonly int userExp;
            }

            public readonly CardGrade grade;
            public readonly int slotRefundPrice;
            /// <summary>
            /// Null when the raw item had no require_table; every level query on such a card
            /// returns zeros.
            /// </summary>
            private readonly IList<CardItemLevelData> requireTable;
            public readonly IList<int> salePrice;
            public readonly int givePrice;
            public readonly int giveExp;

            public CardItemData(CardGrade grade, int slotRefundPrice, List<object> rawRequireTable, List<object> rawSalePriceTable, int givePrice, int giveExp)
            {
                this.grade = grade;
                this.slotRefundPrice = slotRefundPrice;
                this.givePrice = givePrice;
                this.giveExp = giveExp;

                if (rawRequireTable != null)
                {
                    // Rows keep the order of the raw list, so row i answers for level i + 1.
                    this.requireTable = new CardItemLevelData[rawRequireTable.Count];
                    for (int i = 0; i < this.requireTable.Count; i++)
                    {
                        Dictionary<string, object> rawLevelData = rawRequireTable[i] as Dictionary<string, object>;
                        CardItemLevelData levelData = new CardItemLevelData(rawLevelData);
                        this.requireTable[i] = levelData;
                    }
                }
                else
                {
                    this.requireTable = null;
                }

                if (rawSalePriceTable != null)
                {
                    this.salePrice = Convert(rawSalePriceTable);
                }
                else
                {
                    this.salePrice = null;
                }
            }

            /// <summary>
            /// Example: with a three-row table, level 3 reads row 2. Level 0 or level 4 gives an
            /// index outside the table, so exp and price stay zero.
            /// </summary>
            public void GetExpAndPrice(int level, out int exp, out int price)
            {
                exp = 0;
                price = 0;

                // Checked before indexing, so a card without a table gives zeros instead of a null
                // dereference.
                if (requireTable.IsNullOrEmpty())
                {
                    return;
                }

                int index = level - 1;
                if (requireTable.IsOutOfIndex(index))
                {
                    return;
                }

                CardItemLevelData levelData = requireTable[index];
                exp = levelData.exp;
                price = levelData.price;
            }

            public void GetExpAndPriceAndUserExp(int level, out int exp, out int price, out int userExp)
            {
                exp = 0;
                price = 0;
                userExp = 0;

                if (requireTable.IsNullOrEmpty())
                {
                    return;
                }

                int index = level - 1;
                if (requireTable.IsOutOfIndex(index))
                {
                    return;
                }

                CardItemLevelData levelData = requireTable[index];
                exp = levelData.exp;
                price = levelData.price;
                userExp = levelData.userExp;
            }

            private IList<int> Convert(List<object> rawPriceTable)
            {
                // The output array has the same length as the raw list, one price per position.
                int[] priceTable = new int[rawPriceTable.Count];
                for (int i = 0; i < rawPriceTable.Count; i++)
                {
                    int value = MiniJSON.JsonUtil.GetIntValue(rawPriceTable, i);
                    priceTable[i] = value;
                }

                return priceTable;
            }
        }

        private static Dictionary<int, CardItemData> datas;

        private const int defaultPrice = 0;
    }
}

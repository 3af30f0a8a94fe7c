/*
 * Keeps a price for each market item type, loaded by Create from a JSON list. GetPrice answers
 * 99999 when the table is not loaded, the type is unknown or an entry had no price.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class MarketItemDataArchive
    {
        public static int GetPrice(int type)
        {
            if (priceTable == null)
            {
                return defaultPrice;
            }

            int price = defaultPrice;
            // TryGetValue sets price to 0 on a miss, so the explicit return of defaultPrice is
            // what keeps the fallback.
            if (!priceTable.TryGetValue(type, out price))
            {
                return defaultPrice;
            }

            return price;
        }

        /// <summary>
        /// A null list keeps the old table. When item_type entries repeat, the last one read wins.
        /// </summary>
        public static void Create(List<object> rawData)
        {
            if (rawData == null)
            {
                return;
            }

            priceTable = new Dictionary<int, int>();
            foreach (Dictionary<string, object> rawItemShop in rawData)
            {
                int key = MiniJSON.JsonUtil.GetIntValue(rawItemShop, "item_type");
                int price = MiniJSON.JsonUtil.GetIntValue(rawItemShop, "price", defaultPrice);
                if (!priceTable.ContainsKey(key))
                {
                    priceTable.Add(key, price);
                }
                else
                {
                    priceTable[key] = price;
                }
            }
        }

        private static Dictionary<int, int> priceTable;

        private const int defaultPrice = 99999;
    }
}

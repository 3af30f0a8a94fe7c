/*
 * Holds the shop's sale lists (chests, gold bundles and gem bundles), which Create builds from one
 * JSON root. It also holds a map of store-reported gem prices by product id. Each chest looks up
 * its rewards in ChestRewardDataArchive while it is constructed, so that archive has to be created
 * first; otherwise every chest gets ChestRewardData.empty. Create resets the price map and then
 * asks InAppPurchaseManager to load product info. AddRealGemPrice merges entries into that map and
 * needs the map to exist.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class ShopSaleList
    {
        public class ShopChest : ChestInfo
        {
            public ShopChest(Dictionary<string, object> node)
            {
                this.id = MiniJSON.JsonUtil.GetStringValue(node, "chest_id");
                this.type = (ChestType)MiniJSON.JsonUtil.GetIntValue(node, "chest_type");
                this.arena = MiniJSON.JsonUtil.GetIntValue(node, "arena");
                this.costToOpen = MiniJSON.JsonUtil.GetIntValue(node, "price");

                this.rewards = ChestRewardDataArchive.Find(type, arena);
            }

            public string id { get; private set; }
            public ChestType type { get; private set; }
            public int arena { get; private set; }
            public ChestRewardData rewards { get; private set; }
            public int costToOpen { get; private set; }

            public static ShopChest Convert(object jsonObject)
            {
                // An element that is not a dictionary becomes null here and is passed to the
                // constructor as is.
                return new ShopChest(jsonObject as Dictionary<string, object>);
            }
        }

        public class MoneyBundleImpl : MoneyBundle
        {
            public MoneyBundleImpl(Dictionary<string, object> node)
            {
                this.id = MiniJSON.JsonUtil.GetStringValue(node, "product_id");
                this.amount = MiniJSON.JsonUtil.GetIntValue(node, "amount");
                this.price = MiniJSON.JsonUtil.GetIntValue(node, "price");
            }

            public string id { get; private set; }
            public int amount { get; private set; }
            public int price { get; private set; }

            public static MoneyBundle Convert(object jsonObject)
            {
                return new MoneyBundleImpl(jsonObject as Dictionary<string, object>);
            }
        }

        /// <summary>
        /// A null root changes nothing. A missing chest, gold or gem list leaves that list's
        /// previous value in place, while realGemPrice is always replaced by an empty map.
        /// </summary>
        public static void Create(Dictionary<string, object> root)
        {
            if (root == null)
            {
                return;
            }

            var chestList = MiniJSON.JsonUtil.GetJsonNode<List<object>>(root, "chest");
            if (chestList != null)
            {
                // ConvertAll maps each raw element through ShopChest.Convert into a new list in
                // the same order.
                chests = chestList.ConvertAll(ShopChest.Convert);
            }

            var goldList = MiniJSON.JsonUtil.GetJsonNode<List<object>>(root, "gold");
            if (goldList != null)
            {
                golds = goldList.ConvertAll(MoneyBundleImpl.Convert);
            }

            var gemList = MiniJSON.JsonUtil.GetJsonNode<List<object>>(root, "gem");
            if (gemList != null)
            {
                gems = gemList.ConvertAll(MoneyBundleImpl.Convert);
            }

            realGemPrice = new Dictionary<string, string>();
            // The map is emptied before the load request, so prices from an earlier Create do not
            // remain.
            InAppPurchaseManager.Instance.ProductInfoLoad();
        }

        public static IList<ShopChest> chests { get; private set; }
        public static IList<MoneyBundle> golds { get; private set; }
        public static IList<MoneyBundle> gems { get; private set; }
        public static Dictionary<string, string> realGemPrice { get; set; }

        /// <summary>
        /// Each value is stored in its ToString form, and an existing product id is overwritten.
        /// Called before Create, this finds realGemPrice null unless it was set through its public
        /// setter.
        /// </summary>
        public static void AddRealGemPrice(Dictionary<string, object> data)
        {
            foreach (var pair in data)
            {
                if (realGemPrice.ContainsKey(pair.Key))
                {
                    realGemPrice[pair.Key] = pair.Value.ToString();
                }
                else
                {
                    realGemPrice.Add(pair.Key, pair.Value.ToString());
                }
            }
        }
    }
}

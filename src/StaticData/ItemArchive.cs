/*
 * Looks up item types loaded once from the Items CSV by searching on id. Exist and GetName treat a
 * null result from Find as a missing item.
 */
using System.Collections.Generic;
using UnityEngine;
namespace StaticData
{
    public static class ItemArchive
    {
        static IList<ItemTypeInfo> datas = CsvUtil.ParseCsvData<ItemTypeInfo>("Items", row => new ItemTypeInfo(row));

        public static ItemTypeInfo Get(int id)
        {
            return datas.Find(item => item.id == id);
        }

        public static bool Exist(int id)
        {
            var result = datas.Find(item => item.id == id);
            return (result != null);
        }

        public static string GetName(int id)
        {
            var itemTypeInfo = Get(id);
            if (itemTypeInfo == null)
            {
                return null;
            }
            return itemTypeInfo.name;
        }
    }
}

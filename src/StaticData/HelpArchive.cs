/*
 * Holds the Help CSV rows, loaded once into a static field, and derives UI lists from them.
 * GetTypeList yields one tab per distinct type in first-seen order, and GetDataList yields the
 * title and text pairs of one type; both number their entries from zero.
 */
using System;
using System.Collections.Generic;

namespace StaticData
{
    public static class HelpArchive
    {
        public static IList<HelpData> datas = CsvUtil.ParseCsvData<HelpData>("Help", row => new HelpData(row));

        public static List<HelpTab> GetTypeList()
        {
            List<HelpTab> tabs = new List<HelpTab>();

            int index = 0;
            foreach (var data in datas)
            {
                // This scans the tabs built so far, so a type seen again is skipped and tab
                // indices stay contiguous.
                bool isExist = tabs.Exists((tab) => { return tab.localizeKey.Equals(data.type); });
                if (false == isExist)
                {
                    tabs.Add(new HelpTab(index++, data.type));
                }
            }

            return tabs;
        }

        public static List<HelpItem> GetDataList(string type)
        {
            List<HelpItem> items = new List<HelpItem>();

            int index = 0;
            foreach (var data in datas)
            {
                // Types must match exactly and case-sensitively.
                if (data.type.Equals(type))
                {
                    items.Add(new HelpItem(index++, data.title, data.text));
                }
            }

            return items;
        }

    }
}

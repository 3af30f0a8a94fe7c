/*
 * Plain data holders for the help screen. HelpData reads type, title and text from a CSV row,
 * while HelpTab and HelpItem pair a zero-based list index with the strings HelpArchive copies into
 * them.
 */
using UnityEngine;

namespace StaticData
{
    public class HelpData
    {
        public HelpData(CsvRow row)
        {
            // Columns are read by position, so reordering the CSV changes which property gets
            // which value.
            int j = 0;

            type = row.GetString(j++);
            title = row.GetString(j++);
            text = row.GetString(j++);
        }

        public string type { get; set; }
        public string title { get; set; }
        public string text { get; set; }
    }

    public class HelpTab
    {
        public HelpTab(int index, string localizeKey)
        {
            this.index = index;
            this.localizeKey = localizeKey;
        }
        public int index { get; set; }
        public string localizeKey { get; set; }
    }

    public class HelpItem
    {
        public HelpItem(int index, string titleKey, string textKey)
        {
            this.index = index;
            titleLocalKey = titleKey;
            textLocalKey = textKey;
        }
        public int index { get; set; }
        public string titleLocalKey { get; set; }
        public string textLocalKey { get; set; }
    }
}

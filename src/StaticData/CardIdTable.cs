/*
 * Loads the CardId CSV once, in the static constructor, into a dictionary from string id to name,
 * type and color, and answers lookups in both directions. Convert and GetName are direct
 * dictionary lookups. Find scans every entry for a type and color pair. GetRandomIds returns all
 * ids in an order shuffled by a Fisher-Yates shuffle built on Unity's Random.Range.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class CardIdTable
    {
        private struct TableRow
        {
            public TableRow(string name, int type, int color )
            {
                this.name  = name;
                this.type  = type;
                this.color = color;
            }
            public readonly string name;
            public readonly int type;
            public readonly int color;
        };

        private static Dictionary<string, TableRow> dic;

        static CardIdTable()
        {
            dic = new Dictionary<string, TableRow>();
            CsvParser parser = CsvUtil.CreateParser("CardId");
            while (parser.HasNextRow())
            {
                CsvRow row = parser.NextRow();
                AddRow( row );
            }
        }

        private static void AddRow(CsvRow row)
        {
            int index  = 0;
            string id    = row.GetString(index++);
            string name  = row.GetString(index++);
            int type     = row.GetInt(index++);
            int color    = row.GetInt(index++);

            // Dictionary.Add throws on a repeated id, so a duplicate row in the CSV makes type
            // initialization fail.
            dic.Add( id, new TableRow( name, type, color ) );
        }

        /// <summary>
        /// id から type, color を返す
        /// id が不明な場合は 0,0 を返す
        /// </summary>
        public static bool Convert( string id, out int type, out int color )
        {
            if(string.IsNullOrEmpty(id) == false && dic.ContainsKey(id) == true)
            {
                TableRow tableRow = dic[id];
                type = tableRow.type;
                color = tableRow.color;
                return true;
            }
            type = color = 0;
            return false;
        }

        /// <summary>
        /// type, color のペアに対応する id を文字列で返す 
        /// 対応する id が存在しない場合は null
        /// </summary>
        public static string Find( int type, int color )
        {
            foreach( KeyValuePair<string, TableRow> pair in dic )
            {
                bool isTarget = (pair.Value.type == type) && (pair.Value.color == color);
                // If several ids share the pair, the one returned depends on the dictionary's
                // enumeration order.
                if( isTarget ) return pair.Key;
            }
            return null;
        }

        public static string GetName( string id )
        {
            // Unknown ids give null. A null id makes ContainsKey throw.
            if (dic.ContainsKey( id ) == false) return null;

            return dic[ id ].name;
        }

        public static IList<string> GetRandomIds()
        {
            // The random source is set on first use and then kept in the static field.
            if (randomFunction == null)
            {
                randomFunction = UnityEngine.Random.Range;
            }

            FisherYateShuffle shuffle = new FisherYateShuffle(randomFunction);

            return shuffle.ShuffledCopy(dic.Keys);
        }
        private static FisherYateShuffle.RandomFunction randomFunction;
    }
}

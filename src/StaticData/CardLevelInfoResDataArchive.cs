/*
 * Loads the CardLevelInfoRes table and returns the resource name for a card id and level pair.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class CardLevelInfoResDataArchive
    {
        public static IList<CardLevelInfoResData> datas = CsvUtil.ParseCsvData("CardLevelInfoRes", ParseRow);

        private static CardLevelInfoResData ParseRow(CsvRow row)
        {
            return new CardLevelInfoResData( row );
        }

        public static string GetResourceName( int cardId, int level )
        {
            CardLevelInfoResData resData = datas.Find( data => data.card_id == cardId && data.level == level );
            if( resData != null )
            {
                return resData.resource_name;
            }
            // No row for the pair gives an empty string, not null.
            return string.Empty;
        }
    }
}

/*
 * One CSV row that maps a card id and level to a resource name, read from the first three columns
 * in that order.
 */
namespace StaticData
{
    public class CardLevelInfoResData
    {
        public CardLevelInfoResData( CsvRow row )
        {
            int index = 0;
            this.card_id       = row.GetInt(index++);
            this.level         = row.GetInt(index++);
            this.resource_name = row.GetString(index++);
        }

        public int card_id { get; set; }
        public int level { get; set; }
        public string resource_name { get; set; }
    }
}

/*
 * Parses arena settings sent by the server into read-only objects. Parse needs arena_id,
 * turn_limit and trophy, and returns null if any of them cannot be read. The card list is optional
 * and stays null when absent. ConvertArray walks a raw JSON list lazily, passes each dictionary to
 * Parse and yields only the ones that parse.
 */
using System;
using System.Collections.Generic;

namespace StaticData
{
    public class ServerSideArenaInfo
    {
        /// <summary>
        /// Private, so Parse is the only way to build an instance, and every instance has passed
        /// its checks on the required fields.
        /// </summary>
        private ServerSideArenaInfo(int id, int turnLimit, IList<int> availableCards, int trophy)
        {
            this.id = id;
            this.turnLimit = turnLimit;
            this.availableCards = availableCards;
            this.trophy = trophy;
        }

        public static ServerSideArenaInfo Parse(Dictionary<string, object> rawData)
        {
            int id;
            if (!MiniJSON.JsonUtil.GetIntValue(rawData, "arena_id", out id))
            {
                return null;
            }

            int turnLimit;
            if (!MiniJSON.JsonUtil.GetIntValue(rawData, "turn_limit", out turnLimit))
            {
                return null;
            }

            int trophy;
            if (!MiniJSON.JsonUtil.GetIntValue(rawData, "trophy", out trophy))
            {
                return null;
            }

            List<object> rawAvailableCards = MiniJSON.JsonUtil.GetJsonNode<List<object>>(rawData, "card");
            IList<int> availableCards = ConvertAvailableCardsList(rawAvailableCards);
            
            return new ServerSideArenaInfo(id, turnLimit, availableCards, trophy);
        }

        /// <summary>
        /// Entries that cannot be read as integers are skipped, so the result may be shorter than
        /// the input.
        /// </summary>
        private static IList<int> ConvertAvailableCardsList(List<object> array)
        {
            if (array == null)
            {
                return null;
            }

            List<int> converted = new List<int>(array.Count);
            for (int i = 0; i < array.Count; i++)
            {
                int value =0;
                if (!MiniJSON.JsonUtil.GetIntValue(array, i, out value))
                {
                    continue;
                }
                converted.Add(value);
            }

            return converted;
        }

        /// <summary>
        /// As an iterator, nothing runs until the result is enumerated, and each enumeration parses
        /// the list again. Entries that are not dictionaries, and entries that fail to parse, are
        /// skipped.
        /// </summary>
        public static IEnumerable<ServerSideArenaInfo> ConvertArray(List<object> serverSideDatas)
        {
            if (serverSideDatas == null)
            {
                yield break;
            }

            for (int i = 0; i < serverSideDatas.Count; i++)
            {
                Dictionary<string, object> data = serverSideDatas[i] as Dictionary<string, object>;
                if (data == null)
                {
                    continue;
                }

                ServerSideArenaInfo converted = Parse(data);
                if (converted == null)
                {
                    continue;
                }
                yield return converted;
            }
        }

        public readonly int id;
        public readonly int turnLimit;
        public readonly IList<int> availableCards;
        public readonly int trophy;
    }
}

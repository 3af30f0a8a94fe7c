/*
 * Stores chest rewards keyed by chest type and arena id; Create builds the store from a JSON list
 * and Find reads it. Each raw entry gets its key from ChestKey.Convert and is parsed into a
 * ChestRewardData. Entries without a usable key are dropped. Find never returns null: a missing
 * table or key yields ChestRewardData.empty.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class ChestRewardDataArchive
    {
        public static ChestRewardData Find(ChestType type, int arenaId)
        {
            if (datas == null)
            {
                return ChestRewardData.empty;
            }

            ChestKey key = new ChestKey(type, arenaId);
            if (!datas.ContainsKey(key))
            {
                return ChestRewardData.empty;
            }

            return datas[key];
        }

        /// <summary>
        /// A null list keeps the old table; otherwise the table is rebuilt. A later entry with the
        /// same key replaces an earlier one.
        /// </summary>
        public static void Create(List<object> rawData)
        {
            if (rawData == null)
            {
                return;
            }

            datas = new Dictionary<ChestKey, ChestRewardData>(rawData.Count);

            foreach (Dictionary<string, object> rawChest in rawData)
            {
                ChestKey key;
                if (!ChestKey.Convert(rawChest, out key))
                {
                    continue;
                }

                ChestRewardData reward = new ChestRewardData(rawChest);
                if (datas.ContainsKey(key))
                {
                    datas[key] = reward;
                }
                else
                {
                    datas.Add(key, reward);
                }
            }
        }

        private struct ChestKey
        {
            public readonly ChestType type;
            public readonly int arenaId;

            public ChestKey(ChestType type, int arenaId)
            {
                this.type = type;
                this.arenaId = arenaId;
            }

            /// <summary>
            /// Fails when chest_type cannot be read, or when arena is absent or negative; -1 is the
            /// default that marks it as absent. On failure, key is the default value.
            /// </summary>
            public static bool Convert(Dictionary<string, object> rawChest, out ChestKey key)
            {
                int rawType;
                if (!MiniJSON.JsonUtil.GetIntValue(rawChest, "chest_type", out rawType))
                {
                    key = new ChestKey();
                    return false;
                }
                int arenaId = MiniJSON.JsonUtil.GetIntValue(rawChest, "arena", -1);
                if (arenaId < 0)
                {
                    key = new ChestKey();
                    return false;
                }

                key = new ChestKey((ChestType)rawType, arenaId);
                return true;
            }

            public override bool Equals(object obj)
            {
                bool castResult = obj is ChestKey;
                if (!castResult)
                {
                    return false;
                }

                ChestKey other = (ChestKey)obj;
                return other.type == this.type && other.arenaId == this.arenaId;
            }

            /// <summary>
            /// Equal keys give equal hashes, as Dictionary requires; for example, type 2 in arena 3
            /// hashes to 32. Different keys can share a hash, and Equals then tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                return (int)this.type + (this.arenaId * 10);
            }
        }

        private static Dictionary<ChestKey, ChestRewardData> datas;
    }
}

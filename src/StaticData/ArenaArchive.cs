/*
 * Holds the arena table from the Arena CSV, together with the arena ids the server marks active
 * and the id of the coming-soon arena. The trophy queries walk datas in its current order and stop
 * at the first arena that needs more trophies than given, so they rely on datas being ordered by
 * rising trophy count. AddServerSideData copies server values into matching arenas, then reorders
 * datas to the server's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace StaticData
{
    public static class ArenaArchive
    {
        public static IList<ArenaInfo> datas = CsvUtil.ParseCsvData("Arena", ParseRow);
        public static List<int> activateDatas = new List<int>();

        public static int comingSoonArena = 0;
        public static void SetActivateArena( List<int> data)
        {
            // Keeps the caller's list itself, so later changes to that list show here.
            activateDatas = data;
        }

        public static void SetComingSoonArena(int arenaIndex)
        {
            comingSoonArena = arenaIndex;
         }

        public static List<int> ArenaIndexList()
        {
            List<int> activateindexList = new List<int>();

            for (int i = 0; i < activateDatas.Count; i++)
            {
                activateindexList.Add(activateDatas[i]);
            }
            // The coming-soon arena is appended last, even while it is still 0 or already in the
            // active list.
            activateindexList.Add(comingSoonArena);
            return activateindexList;
        }

        public static bool IsExistActivateArena(int arenaIndex)
        {
            return activateDatas.Exists(index => index == arenaIndex);
        }

        private static ArenaInfo ParseRow(CsvRow row)
        {
            return new ArenaInfo( row );
        }

        public static ArenaInfo Get(int id)
        {
            return datas.Find( item => item.id == id );
        }

        public static int GetArenaFromTrophy( int trophy )
        {
            IList<ArenaInfo> arenaInfos = datas.FindAll(item => item.trophy <= trophy);
  
            int getTrophy = 0;
            int arenaId = 0;
            
            // For example, with trophy thresholds 0, 300 and 600 and an input of 450, the loop
            // takes 0, then 300, and stops at 600, so it returns the 300 arena's id. If the first
            // arena already needs more, the result is 0.
            foreach (ArenaInfo arenaData in datas)
            {
                if (arenaData.trophy <= trophy)
                {
                    getTrophy = arenaData.trophy;
                    arenaId = arenaData.id;
                }
                else
                {
                    break;
                }
            }
            return arenaId;
        }

        public static int GetIndex( int arenaId )
        {
            // One is added, so the position is 1-based.
            return datas.FindIndex( data => data.id == arenaId ) + 1;
        }
        
        public static ArenaInfo randomArena
        {
            get
            {
                // Unity's integer Random.Range excludes its upper bound, so index stays within
                // datas.
                int index = UnityEngine.Random.Range( 0, datas.Count );
                return datas[ index ];
            }
        }

        public static ArenaInfo GetArena( int index )
        {
            // Any index at or past the end falls back to the first arena.
            if( datas.Count > index )
            {
                return datas[ index ];
            }
            else
            {
                return datas[ 0 ];  // カードリストからの取得に失敗した場合は0の処理
            }
        }

        /// <summary>
        /// サーバーのデータでマスターデータを更新する
        /// ・バトル中に Network が止まって通信エラーになる可能性があるので、最悪の場合に備えてこのデータで初期化・復元できるようにすること。
        /// ・とりあえず ServerSide で使うぶんの項目だけ処理しておけばいい
        /// </summary>
        /// <param name="serverDatas"></param>
        public static void AddServerSideData( IEnumerable<ServerSideArenaInfo> serverDatas )
        {
            // The input is enumerated once into a list that both steps below can index.
            List<ServerSideArenaInfo> sortedServerDatas = new List<ServerSideArenaInfo>( serverDatas );

            MergeDatas( sortedServerDatas );
            RearrangeDatas( sortedServerDatas );
        }
        public static int GetNextArenaTrophyFromTrophy(int trophy)
        {
            int trophyForNextArena = 0;
            // For example, with thresholds 0, 300 and 600 and an input of 450, this returns 600.
            // It returns 0 when no arena needs more than the input.
            foreach(ArenaInfo arenaData in datas)
            {
                if (arenaData.trophy > trophy)
                {
                    trophyForNextArena = arenaData.trophy;
                    break;
                }
            }
            return trophyForNextArena;
        }

        private static void MergeDatas( IList<ServerSideArenaInfo> additionalDatas )
        {
            foreach( ServerSideArenaInfo serverSideData in additionalDatas )
            {
                ArenaInfo target = Get( serverSideData.id );
                // Server entries whose id is not in the table are ignored.
                if( target == null ) continue;

                target.turnLimit = serverSideData.turnLimit;
                target.availableCards = serverSideData.availableCards;
                target.trophy = serverSideData.trophy;
            }
        }

        private static void RearrangeDatas( IList<ServerSideArenaInfo> desiredOrder )
        {
            List<ArenaInfo> destCopy            = new List<ArenaInfo>( datas );
            List<ArenaInfo> rearrangedDatas  = new List<ArenaInfo>( datas.Count );

            foreach( ServerSideArenaInfo serverSideData in desiredOrder )
            {
                int foundAt = destCopy.FindIndex( item => item.id == serverSideData.id );
                if( foundAt < 0 ) continue;

                rearrangedDatas.Add( destCopy[ foundAt ] );
                // Each arena is taken out once moved, so a repeated server id places it only once.
                destCopy.RemoveAt( foundAt );
            }
            // Arenas the server did not list keep their relative order and go to the end.
            rearrangedDatas.AddRange( destCopy );
            datas = rearrangedDatas;
        }
    }
}

/*
 * Describes one arena: its id, turn limit, trophy requirement, allowed cards, and the asset paths
 * for its background, masks and statues. The CSV constructor reads columns by position and joins
 * each asset name to a base path; the parameterless constructor fills fixed defaults. The id and
 * paths are readonly. turnLimit, availableCards and trophy stay writable so ArenaArchive can
 * overwrite them from server data.
 */
using System.Collections.Generic;

namespace StaticData
{
    public class ArenaInfo
    {
        private const string _thumb       = "Thumb";
        private const string _simpleTitle = "Title";
        private const string _ribbonTitle = "Ribbon";

        public ArenaInfo()
        {
            this.id           = 4000001;
            this.turnLimit    = 24;

            string assetPath = "Arena/1_Carrot Farm/";
            this.back         = assetPath + "arena_carrot_bg";
            this.top1p        = assetPath + "arena_carrot_bg_mask_top_1p";
            this.top2p        = assetPath + "arena_carrot_bg_mask_top_2p";
            this.bottom       = assetPath + "arena_carrot_bg_mask_bottom";

            // The default arena has no thumbnail or title paths.
            this.thumb        = string.Empty;
            this.simpleTitle  = string.Empty;
            this.ribbonTitle  = string.Empty;

            this.statue1p     = assetPath + "StatueAllyToki";
            this.statue2p     = assetPath + "StatueEnemyToki";
            this.availableCards = null;
        }

        public ArenaInfo( CsvRow row )
        {
            // Column order: 0 id, 1 skipped, 2 turn limit, 3 base path, then 4 to 9 for back,
            // top1p, top2p, bottom, statue1p and statue2p.
            int index = 0;
            this.id            = row.GetInt(index++);
            row.GetString(index++);
            this.turnLimit     = row.GetInt(index++);
            string resPathBase = row.GetString(index++);

            // These three come from fixed suffixes. For example, the base "Arena/X/" gives
            // "Arena/X/Thumb".
            this.thumb        = resPathBase + _thumb;
            this.simpleTitle  = resPathBase + _simpleTitle;
            this.ribbonTitle  = resPathBase + _ribbonTitle;
            this.back         = resPathBase + row.GetString(index++);
            this.top1p        = resPathBase + row.GetString(index++);
            this.top2p        = resPathBase + row.GetString(index++);
            this.bottom       = resPathBase + row.GetString(index++);
            this.statue1p     = resPathBase + row.GetString(index++);
            this.statue2p     = resPathBase + row.GetString(index++);

            // Neither constructor sets trophy, so it stays 0 until server data is merged.
            this.availableCards = null;
        }

        public readonly int    id;
        public readonly string thumb;
        public readonly string simpleTitle;
        public readonly string ribbonTitle;
        public readonly string back;
        public readonly string top1p;
        public readonly string top2p;
        public readonly string bottom;
        public readonly string statue1p;
        public readonly string statue2p;

        public int turnLimit;
        public IList<int> availableCards;
        public int trophy;
    }
}

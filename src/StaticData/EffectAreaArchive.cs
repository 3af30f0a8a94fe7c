/*
 * Loads the EffectArea table twice, once through ParseData and once through ParseReverseData, and
 * exposes fixed positions of each as named properties. The named getters rely on row order: index
 * 0 is Horizontal, 1 Vertical and so on, with the same index in the reverse list. The static
 * constructor also takes the eighth normal entry (index 7) and publishes its nodes 1 to 7 as the
 * default node properties.
 */
using System.Collections.Generic;

namespace StaticData
{
    public static class EffectAreaArchive
    {
        private static readonly IList<EffectAreaData> datas;
        private static readonly IList<EffectAreaData> reverseDatas;

        static EffectAreaArchive()
        {
            datas = EffectAreaData.ParseData( "EffectArea" );
            reverseDatas = EffectAreaData.ParseReverseData( "EffectArea" );
            // The default nodes are filled here, once, so they are ready before any property is
            // read.
            InitDefaultAreas( datas[ 7 ] );
        }

        public static EffectAreaData Horizontal
        {
            get { return datas[ 0 ]; }
        }

        public static EffectAreaData Vertical
        {
            get { return datas[ 1 ]; }
        }

        public static EffectAreaData Cross
        {
            get { return datas[ 2 ]; }
        }

        public static EffectAreaData Bomb
        {
            get { return datas[ 3 ]; }
        }

        public static EffectAreaData DoubleBomb
        {
            get { return datas[ 4 ]; }
        }

        public static EffectAreaData BeeBomb
        {
            get { return datas[ 5 ]; }
        }

        public static EffectAreaData BlueBirdIs
        {
            get { return datas[ 6 ]; }
        }

        public static EffectAreaData HorizontalReverse
        {
            get { return reverseDatas[ 0 ]; }
        }

        public static EffectAreaData VerticalReverse
        {
            get { return reverseDatas[ 1 ]; }
        }

        public static EffectAreaData CrossReverse
        {
            get { return reverseDatas[ 2 ]; }
        }

        public static EffectAreaData BombReverse
        {
            get { return reverseDatas[ 3 ]; }
        }

        public static EffectAreaData DoubleBombReverse
        {
            get { return reverseDatas[ 4 ]; }
        }

        public static EffectAreaData BeeBombReverse
        {
            get { return reverseDatas[ 5 ]; }
        }

        public static EffectAreaData BlueBirdIsReverse
        {
            get { return reverseDatas[ 6 ]; }
        }

        /// <summary>
        /// Set only by InitDefaultAreas during static construction.
        /// </summary>
        public static EffectAreaNode DefaultVertical { get; private set; }
        public static EffectAreaNode DefaultHorizontal { get; private set; }
        public static EffectAreaNode DefaultBomb { get; private set; }
        public static EffectAreaNode DoubleStrife { get; private set; }
        public static EffectAreaNode VerticalBomb { get; private set; }
        public static EffectAreaNode HorizontalBomb { get; private set; }
        public static EffectAreaNode CombinatedBomb { get; private set; }

        private static void InitDefaultAreas( EffectAreaData defaultArea )
        {
            // Node indices 1 to 7 of the default entry map in order onto the seven properties.
            DefaultVertical = defaultArea[ 1 ];
            DefaultHorizontal = defaultArea[ 2 ];
            DefaultBomb = defaultArea[ 3 ];
            DoubleStrife = defaultArea[ 4 ];
            VerticalBomb = defaultArea[ 5 ];
            HorizontalBomb = defaultArea[ 6 ];
            CombinatedBomb = defaultArea[ 7 ];
        }
    }
}

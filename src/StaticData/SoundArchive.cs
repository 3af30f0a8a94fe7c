/*
 * A Unity ScriptableObject asset holding the names of the music and sound effects used in the
 * lobby, the UI, chests and in-game play, as strings picked in the Inspector. Instance loads the
 * asset once from an asset bundle and caches it. GetInGameSound picks the background track for an
 * arena id.
 */
using UnityEngine;

namespace StaticData
{
    /// <summary>
    /// CreateAssetMenu adds an entry to the editor's Assets &gt; Create menu so the asset can be
    /// made there.
    /// </summary>
    [CreateAssetMenu]
    public class SoundArchive : ScriptableObject
    {
        /// <summary>
        /// The Header and Space attributes only group fields in the Inspector and have no effect at
        /// run time.
        /// </summary>
        [Header("BGM")]
        [SelectBGM] public string ingameArena1;
        [SelectBGM] public string ingameArena2;
        [SelectBGM] public string ingameArena3;
        [SelectBGM] public string ingameArena4;
        [SelectBGM] public string ingameArena5;
        [SelectBGM] public string ingameArena6;
        [SelectBGM] public string lobby;

        [Header("UI")]
        [SelectSoundEffect] public string openPopup;
        [SelectSoundEffect] public string closePopup;
        [SelectSoundEffect] public string purchaseAllCards;
        [SelectSoundEffect] public string purchaseACard;
        [SelectSoundEffect] public string purchaseSuccess;
        [SelectSoundEffect] public string purchaseFail;
        [SelectSoundEffect] public string cardLevelupSuccess;
        [SelectSoundEffect] public string cardLevelupFail;
        [SelectSoundEffect] public string lobbySwipe;
        [SelectSoundEffect] public string startGame;
        [SelectSoundEffect] public string equipCardButton;
        [SelectSoundEffect] public string equipCard;
        [SelectSoundEffect] public string autoPurchase;
        [SelectSoundEffect] public string clangor;
        [SelectSoundEffect] public string chestOpen;
        [SelectSoundEffect] public string chestClose;
        [SelectSoundEffect] public string chestGems;
        [SelectSoundEffect] public string chestCards;

        [Header("InGameUI")]
        [SelectSoundEffect] public string oneMoreTurn;
        [SelectSoundEffect] public string timeover;
        [SelectSoundEffect] public string selectItem;
        [SelectSoundEffect] public string cancelSelectItem;
        [SelectSoundEffect] public string selectBlock;
        [SelectSoundEffect] public string alert;
        [SelectSoundEffect] public string victory;

        [Space]
        [Header("InGameEffects")]
        [SelectSoundEffect] public string eraser;
        [SelectSoundEffect] public string hammer;
        [SelectSoundEffect] public string bee;
        [SelectSoundEffect] public string butterfly;
        [SelectSoundEffect] public string bird;
        [SelectSoundEffect] public string beam;
        [SelectSoundEffect] public string beamDouble;
        [SelectSoundEffect] public string bomb;
        [SelectSoundEffect] public string bombDouble;
        [SelectSoundEffect] public string petal;
        [SelectSoundEffect] public string petalDouble;
        [SelectSoundEffect] public string match;
        [SelectSoundEffect] public string merge;
        [SelectSoundEffect] public string spawnWoodBox;
        [SelectSoundEffect] public string spawnStoneBlock;
        [SelectSoundEffect] public string specialCombination;
        [SelectSoundEffect] public string slingshot;
        [SelectSoundEffect] public string move;
        [SelectSoundEffect] public string bounce;
        [SelectSoundEffect] public string woodBox;
        [SelectSoundEffect] public string stoneBlock;
        [SelectSoundEffect] public string swap;

        /// <summary>
        /// Loads lazily on first access through AssetBundleManager at "Sound/Sound Archive" and
        /// keeps the result in _instance. Unity's overloaded null comparison also treats a
        /// destroyed asset as null, so a destroyed instance is reloaded on the next access.
        /// </summary>
        public static SoundArchive Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = SingletonWithoutMono<AssetBundleManager>.Instance.GetAssetBundleData<SoundArchive>("Sound/Sound Archive");
                }
                return _instance;
            }
        }


        //데이터 테이블
        public string GetInGameSound(int arenaIndex)
        {
            // Starting with ingameArena1 makes it the track for any arena id not listed below.
            string wrod = ingameArena1;
            // The ids do not map in numeric order: 4000003 plays ingameArena5 and 4000004 plays
            // ingameArena3. 4000001, 4000002, 4000005 and 4000006 play ingameArena1, 2, 4 and 6.
            switch(arenaIndex)
            {
                case 4000001:
                    wrod = ingameArena1;
                    break;
                case 4000002:
                    wrod = ingameArena2;
                    break;
                case 4000004:
                    wrod = ingameArena3;
                    break;
                case 4000005:
                    wrod = ingameArena4;
                    break;
                case 4000003:
                    wrod = ingameArena5;
                    break;
                case 4000006:
                    wrod = ingameArena6;
                    break;
            }

            return wrod;
        }

        //리소스 참조
        private static SoundArchive _instance;
    }
}

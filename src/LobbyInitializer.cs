/*
 * Sets up and refreshes the lobby. Awake starts the lobby music and any pending static data load.
 * Refresh runs after each scene load while the component is enabled and whenever the application
 * resumes. It re-syncs the player behind an input block and a reentrancy flag, then steps in order
 * through the nickname, tutorial, arena change, notice, gift and survey stages, waiting on each
 * one. Server failures from the gift and survey requests end in a popup that quits the game.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LobbyInitializer : MonoBehaviour
{
    public bool useProxyServer = true;
    public bool loadWithRandomChest;
    public bool disableTutorial;
    public GiftReceivePopup giftPopup;
    public ArenaChangePopup arenaChangePopup;

    private bool currentlyOnRefreshing;

    private void Awake()
    {
        SingletonWithoutMono<BgmPlayer>.Instance.Play(StaticData.SoundArchive.Instance.lobby);
        InformRefreshLobby();

        if (LoadServerSideStaticDatas.loadStatus != LoadServerSideStaticDatas.LoadStatus.Completed)
        {
            LoadServerSideStaticDatas.Load();
        }
    }

    private void InformRefreshLobby()
    {
        GameServerManager.singlePlayMode = false;
    }

    private IEnumerator Refresh()
    {
        // The previous player data is copied before anything is refreshed, so the arena check
        // further down can compare trophies from before and after LocalPlayerController.Refresh.
        var beforeData = LocalPlayerController.Instance.beforeData == null ? null : new BeforePlayerInfo(LocalPlayerController.Instance.beforeData);

        // If a refresh is already in progress, this one exits at once. The flag only covers the
        // input-blocked section.
        if (currentlyOnRefreshing)
            yield break;

        currentlyOnRefreshing = true;

        InformRefreshLobby();

        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            yield return GameServerManager.snsServer.FriendsLoad();

            // Refresh 는 아래 두 작업과 병행이 불가능하다
            yield return LoadServerSideStaticDatas.WaitUntilLoadFinish;

            yield return LocalPlayerController.Instance.Refresh();

            yield return LocalPlayerController.Instance.ProcessPendingPurchases();

            // Special deals are fetched again only when their reset time has passed.
            if (SpecialDealList.Instance.resetTime <= ServerClock.Instance.now)
            {
                yield return StartCoroutine(SpecialDealList.Instance.Refresh());
            }

            GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        }

        // The flag is cleared before the popup sequence, so a new Refresh can start while those
        // popups are still waiting.
        currentlyOnRefreshing = false;

        if (LocalPlayerController.Instance.nickName == string.Empty)
        {
            GenericSingleton<LobbyGUIManager>.Instance.nicknamePopup.Open();

            // The refresh waits until the nickname popup's object is deactivated.
            yield return new WaitWhile(() => GenericSingleton<LobbyGUIManager>.Instance.nicknamePopup.gameObject.activeSelf);
        }

        TutorialManager.Instance.Check();
        // Polls once per second until the tutorial reports no game mode.
        while (TutorialManager.Instance.GetGameMode() != null)
        {
            yield return new WaitForSeconds(1f);
        }

        if (beforeData != null)
        {
            // Trophy counts are mapped to arena numbers, and the popup opens only when the two
            // numbers differ, as after a promotion or a demotion.
            int beforeArena = StaticData.ArenaArchive.GetArenaFromTrophy(beforeData.trophies);
            int afterArena = StaticData.ArenaArchive.GetArenaFromTrophy(LocalPlayerController.Instance.combat.trophies);

            if (beforeArena != afterArena)
            {
                arenaChangePopup.SetArena(beforeArena, afterArena);
                yield return arenaChangePopup.Open();
            }
        }

        yield return null;

        yield return StartCoroutine(LoadNotice());

        var surveyWanted = false;
        yield return GameServerManager.lobbyServer.SurveyCheck((result) => surveyWanted = result, OnError);
        if (surveyWanted)
        {
            yield return StartCoroutine(GenericSingleton<LobbyGUIManager>.Instance.surveyPopup.OpenWaitClosePopup());
        }
    }

    private IEnumerator LoadNotice()
    {
        using (GenericSingleton<LobbyGUIManager>.Instance.BlockInputs())
        {
            yield return StartCoroutine(GenericSingleton<LobbyGUIManager>.Instance.noticePopup.LoadBannerData());

            yield return GameServerManager.lobbyServer.RequestGift(
                 LocalPlayer.Lobby.id,
                 OnSuccess,
                 OnError);
        }
    }

    public static string DumpLobbyPlayerInfo(LobbyPlayerInfo info)
    {
        // Builds a multi-line debug dump of the player's currencies, combat data, item and chest
        // lists, tutorial progress and requested card.
        return "LobbyPlayerInfo - " + info.id
            + "\n$" + info.golds + ", gems : " + info.gems
            + "\n" + info.combat
            + "\nmarketItems : \n" + info.marketItems.Join("\n")
            + "\ncardItems : \n" + info.cardItems.Join("\n")
            + "\nfreeChests : \n" + info.freeChests.Join("\n")
            + "\nBlockChests : \n" + info.blockChests.Join("\n")
            + "\nRewardChests : \n" + info.rewardChests.Join("\n")
            + "\nTutorialProgress : " + info.tutorialProgress
            + "\nRequestCard : " + info.requestCard;
    }

    void OnEnable()
    {
        // The subscription lasts only while the component is enabled; OnDisable removes it.
        SceneManager.sceneLoaded += LoadingMethod;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= LoadingMethod;
    }

    //Main 씬에서 게임 씬 로딩 후 메인 씬으로 돌아왔을 때
    private void LoadingMethod(Scene scene, LoadSceneMode mode)
    {
        StartCoroutine(Refresh());
    }

    private void OnApplicationPause(bool isPaused)
    {
        // Only the resume side of a pause triggers a refresh.
        if (isPaused == false)
            StartCoroutine(Refresh());
    }

    public void Quit()
    {
        GenericSingleton<LobbyGUIManager>.Instance.quitPopup.Open();
    }

    private void OnSuccess(GiftResult result)
    {
        if (result.giftList != null)
        {
            // The gift popup is shown only for a non-null, non-empty gift list.
            if (result.giftList.Count > 0)
            {
                giftPopup.Show(result.giftList);
            }
        }
    }

    private static void OnError(GameServerError error)
    {
        NotificationPopup.PopupAndQuit(error.ToString());
    }
}

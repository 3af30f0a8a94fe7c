/*
 * Shows rewarded video ads from Unity Ads, Tapjoy or AdMob and, when a view completes, asks the
 * game server to grant the matching reward. Each public AdsShow overload stores the reward context
 * in adsRequestData and dispatches on the ad network. Network callbacks lead to AdsReward on a
 * finished view or to AdsLoadFailed on a failure. AdsLoadFailed re-issues the same request on the
 * network that LocalPropertyManager.GetAdsType returns. Only one request is tracked at a time, so
 * a new AdsShow overwrites a pending one. The context is cleared only after the server call ends,
 * so the refresh step can still read it.
 */
using System;
using System.Collections;

using UnityEngine;

using TapjoyUnity;

using GoogleMobileAds.Api;

public class AdsManager : GenericSingleton<AdsManager>
{
    /// <summary>
    /// Guards AdsInit so the three SDKs are set up and their events subscribed only once, whether
    /// the call comes from Start or from outside.
    /// </summary>
    private bool isInit = false;

    private TJPlacement tjPlacement;
    private bool tapjoyInit;
    private RewardBasedVideoAd admobVideo;

    /// <summary>
    /// Reward context for one ad view. Which fields matter depends on the reward type: chest_id for
    /// CHEST, and duel_idx with is_auto_match for TROPHY.
    /// </summary>
    private struct AdsRequestData
    {
        public ADS_TYPE ads_type;
        public ADS_REWARD_TYPE ads_reward_type;
        public string chest_id;
        public int duel_idx;
        public bool is_auto_match;

        public AdsRequestData(ADS_TYPE ads_type, ADS_REWARD_TYPE ads_reward_type)
        {
            this.ads_type = ads_type;
            this.ads_reward_type = ads_reward_type;
            this.chest_id = string.Empty;
            this.duel_idx = 0;
            this.is_auto_match = false;
        }

        public AdsRequestData(ADS_TYPE ads_type, ADS_REWARD_TYPE ads_reward_type, string chest_id)
        {
            this.ads_type = ads_type;
            this.ads_reward_type = ads_reward_type;
            this.chest_id = chest_id;
            this.duel_idx = 0;
            this.is_auto_match = false;
        }

        public AdsRequestData(ADS_TYPE ads_type, ADS_REWARD_TYPE ads_reward_type, int duel_idx, bool is_auto_match)
        {
            this.ads_type = ads_type;
            this.ads_reward_type = ads_reward_type;
            this.chest_id = string.Empty;
            this.duel_idx = duel_idx;
            this.is_auto_match = is_auto_match;
        }

        public void Clear()
        {
            this.ads_type = ADS_TYPE.NONE;
            this.ads_reward_type = ADS_REWARD_TYPE.NONE;
            this.chest_id = string.Empty;
            this.duel_idx = 0;
            this.is_auto_match = false;
        }
    }

    /// <summary>
    /// The single pending request. Each public AdsShow overload replaces it wholesale, and Clear
    /// resets it after the server answers.
    /// </summary>
    AdsRequestData adsRequestData = new AdsRequestData();

    public string tapjoyKey = "YOUR_TAPJOY_SDK_KEY";
    public string unityGameId = "YOUR_UNITY_GAME_ID";

    public string admobAppId = "YOUR_ADMOB_APP_ID";
    public string admobUnitId = "YOUR_ADMOB_UNIT_ID";
    public string admobTestUnitId = "ca-app-pub-3940256099942544/5224354917";

    public float limitTime = 5000f;

    void Start()
    {
        // Keeps the manager and its SDK event handlers alive across scene loads, because ad
        // callbacks can arrive after a scene change.
        DontDestroyOnLoad(gameObject);

        AdsInit();
    }

    public void AdsInit()
    {
        if (isInit == true) return;

        UnityAdsInit();
        TapjoyInit();
        AdmobInit();

        isInit = true;
    }

    public void AdsShow(ADS_TYPE adsType, ADS_REWARD_TYPE adsRewardType)
    {
        adsRequestData = new AdsRequestData(adsType, adsRewardType);
        AdsShow(adsType);
    }

    public void AdsShow(ADS_TYPE adsType, ADS_REWARD_TYPE adsRewardType, string chestId)
    {
        adsRequestData = new AdsRequestData(adsType, adsRewardType, chestId);
        AdsShow(adsType);
    }

    public void AdsShow(ADS_TYPE adsType, ADS_REWARD_TYPE adsRewardType, int duelIdx, bool isAutoMatch)
    {
        adsRequestData = new AdsRequestData(adsType, adsRewardType, duelIdx, isAutoMatch);
        AdsShow(adsType);
    }

    /// <summary>
    /// A type that matches no case, such as NONE, shows nothing and leaves the stored request in
    /// place.
    /// </summary>
    private void AdsShow(ADS_TYPE adsType)
    {
        switch (adsType)
        {
            case ADS_TYPE.UNITY_ADS: UnityAdsShow(); break;
            case ADS_TYPE.TAPJOY: TapjoyShow(); break;
            case ADS_TYPE.ADMOB: AdmobShow(); break;
        }
    }

    /// <summary>
    /// Returns early when no request is pending, for example after Clear, so the server is not
    /// asked for a reward.
    /// </summary>
    private void AdsReward()
    {
        if (adsRequestData.ads_type == ADS_TYPE.NONE)
        {
            return;
        }

        // The per-network ad count drops before the server call, whatever the server later
        // answers.
        LocalPropertyManager.AdsCountDecrease(adsRequestData.ads_type);

        switch (adsRequestData.ads_reward_type)
        {
            case ADS_REWARD_TYPE.MARKET:
                GameServerManager.lobbyServer.AdRewardForMarket(OnSuccess, OnError);
                IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("JewelAds");
                break;

            case ADS_REWARD_TYPE.CHEST:
                GameServerManager.lobbyServer.AdRewardForChest(adsRequestData.chest_id, OnSuccess, OnError);
                IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("ChestAds");
                break;

            case ADS_REWARD_TYPE.TROPHY:
                GameServerManager.duelServer.AdRewardForTrophy(adsRequestData.duel_idx, adsRequestData.is_auto_match, OnSuccess, OnError);
                IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention("TrophyAds");
                break;
        }
    }

    /// <summary>
    /// Replays the pending request through the public overload for its reward type, feeding the
    /// stored chest or duel fields back in so the context survives. The network comes from
    /// LocalPropertyManager.GetAdsType, given the one that failed. A reward type with no case ends
    /// the chain without a retry.
    /// </summary>
    private void AdsLoadFailed()
    {
        switch (adsRequestData.ads_reward_type)
        {
            case ADS_REWARD_TYPE.MARKET:
                AdsShow(LocalPropertyManager.GetAdsType(adsRequestData.ads_type), ADS_REWARD_TYPE.MARKET);
                break;

            case ADS_REWARD_TYPE.CHEST:

                AdsShow(LocalPropertyManager.GetAdsType(adsRequestData.ads_type), ADS_REWARD_TYPE.CHEST, adsRequestData.chest_id);

                break;

            case ADS_REWARD_TYPE.TROPHY:
                AdsShow(LocalPropertyManager.GetAdsType(adsRequestData.ads_type), ADS_REWARD_TYPE.TROPHY, adsRequestData.duel_idx, adsRequestData.is_auto_match);
                break;
        }
    }

    /// <summary>
    /// The server's result code is ignored; any success triggers the same refresh.
    /// </summary>
    private void OnSuccess(int result)
    {
        StartCoroutine(UserDataRefresh());
    }

    /// <summary>
    /// Backs up local data, then waits for the refresh before updating the UI. The trophy effect or
    /// the lobby refresh is chosen from the stored reward type, which is why Clear must come last.
    /// </summary>
    private IEnumerator UserDataRefresh()
    {
        LocalPlayerController.Instance.DataBackup();

        yield return LocalPlayerController.Instance.Refresh();

        if (adsRequestData.ads_reward_type == ADS_REWARD_TYPE.TROPHY)
        {
            InGameGUIManager.Instance.AdsTrophyRecoveryEffect();
        }
        else LobbyGUIManager.Instance.Refresh();

        adsRequestData.Clear();
    }

    /// <summary>
    /// An error only drops the request; the reward is not retried.
    /// </summary>
    private void OnError(GameServerError error)
    {
        adsRequestData.Clear();
    }
    // #### Unity Ads ####
    private void UnityAdsInit()
    {
        if (UnityEngine.Advertisements.Advertisement.isInitialized == false)
        {
            UnityEngine.Advertisements.Advertisement.Initialize(unityGameId);
        }
    }

    /// <summary>
    /// A skipped view grants nothing and keeps the request, a finished view grants the reward, and
    /// a failed view falls back to another network.
    /// </summary>
    private void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                AdsReward();

                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                AdsLoadFailed();

                break;
        }
    }

    private void UnityAdsShow()
    {
        if (UnityEngine.Advertisements.Advertisement.isInitialized == false)
        {
            UnityAdsInit();
        }

        // If the "rewardedVideo" placement is not ready, nothing is shown and HandleShowResult is
        // never called.
        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            var options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
        }

    }
    // #### Tapjoy ####
    void TapjoyInit()
    {
        // Handlers are added before Connect so a fast connect-success event is not missed. The
        // flag stops them from being added twice.
        if (tapjoyInit == true) return;

        TapjoyUnity.Tapjoy.OnConnectSuccess += TapjoyConnectSuccess;
        TapjoyUnity.Tapjoy.OnConnectFailure += TapjoyConnectFailure;
        TapjoyUnity.Tapjoy.OnVideoStart += TapjoyVideoStart;
        TapjoyUnity.Tapjoy.OnVideoComplete += TapjoyVideoComplete;
        TapjoyUnity.Tapjoy.OnVideoError += TapjoyVideoError;

        tapjoyInit = true;

        TapjoyConnect();
    }
    void TapjoyConnect()
    {
        if (Tapjoy.IsConnected == false)
        {
            Tapjoy.Connect(tapjoyKey);
        }
    }
    void TapjoyConnectSuccess()
    {
        // Creates the placement once and preloads its content so the first TapjoyShow can find it
        // ready.
        if (tjPlacement == null)
        {
            tjPlacement = TJPlacement.CreatePlacement("AnyPlace");
            tjPlacement.RequestContent();
        }
    }
    void TapjoyConnectFailure()
    {
        // Retries the connection at once on every failure.
        TapjoyConnect();
    }
    void TapjoyVideoStart()
    {
        // Requests the next content while the current video plays, so the placement is loaded
        // again for the following show.
        tjPlacement.RequestContent();
    }
    void TapjoyVideoComplete()
    {
        AdsReward();
    }
    void TapjoyVideoError(string error)
    {
        AdsLoadFailed();
    }
    void TapjoyShow()
    {
        if (Tapjoy.IsConnected == false) TapjoyConnect();

        // A placement created here has not requested content, so IsContentReady is false and
        // nothing is shown on this call.
        if (tjPlacement == null) tjPlacement = TJPlacement.CreatePlacement("AnyPlace");

        if (tjPlacement != null && tjPlacement.IsContentReady() == true)
        {
            tjPlacement.ShowContent();
        }
    }
    // #### Admob ####
    private void AdmobInit()
    {
        // Handlers go onto the shared RewardBasedVideoAd instance once, since AdsInit runs only
        // once. No ad is loaded here, so the first AdmobShow only starts a load.
        MobileAds.Initialize(admobAppId);

        admobVideo = RewardBasedVideoAd.Instance;
        admobVideo.OnAdClosed += AdmobVideoClose;

        admobVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        admobVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
    }

    private void AdmobRequestVideo()
    {
        if (admobVideo != null)
        {
            AdRequest adRequest = new AdRequest.Builder().Build();
            admobVideo.LoadAd(adRequest, admobUnitId);
        }
    }

    private void AdmobShow()
    {
        // When no ad is loaded, this call only starts a load, and the caller has to call again to
        // see an ad.
        if (admobVideo.IsLoaded()) admobVideo.Show();
        else AdmobRequestVideo();
    }

    void AdmobVideoClose(object sender, EventArgs args)
    {
        // Preloads the next ad after every close, so a later AdmobShow can show at once.
        AdmobRequestVideo();
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        AdsLoadFailed();

        print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The SDK's reward type and amount are only logged; the actual reward comes from the
        // server through AdsReward.
        string type = args.Type;
        double amount = args.Amount;
        print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);

        AdsReward();
    }
}

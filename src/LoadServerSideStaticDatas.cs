/*
 * Fetches server-side static game data once through the lobby login and spreads it into static
 * tables and settings. Load sends the request only from the Empty state and hands every caller the
 * same WaitUntil. That WaitUntil releases when OnSuccess marks the load Completed. OnSuccess reads
 * each JSON node in turn and fills the level, item, chest, shop, deck, arena, polling, OS, betting
 * and ad settings. A login error shows a quitting popup and resets the status to Empty, so a later
 * Load call requests again.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LoadServerSideStaticDatas {
	public enum LoadStatus {
		Empty = 0,
		OnLoading,
		Completed,
	}
	public static LoadStatus loadStatus { get; private set; }
	/// <summary>
	/// One shared instance serves every caller, and it finishes only on Completed.
	/// </summary>
	public static readonly WaitUntil WaitUntilLoadFinish = new WaitUntil(() => loadStatus == LoadStatus.Completed);

	public static WaitUntil Load() {		
		// Both OnLoading and Completed count as loading here, so repeated calls never send a
		// second login.
		var isLoading = loadStatus != LoadStatus.Empty;
		if (isLoading == true) {
			return WaitUntilLoadFinish;
		}
		
		loadStatus = LoadStatus.OnLoading;
		GameServerManager.lobbyServer.Login(OnSuccess, OnError);
		return WaitUntilLoadFinish;
	}

	private static void OnSuccess(Dictionary<string, object> datas) {
		if (datas == null) {
			NotificationPopup.PopupAndQuit("ACCESS_DENIED");
			return;
		}

        var userReqExp = datas.GetJsonNode<List<object>>("user_req_exp");
        StaticData.UserLevelExpTable.Create(userReqExp);

		var arrayMarketItem = datas.GetJsonNode<List<object>>("market_item");
		StaticData.MarketItemDataArchive.Create(arrayMarketItem);

        var arrayCardItem = datas.GetJsonNode<List<object>>("card_item");
        StaticData.CardItemDataArchive.Create(arrayCardItem);

        var arrayChestReward = datas.GetJsonNode<List<object>>("chest");
        StaticData.ChestRewardDataArchive.Create(arrayChestReward);

		var shopInfo = datas.GetJsonNode<Dictionary<string, object>>("shop");
		StaticData.ShopSaleList.Create(shopInfo);

        var deckSizeArray = datas.GetJsonNode<List<object>>("deck_size_level");
        StaticData.DeckSizeTable.Create(deckSizeArray);

        var serverSideArenaArray = datas.GetJsonNode<List<object>>("arena");       
        var serverSideArena = StaticData.ServerSideArenaInfo.ConvertArray(serverSideArenaArray);
        StaticData.ArenaArchive.AddServerSideData(serverSideArena);

        #region Add activeArenaList
        var activeArenaList = datas.GetJsonNode<List<object>>("arena_array");
        if (activeArenaList != null)
        {
            var activeArenaIdsServerSide = new List<int>();
            int activeArenaList_idx, id;

            for (activeArenaList_idx = 0; activeArenaList.Count > activeArenaList_idx; activeArenaList_idx++)
            {
                // An entry that does not parse as an integer is added as 0, because TryParse sets
                // its out value to 0 on failure.
                int.TryParse(activeArenaList[activeArenaList_idx].ToString(), out id);
                activeArenaIdsServerSide.Add(id);
            }
            if (activeArenaIdsServerSide != null)
            {
                StaticData.ArenaArchive.SetActivateArena(activeArenaIdsServerSide);
            }
        }
        #endregion

        #region Add comingSoonArena
        StaticData.ArenaArchive.SetComingSoonArena(datas.GetIntValue("commingsoon_arena", 0));
        #endregion

        // The second argument is the fallback value, so the polling interval defaults to 1.
        var pollingInterval = datas.GetIntValue("polling_interval", 1);
		IXVONOServer.pollingInterval = pollingInterval;

		var availableOsTypes = datas.GetJsonNode<List<object>>("available_os_type");
		// With no OS list from the server, only "android" is allowed.
		IXVONOServer.availableOsTypes = new List<string>(ConvertAvailableOsType(availableOsTypes));

		var betValues = datas.GetJsonNode<List<object>>("friendly_match_bet_candidates");
		// Bet candidates default to 0, 100 and 500 when the server sends none.
		BettingPopup.betCandidates = new List<int>(ConvertBetCandidates(betValues));

        #region Ads Rate values
        var adsRate = datas.GetJsonNode<List<object>>("ad_rate");

        var adsRateList = new List<int>();
        int adsRate_idx, rate;

        for (adsRate_idx = 0; adsRate.Count > adsRate_idx; adsRate_idx++)
        {
            // As with arena ids, unparsable rates become 0 but keep their position in the list.
            int.TryParse(adsRate[adsRate_idx].ToString(), out rate);
            adsRateList.Add(rate);
        }
        if (adsRateList != null)
        {
            LocalPropertyManager.SetAdsRate(adsRateList);
        }
        #endregion

        #region Ads MaxCount values
        var adsMax = datas.GetJsonNode<List<object>>("ad_count");
        var adsMaxList = new List<int>();
        int adsMax_idx, max;
        for (adsMax_idx = 0; adsMax.Count > adsMax_idx; adsMax_idx ++)
        {
            int.TryParse(adsMax[adsMax_idx].ToString(), out max);
            adsMaxList.Add(max);
        }
        if (adsMaxList != null)
        {
            LocalPropertyManager.SetAdsMaxCount(adsMaxList);
        }
        #endregion
        // Set last, so waiters resume only after every table above has been filled.
        loadStatus = LoadStatus.Completed;
	}

	private static IEnumerable<string> ConvertAvailableOsType(List<object> availableOsTypes) {
		if (availableOsTypes.IsNullOrEmpty()) {
			yield return "android";
			yield break;
		}

		foreach (var type in availableOsTypes) {
			yield return type.ToString();
		}
	}

	private static IEnumerable<int> ConvertBetCandidates(List<object> betCandidates) {
		if (betCandidates.IsNullOrEmpty()) {
			yield return 0;
			yield return 100;
			yield return 500;
			yield break;
		}

		int value = 0;
		for (int i = 0; i < betCandidates.Count; i++) {
			// Unlike the TryParse loops, an entry that fails conversion is dropped here rather
			// than added as 0.
			if (betCandidates.GetIntValue(i, out value) == false)
				continue;
			yield return value;
		}
	}

	private static void OnError(GameServerError error) {
		// Resetting to Empty lets a later Load retry the login.
		NotificationPopup.PopupAndQuit(error.ToString());
		loadStatus = LoadStatus.Empty;
	}
}

/*
 * Answers lobby, duel, purchase and notification server calls locally, so that a duel can be
 * played against the AI without a game server. FindOpponent stores the chosen market items and
 * reports a match through TestMatch. RequestDuelInfos then builds the duel with
 * ProxyDuelInformation.SinglePlay, and RequestOpponentMove takes the opponent's moves from
 * AIInput. PlayMyTurn collects each distinct item id into usedItem, which RequestGameResult hands
 * to ixvonoServer together with the scores. Most replies are deferred through this.Invoke by
 * delay, while reward chests also go to ixvonoServer; many other lobby and purchase calls run an
 * empty or error-reporting callback or return null.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingleGameServer : MonoBehaviour, LobbyServerInterface, DuelServerInterface, PurchaseServerInterface, NotificationServerInterface
{
    /// <summary>
    /// Each reply this class defers through this.Invoke waits this same value.
    /// </summary>
    private const float delay = 1f;
    /// <summary>
    /// Set by FindOpponent or refreshed from the lobby in RequestDuelInfos. It decides which lobby
    /// market items the player takes into the duel.
    /// </summary>
    public  IList<int> equipMarketItems;
    /// <summary>
    /// TestMatch compares waitCount with this value to decide how many polls report no match before
    /// one reports a match.
    /// </summary>
    private int matchCount;

    /// <summary>
    /// Receives item reports, game-result requests and reward-chest openings. It must be assigned
    /// before PlayMyTurn reports an item in GameScene, and before RequestGameResult or RewardOpen
    /// run.
    /// </summary>
    public IXVONOServer ixvonoServer;
    /// <summary>
    /// Looked up on the first RequestOpponentMove and reused after that.
    /// </summary>
    private AIInput controller;
    /// <summary>
    /// The only waiting number this class hands out; CancelFindOpponent reports success only for
    /// it.
    /// </summary>
    private const int proxyWaitingNumber = 0;
    /// <summary>
    /// Item ids played in this duel, each stored once. The list is cleared when RequestDuelInfos
    /// reads the lobby's items and is sent with the scores in RequestGameResult.
    /// </summary>
    public List<string> usedItem = new List<string>();
    #region DuelServerInterface

    public Coroutine PlayMyTurn(UserInputs command, Action onSuccess, ErrorResponse onError)
    {
        // A null lookup means the id is not one of the player's default commands, so only other
        // commands are recorded. The Exists check stops a second use of the same id from being
        // added or reported again.
        var defaultCommand = DefaultCommandArchive.Find(command.itemId, Tile.Owner.My);
        if(defaultCommand == null && !usedItem.Exists(d => string.Equals(d, command.itemId)))
        {
            usedItem.Add(command.itemId);
            // The item is reported to ixvonoServer only in GameScene and outside the tutorial.
            if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
            {
                if(SingletonWithoutMono<DuelManager>.Instance.GetGameMode() != GameType.Tutorial)
                {
                    // The id is reported only when it parses as a positive integer that
                    // StaticData.ItemArchive knows. The reply from AutomatchItem is discarded.
                    int itemIndex = 0;
                    int.TryParse(command.itemId, out itemIndex);
                    if (itemIndex > 0 && StaticData.ItemArchive.Exist(int.Parse(command.itemId)))
                        ixvonoServer.AutomatchItem(command.itemId, (result) => { }, null);
                }
            }
        }
        // The turn is acknowledged after delay whether or not anything was recorded, and onError
        // is not called.
        return this.Invoke(() => onSuccess(), delay);
    }

    public Coroutine SendSubstituteMove(DuelPlayerInfo player, UserInputs command, Action onSuccess, ErrorResponse onError)
    {
        // Substitute moves are acknowledged after delay without being recorded.
        return this.Invoke(() => onSuccess(), delay);
    }

    #endregion

    #region Lobby

    public Coroutine RequestDuelInfos(GameType gameMode, int waitingNumber, Action<DuelInformation> onSuccess, ErrorResponse onError)
    {
        // When the lobby has an item list, its current selection replaces what FindOpponent stored
        // and usedItem starts empty for the new duel. Otherwise the earlier equipMarketItems are
        // reused and usedItem keeps its entries.
        if ( GenericSingleton<LobbyGUIManager>.Instance.marketItemList != null )
        {
            equipMarketItems = GenericSingleton<LobbyGUIManager>.Instance.GetEquipMarketItems();
            usedItem.Clear();
        }
        
        // The duel information, including its random AI id and trophies, is built now and
        // delivered after delay.
        var proxyDuelInfo = CreateProxyDuelInfo(equipMarketItems, gameMode);
        return this.Invoke(() => onSuccess(proxyDuelInfo), delay);
    }

    public Coroutine RequestOpponentMove(Action<UserInputs> onSuccess, ErrorResponse onError)
    {
        // AIInput.FindInstance runs only while no controller is cached.
        if (controller == null)
        {
            controller = AIInput.FindInstance();
        }

        // The move is passed on whenever the AI supplies its input, so no coroutine is returned
        // for the caller to wait on.
        controller.WaitForInput(command => onSuccess(command));
        return null;
    }

    public Coroutine ValidateGameStatus(string boardHash, string nextPlayerId, Scores scores, Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
            // Only nextPlayerId decides the outcome: an empty or null id ends the game and any
            // other id keeps it running. The board hash and scores are not checked.
            var gameContinue = !string.IsNullOrEmpty(nextPlayerId);
            onSuccess(gameContinue);
        }, delay);
    }

    public Coroutine RequestGameResult(Scores scores, Action<GameResult> onSuccess, ErrorResponse onError)
    {
        // The result comes from ixvonoServer, which receives the items used in this duel as well
        // as the scores.
        return ixvonoServer.RequestAutoMatchResult(scores, usedItem, onSuccess, onError);
    }

    public Coroutine CompleteTutorial(TutorialProgress progress, Scores scores, Action<GameResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() => { }, delay);
    }

    public void StopGame()
    {
        // Stops every coroutine this MonoBehaviour is running.
        StopAllCoroutines();
    }

    static DuelInformation CreateProxyDuelInfo(IList<int> equipMarketItems, GameType gameMode)
    {
        return ProxyDuelInformation.SinglePlay(equipMarketItems);
    }

    public Coroutine FindOpponent(IList<int> equipMarketItems, Action<int, bool> onSuccess, ErrorResponse onError)
    {
        // Stored so that RequestDuelInfos can build the duel from these items when the lobby list
        // is not available.
        this.equipMarketItems = equipMarketItems;

        // The caller receives the fixed waiting number and whether TestMatch counts this poll as
        // matched.
        return this.Invoke(() => onSuccess(proxyWaitingNumber, TestMatch()), delay);
    }

    public Coroutine WaitOpponent(int waitingNumber, Action<int, bool, bool> onSuccess, ErrorResponse onError)
    {
        // Same reply as FindOpponent, with a third argument that is always true.
        return this.Invoke(() => onSuccess(proxyWaitingNumber, TestMatch(), true), delay);
    }

    private int waitCount;

    bool TestMatch()
    {
        // With matchCount 2, successive calls return false, false and then true, and waitCount
        // resets to 0 so the next search again needs two misses. With matchCount 0, every call
        // returns true at once.
        if (waitCount >= matchCount)
        {
            waitCount = 0;
            return true;
        }

        waitCount++;
        return false;
    }

    public Coroutine CancelFindOpponent(int waitingNumber, Action<bool> onSuccess, ErrorResponse onError)
    {
        // Resetting waitCount makes a later search count its misses from zero.
        return this.Invoke(() => { waitCount = 0;  onSuccess(waitingNumber == proxyWaitingNumber); }, delay);
    }

    public Coroutine VersionCheck(Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
            // Offline, the version check always passes after delay.
            onSuccess(true);
        }, delay);
    }

	public Coroutine ServerConditionCheck(Action<bool> onSuccess, ErrorResponse onError)
	{
		return this.Invoke(() =>
		{
			// Offline, the server condition check always passes after delay.
			onSuccess(true);
		}, delay);
	}

    public Coroutine RequestId(string guestId, string linkedId, string socialId, Action<RequestIdResult> onSuccess,
		ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
            
        }, delay);
    }

    public Coroutine IdUpdate(int userId, string snsId, bool isChange, Action<bool, string> onSuccess,
        ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
            
        }, delay);
    }

    public Coroutine Login(Action<Dictionary<string, object>> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine ActivateChest(string chestId, Action<ActivateChestResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine OpenChest(string chestId, bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError, bool isTutorial)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine RequestUserData(Action<Dictionary<string, object>> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine LevelupCard(string cardId, int type, int color, Action<CardLevelupResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine EquipCard(int itemType, int equippedPosition, Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine PurchaseMarketItem(int itemType, int amount, Action<PurchaseMarketItemResult> onSuccess, ErrorResponse onError, bool isTutorial = false)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine RequestShopCardList(Action<SpecialDeals> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine PurchaseCard(CardId cardId, int amount, Action<CardPurchaseResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine PurchaseGold(string productId, Action<PurchaseResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine PurchaseGem(string productId, Action<PurchaseResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine UpdateProfile(string kakaoId, Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine RequestFriendsInfo(IList<SnsFriend> friendIds, Action<FriendListResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine GiveCard(int friendId, Action<GiveCardResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine RequestCard(string cardId, Action<int> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
            // Friend card requests fail after delay with CANNOT_ACCESS_TO_SERVER, and only when an
            // onError handler was given.
            if (onError != null)
                {
                    onError(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER));
                }
        }, delay);
    }

    public Coroutine LookupFriendlyMatch(Action<LookupFriendlyMatchResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
                // Friendly-match lookups report the same CANNOT_ACCESS_TO_SERVER error when
                // onError is set.
                if(onError != null)
                {
                    onError(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER));
            }
        }, delay);
    }

    public Coroutine RequestFriendlyMatch(int friendId, int stake, Action<RequestFriendlyMatchResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine WaitFriendlyMatchContact(int friendId, Action<DateTime> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine FriendlyMatchContact(int snsIdOfInvitee, int gameIdOfInviter, FriendlyMatchAcceptStatus acceptStatus, Action<DateTime> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine ReadyFriendlyMatch(IList<int> equippedMarketItems, Action<int, bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine FriendlyMatchOk(IList<int> equippedMarketItems, Action<int> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
                // Friendly-match confirmation ends in CANNOT_ACCESS_TO_SERVER, so the caller gets
                // no waiting number from it.
                onError(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER));
        }, delay);
    }

    public Coroutine WaitFriendlyMatch(int waitingNumber, Action onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine FriendlyMatchCancel(int friendId, Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
                // Cancelling a friendly match reports CANNOT_ACCESS_TO_SERVER instead of a success
                // flag.
                if (onError!=null)
                    onError(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER));
        }, delay);
    }

    public Coroutine QuitUser(Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine SurveyCheck(Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine Survey(List<int> answer, Action<bool> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine InviteFriend(int friendId, Action<InviteFriendResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
                // Friend invites also fail after delay with CANNOT_ACCESS_TO_SERVER.
                onError(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER));
        }, delay);
    }

    #endregion Lobby

    #region PurchaseServer

    public Coroutine RequestPurchaseId(string productId, Action<int> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }

    public Coroutine SendTransaction(InAppPurchaseTransactionHolder.Transaction transaction, Action<PurchaseResult> onSuccess, ErrorResponse onError)
    {
        return this.Invoke(() =>
        {
        }, delay);
    }
    #endregion

    #region NotificationServerInterface

    public Coroutine NotifyTransactionComplete(InAppPurchaseTransactionHolder.Transaction transaction)
    {
        // Notification calls return null and start nothing, so a caller has nothing to yield on.
        return null;
    }

    public Coroutine SendChargingError(int purchaseId, string errorLog, string chargingResult)
    {
        return null;
    }

    public Coroutine RegisterNotificationToken(string oldToken, string newToken)
    {
        return null;
    }
    #endregion

    // 2017-10-26 선물리스트 추가
    #region New Server api

    public Coroutine RequestGift(int userId, Action<GiftResult> onSuccess, ErrorResponse onError)
    {
        // These lobby calls return null at once, with no delay and without calling either
        // callback.
        return null;
    }

    public Coroutine ReceiveGift(int userId, int giftIndex, Action<bool> onSuccess, ErrorResponse onError)
    {
        return null;
    }

    public Coroutine RequestProfile(int userId, Action<Dictionary<string, object>> onSuccess, ErrorResponse onError)
    {
        return null;
    }

    public Coroutine RequestRankList(Action<RankResult> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2017-11-09 광고 보상 상자
    public Coroutine RewardOpen(string duelIdx, bool autoMatch, bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError)
    {
        // Reward chests are the one lobby request forwarded to ixvonoServer instead of being stubbed.
        return ixvonoServer.RewardOpen(duelIdx, autoMatch, useGem, onSuccess, onError);
    }
    // 순위보상
    public Coroutine RankingReward(Action<RankingRewardResult> onSuccess, ErrorResponse onError)
    {
        return null;
    }

    public Coroutine RankingRewardCheck(Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2017-09-28 닉네임 변경
    public Coroutine ChangeNickname(string nickname, Action<bool> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2017-11-28 동시 매칭여부 변경
    public Coroutine ChangeAutoMatch(Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }

    // 2017-11-22 친구 골드 증정
    public Coroutine FriendGoldGive(int friendIdx, Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2017-11-22 친구 골드 수령
    public Coroutine FriendGoldTake(int friendIdx, Action<bool> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2017-11-22 친구 골드 일괄수령
    public Coroutine FriendGoldTakeAll(List<int> friendIdxs, Action<bool> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2017-12-05 친구 초대 카운트
    public Coroutine InviteFriendCount(int inviteCount, Action<bool> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2018-02-01 만드리보상
    public Coroutine AdRewardForMarket(Action<int> onSuccess, ErrorResponse onError)
    {
        // Ad reward requests likewise return null without calling either callback.
        return null;
    }
    // 2018-02-01 상자열기 보상(tapjoy)
    public Coroutine AdRewardForChest(string chestId, Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 2018-02-01 승수트로피 보상(link)
    public Coroutine AdRewardForTrophy(int duelIdx, bool isAutoMatch, Action<int> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    // 기기등록(구글탈퇴)
    public Coroutine DeviceIdInsert(Action<bool> onSuccess, ErrorResponse onError)
    {
        return null;
    }
    #endregion
}

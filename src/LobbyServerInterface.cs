/*
 * Client-side contract for lobby server calls, each started as a Unity coroutine that reports
 * through a typed onSuccess callback or an ErrorResponse. It covers version and server checks,
 * account ids and login, chests, cards, market and shop purchases, matchmaking, friends and
 * friendly matches, gifts, rankings, surveys, gold sharing and ad rewards. Purchase and push-token
 * calls come from the two inherited interfaces, so one implementation serves all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface LobbyServerInterface : PurchaseServerInterface, NotificationServerInterface
{
    Coroutine VersionCheck(Action<bool> onSuccess, ErrorResponse onError);
    Coroutine ServerConditionCheck(Action<bool> onSuccess, ErrorResponse onError);
    Coroutine RequestId(string guestId, string linkedId, string socialId, Action<RequestIdResult> onSuccess, ErrorResponse onError);
    Coroutine IdUpdate(int userId, string socialId, bool isChange, Action<bool, string> onSuccess, ErrorResponse onError);
    Coroutine Login(Action<Dictionary<string, object>> onSuccess, ErrorResponse onError);
    Coroutine ActivateChest(string chestId, Action<ActivateChestResult> onSuccess, ErrorResponse onError);
    /// <summary>
    /// isTutorial is optional and defaults to false; C# inserts that default at each call site, so
    /// callers that omit it pass false.
    /// </summary>
    Coroutine OpenChest(string chestId, bool useGem, Action<OpenChestResult> onSuccess, ErrorResponse onError, bool isTutorial = false);
    Coroutine RequestUserData(Action<Dictionary<string, object>> onSuccess, ErrorResponse onError);
    Coroutine LevelupCard(string cardId, int type, int color, Action<CardLevelupResult> onSuccess, ErrorResponse onError);
    Coroutine EquipCard(int itemType, int equippedPosition, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine PurchaseMarketItem(int itemType, int amount, Action<PurchaseMarketItemResult> onSuccess, ErrorResponse onError, bool isTutorial = false);
    Coroutine RequestShopCardList(Action<SpecialDeals> onSuccess, ErrorResponse onError);
    Coroutine PurchaseCard(CardId cardId, int amount, Action<CardPurchaseResult> onSuccess, ErrorResponse onError);
    Coroutine PurchaseGold(string productId, Action<PurchaseResult> onSuccess, ErrorResponse onError);
    Coroutine PurchaseGem(string productId, Action<PurchaseResult> onSuccess, ErrorResponse onError);
    /// <summary>
    /// FindOpponent reports an int and a bool, and WaitOpponent and CancelFindOpponent identify the
    /// queued search by an int waitingNumber.
    /// </summary>
    Coroutine FindOpponent(IList<int> equippedMarketItems, Action<int, bool> onSuccess, ErrorResponse onError);
    Coroutine WaitOpponent(int waitingNumber, Action<int, bool, bool> onSuccess, ErrorResponse onError);
    Coroutine CancelFindOpponent(int waitingNumber, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine UpdateProfile(string kakaoId, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine RequestFriendsInfo(IList<SnsFriend> friendIds, Action<FriendListResult> onSuccess, ErrorResponse onError);
    Coroutine GiveCard(int friendId, Action<GiveCardResult> onSuccess, ErrorResponse onError);
    Coroutine RequestCard(string cardId, Action<int> onSuccess, ErrorResponse onError);
    Coroutine LookupFriendlyMatch(Action<LookupFriendlyMatchResult> onSuccess, ErrorResponse onError);
    /// <summary>
    /// Takes a friend id and an int stake; the result says whether the request was registered and
    /// whether the opponent is online.
    /// </summary>
    Coroutine RequestFriendlyMatch(int friendId, int stake, Action<RequestFriendlyMatchResult> onSuccess, ErrorResponse onError);
    Coroutine WaitFriendlyMatchContact(int friendId, Action<DateTime> onSuccess, ErrorResponse onError);
    /// <summary>
    /// Identifies the invitee by an SNS-side id and the inviter by a game id, both as ints, and
    /// sends one FriendlyMatchAcceptStatus answer; like WaitFriendlyMatchContact, it reports a
    /// DateTime.
    /// </summary>
    Coroutine FriendlyMatchContact(int snsIdOfInvitee, int gameIdOfInviter, FriendlyMatchAcceptStatus acceptStatus, Action<DateTime> onSuccess, ErrorResponse onError);
    /// <summary>
    /// The error callback is named onFail here, but it has the same ErrorResponse type as the
    /// others.
    /// </summary>
    Coroutine FriendlyMatchCancel(int friendId, Action<bool> onSuccess, ErrorResponse onFail);
    Coroutine ReadyFriendlyMatch(IList<int> equippedMarketItems, Action<int, bool> onSuccess, ErrorResponse onError);
    /// <summary>
    /// FriendlyMatchOk reports one int where ReadyFriendlyMatch reports an int and a bool.
    /// </summary>
    Coroutine FriendlyMatchOk(IList<int> equippedMarketItems, Action<int> onSuccess, ErrorResponse onError);
    /// <summary>
    /// The success callback carries no data, so completion is the only result.
    /// </summary>
    Coroutine WaitFriendlyMatch(int waitingNumber, Action onSuccess, ErrorResponse onError);
    Coroutine QuitUser(Action<bool> onSuccess, ErrorResponse onError);
    Coroutine InviteFriend(int friendId, Action<InviteFriendResult> onSuccess, ErrorResponse onError);
    Coroutine RequestGift(int userId, Action<GiftResult> onSuccess, ErrorResponse onError);
    Coroutine ReceiveGift(int userId, int giftIndex, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine RequestProfile(int userId, Action<Dictionary<string, object>> onSuccess, ErrorResponse onError);
    Coroutine RequestRankList(Action<RankResult> onSuccess, ErrorResponse onError);
    Coroutine RankingReward(Action<RankingRewardResult> onSuccess, ErrorResponse onError);
    Coroutine RankingRewardCheck(Action<int> onSuccess, ErrorResponse onError);
    Coroutine SurveyCheck(Action<bool> onSuccess, ErrorResponse onError);
    Coroutine Survey(List<int> answer, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine ChangeNickname(string nickname, Action<bool> onSuccess, ErrorResponse onError);
    /// <summary>
    /// Giving gold reports an int, while taking gold reports only a bool; FriendGoldTakeAll sends a
    /// list of friend indexes in one call.
    /// </summary>
    Coroutine FriendGoldGive(int friendIdx, Action<int> onSuccess, ErrorResponse onError);
    Coroutine FriendGoldTake(int friendIdx, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine FriendGoldTakeAll(List<int> friendIdxs, Action<bool> onSuccess, ErrorResponse onError);
    Coroutine InviteFriendCount(int inviteCount, Action<bool> onSuccess, ErrorResponse onError);
    /// <summary>
    /// Both ad-reward calls report an int; the chest variant also names the chest by its string id.
    /// </summary>
    Coroutine AdRewardForMarket(Action<int> onSuccess, ErrorResponse onError);
    Coroutine AdRewardForChest(string chestId, Action<int> onSuccess, ErrorResponse onError);
    Coroutine DeviceIdInsert(Action<bool> onSuccess, ErrorResponse onError);
}

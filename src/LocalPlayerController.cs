/*
 * Player-side controller built on the LobbyPlayerInfo data, adding actions that mirror several
 * LobbyServerInterface calls without their callbacks, inventory and chest lookups, data backup and
 * clearing, and gold sharing with friends. Most actions return a Coroutine; gem purchases and
 * pending-purchase processing return a CustomYieldInstruction, which a coroutine can also yield
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface LocalPlayerController : LobbyPlayerInfo
{
    IEnumerator LoadFriends();
    Coroutine PurchaseMarketItem(int itemType, int amount, bool isTutorial = false);
    Coroutine Refresh();
    Coroutine EquipCard(int itemType, int equippedPosition);
    Coroutine LevelupCard(int itemType, int color);
    IndividualCardInfo FindCardFromInventory(CardId cardId);
    bool HasSlot(CardId cardId);
    Coroutine PurchaseCard(CardId cardId, int amount);
    Coroutine PurchaseGolds(MoneyBundle product);
    CustomYieldInstruction PurchaseGems(MoneyBundle product);
    CustomYieldInstruction ProcessPendingPurchases();
    ChestInfo FindChest(string chestId);
    Coroutine OpenChest(string chestId, int requireGems, Action<OpenChestResult> onFinish);
    Coroutine ActivateChest(string chestId);
    bool isLoaded { get; }
    RankingInFriends ranking { get; }
    BeforePlayerInfo beforeData { get; }
    void DataBackup();
    void BackupDataClear();
    void ChestPushRefesh();
    string aiNickname { get; set; }
    void Clear();
    void ChangeNickname(string nickname);
    Coroutine GiveGold(GameFriend friend);
    Coroutine TakeGold(GameFriend friend);
    Coroutine TakeGoldAll(List<int> friendsList);
    Coroutine InviteFriendCount(int inviteCount);
    /// <summary>
    /// Both static members read PassiveSingleton&lt;LocalPlayerController&gt;, so callers reach the
    /// shared instance through the interface name alone.
    /// </summary>
    static LocalPlayerController Instance => PassiveSingleton<LocalPlayerController>.Instance;
    static bool hasInstance => PassiveSingleton<LocalPlayerController>.hasInstance;
}

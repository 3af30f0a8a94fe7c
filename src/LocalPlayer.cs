/*
 * Keeps the signed-in player's lobby state in memory and keeps it in step with the lobby server:
 * balances, cards, market items, chest slots, friends and statistics. A full refresh parses the
 * server's user-data dictionary in FromJsonObject, and the per-action requests apply only the
 * changed fields in their callbacks. Most of those callbacks route balance changes through
 * UpdatePurchaseResult, then play a sound or refresh the lobby GUI. Chest lists are padded with
 * null entries to fixed slot counts, and opened chests are nulled in place, so slot positions stay
 * stable. Local chest notifications are rebuilt from those lists after every full load and after
 * activating a reward chest.
 */
using StaticData;
using UnityEngine;
using LocalNotification.Android;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One instance acts as both the controller and the read-only lobby view, exposed through the
/// PassiveSingleton base; the Impl lists are mutable internally and are handed out through
/// adapters.
/// </summary>
public class LocalPlayer : PassiveSingleton<LocalPlayerController>, LocalPlayerController, LobbyPlayerInfo {
    public int id { get; private set; }
    public RankingInFriends ranking { get; private set; }
    public BeforePlayerInfo beforeData { get; private set; }
    public string aiNickname { get; set; }

    /// <summary>
    /// Stays null until the first successful FromJsonObject, which is what isLoaded reports.
    /// </summary>
    CombatInfoImpl combatInfo;

    /// <summary>
    /// Gems are tracked as two balances because the server reports them separately; the public gems
    /// property sums them.
    /// </summary>
    int freeGems;
    int cashGems;

    string kakaoId;
    string socialId;

    /// <summary>
    /// These lists stay null until the first load, after which they are padded to 3 free, 4 reward
    /// and 1 block slots, with null marking an empty slot.
    /// </summary>
    IList<FreeChestInfoImpl> freeChests;
    IList<RewardChestInfoImpl> rewardChests;
    IList<BlockChestInfoImpl> blockChests;

    /// <summary>
    /// Calling Create again while an instance exists does nothing, so a second user id is ignored
    /// rather than replacing the player.
    /// </summary>
    public static void Create(int userId)
    {
        if(hasInstance)
        {
            return;
        }
        new LocalPlayer(userId);
    }

    /// <summary>
    /// Subscribes to the SNS login and logout events before calling OnSnsLogin once, so the current
    /// login state is applied immediately as well as on later logins; logout is wired to Dispose.
    /// </summary>
    LocalPlayer(int userId)
    {
        this.id = userId;
        GameServerManager.snsServer.onLogin += OnSnsLogin;
        GameServerManager.snsServer.onLogout += Dispose;
        this.availableGiveCount = 0;
        this.ranking = new RankingInFriends();
        OnSnsLogin();
    }

    /// <summary>
    /// An authenticated SNS session clears the stored last-login id; otherwise the linked id is
    /// written only when it differs from the stored one, which avoids a redundant write.
    /// </summary>
    void SaveGuestId(string linkedId)
    {
        if (sns.IsAuthenticated())
        {
            LocalPropertyManager.SetLastLoginId(null);
        }
        else if (linkedId != LocalPropertyManager.GetLastLoginId())
        {
            LocalPropertyManager.SetLastLoginId(linkedId);
        }
    }

    protected override LocalPlayerController passiveInstance
    {
        get { return this; }
    }

    /// <summary>
    /// True only after the first FromJsonObject call with non-null data, because that call always
    /// creates combatInfo when it is still null.
    /// </summary>
    public bool isLoaded { get { return this.combatInfo != null; } }

    public static LobbyPlayerInfo Lobby
    {
        get
        {
            return Instance;
        }
    }

    SnsServerInterface sns
    {
        get { return GameServerManager.snsServer; }
    }

    public CombatInfo combat { get { return this.combatInfo; } }

    public UserStatisticsInfo statistics { get; private set; }

    /// <summary>
    /// For example, 30 free gems plus 20 cash gems report 50.
    /// </summary>
    public int gems { get { return this.freeGems + this.cashGems; } }
    public int golds { get; private set; }

    public string nickName
    {
       get { return this.nicknameData; }
    }
    public string nicknameData { get; private set; }
    /// <summary>
    /// Returns null instead of the SNS URL while no SNS session is authenticated.
    /// </summary>
    public string profileImageUrl
    {
        get
        {
            if (!this.sns.IsAuthenticated())
            {
                return null;
            }
            return this.sns.profileImageUrl;
        }
    }

    /// <summary>
    /// Each explicit interface property wraps an internal Impl list in an adapter typed as the
    /// public info interface, so callers of LobbyPlayerInfo never see the concrete Impl types.
    /// </summary>
    IList<MarketItemInfo> LobbyPlayerInfo.marketItems { get { return ListAdapter<MarketItemInfo, MarketItemInfoImpl>.Adapt(this.marketItems); } }
    /// <summary>
    /// Seeded with three placeholder entries; server data is merged into them by type instead of
    /// replacing the list.
    /// </summary>
    IList<MarketItemInfoImpl> marketItems = new List<MarketItemInfoImpl>() {
        new MarketItemInfoImpl((int)MarketType.Bomb_item_2),
        new MarketItemInfoImpl((int)MarketType.Cut_Off),
        new MarketItemInfoImpl((int)MarketType.Growth),
    };

    IList<CardItemInfo> LobbyPlayerInfo.cardItems { get { return ListAdapter<CardItemInfo, CardItemInfoImpl>.Adapt(this.cardItems); } }
    IList<CardItemInfoImpl> cardItems = new List<CardItemInfoImpl>();

    IList<FreeChestInfo> LobbyPlayerInfo.freeChests { get { return ListAdapter<FreeChestInfo, FreeChestInfoImpl>.Adapt(this.freeChests); } }
    IList<RewardChestInfo> LobbyPlayerInfo.rewardChests { get { return ListAdapter<RewardChestInfo, RewardChestInfoImpl>.Adapt(this.rewardChests); } }
    IList<BlockChestInfo> LobbyPlayerInfo.blockChests { get { return ListAdapter<BlockChestInfo, BlockChestInfoImpl>.Adapt(this.blockChests); } }

    public IList<SnsFriend> friends { get; private set; }

    public CardRequest requestCard { get; private set; }


    public List<int> adCount { get; private set; }

    public TutorialProgress tutorialProgress { get; set; }

    public int availableGiveCount { get; private set; }

    /// <summary>
    /// Issues the full user-data request; FromJsonObject handles the reply and OnError reports
    /// failures.
    /// </summary>
    public Coroutine Refresh()
    {
        return GameServerManager.lobbyServer.RequestUserData(FromJsonObject, OnError);
    }

    /// <summary>
    /// Changes only the local value; nothing here sends the new nickname to the server.
    /// </summary>
    public void ChangeNickname(string nickname)
    {
        nicknameData = nickname;
    }

    /// <summary>
    /// Builds a BeforePlayerInfo from the current state. It is called before purchases and
    /// level-ups so that beforeData reflects the values in place when the request was made.
    /// </summary>
    public void DataBackup()
    {
        beforeData = new BeforePlayerInfo(this);
    }

    public void BackupDataClear()
    {
        beforeData = null;
    }

    /// <summary>
    /// A null payload reports an error and returns before any field is touched, so the previous
    /// state survives a failed load.
    /// </summary>
    void FromJsonObject(Dictionary<string, object> rawData)
    {
        if (rawData == null)
        {
            LobbyError.CannotReceiveUserData();
            return;
        }
        var id = MiniJSON.JsonUtil.GetIntValue(rawData, "user_idx");
        this.nicknameData = MiniJSON.JsonUtil.GetStringValue(rawData, "nickname", string.Empty);

        // Falls back to the device clock when server_time is missing, and pushes the result into
        // the shared ServerClock used for chest timers.
        var now = MiniJSON.JsonUtil.GetTimeValue(rawData, "server_time", DateTime.Now);
        SingletonWithoutMono<ServerClock>.Instance.now = now;

        var currency = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "currency");
        // Balances change only when a currency node is present; a reply without it keeps the old
        // golds and gems.
        if (currency != null)
        {
            this.golds = MiniJSON.JsonUtil.GetIntValue(currency, "gold", 0);
            this.cashGems = MiniJSON.JsonUtil.GetIntValue(currency, "cash_gem", 0);
            this.freeGems = MiniJSON.JsonUtil.GetIntValue(currency, "free_gem", 0);
        }
        var combat = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "combat");
        // Combat info is rebuilt when the node is present; on the first load it is also created
        // from a null node so that combat and isLoaded are never left null after a load.
        if((this.combatInfo == null) || (combat != null))
        {
            this.combatInfo = new CombatInfoImpl(combat);
        }
        var item = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "item");
        if (item != null)
        {
            // Market items are merged by type: a matching entry is updated in place and an unknown
            // type is appended, so entries are never removed by a refresh.
            var marketItems = MiniJSON.JsonUtil.GetJsonNode<List<object>>(item, "market_item");
            if (marketItems != null)
            {
                foreach (var marketItem in marketItems)
                {
                    var converted = MarketItemInfoImpl.Convert(marketItem);
                    var found = this.marketItems.Find(((existing) =>
                    {
                        return existing.type == converted.type;
                    }));
                    if (found != null)
                    {
                        found.Update(converted);
                    }
                    else
                    {
                        this.marketItems.Add(converted);
                    }
                }
            }
            var cardItems = MiniJSON.JsonUtil.GetJsonNode<List<object>>(item, "card_item");
            // Card items, unlike market items, are replaced wholesale: entries that fail to
            // convert to null are dropped and the rest are sorted with CardItemInfoImpl.Sort.
            if (cardItems != null)
            {
                var casted = cardItems.ConvertAll<CardItemInfoImpl>(CardItemInfoImpl.Convert);
                casted.RemoveAll((card) => { return (card == null); });
                casted.Sort(CardItemInfoImpl.Sort);
                this.cardItems = casted;
            }
        }
        var chest = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "chest");
        if (chest != null)
        {
            // A missing free_chest or reward_chest array keeps the previous list. The block chest
            // slot is always rebuilt as a single-element array whenever a chest node exists.
            var freeChest = MiniJSON.JsonUtil.GetJsonNode<List<object>>(chest, "free_chest");
            if (freeChest != null)
            {
                this.freeChests = freeChest.ConvertAll<FreeChestInfoImpl>(FreeChestInfoImpl.Convert);
            }
            var rewardChest = MiniJSON.JsonUtil.GetJsonNode<List<object>>(chest, "reward_chest");
            if (rewardChest != null)
            {
                this.rewardChests = rewardChest.ConvertAll<RewardChestInfoImpl>(RewardChestInfoImpl.Convert);
            }
            var blockChest = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(chest, "block_chest");
            this.blockChests = new BlockChestInfoImpl[] { BlockChestInfoImpl.Convert(blockChest), };
        }
        if(this.freeChests == null)
        {
            this.freeChests = new List<FreeChestInfoImpl>();
        }
        // Pads to fixed slot counts so the UI can index slots directly; for example, a reply with
        // one free chest yields [chest, null, null].
        while(this.freeChests.Count < 3)
        {
            this.freeChests.Add(null); 
        }
        if (this.rewardChests == null)
        {
            this.rewardChests = new List<RewardChestInfoImpl>();
        }
        while (this.rewardChests.Count < 4)
        {
            this.rewardChests.Add(null);
        }
        if (this.blockChests == null)
        {
            this.blockChests = new List<BlockChestInfoImpl>();
        }
        // When the array above was built it already holds one element and this loop adds nothing;
        // it fills only a freshly created empty list.
        while (this.blockChests.Count < 1)
        {
            this.blockChests.Add(null);
        }

        var statistic = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "statistic");
        this.statistics = new UserStatisticsInfoImpl(statistic);
        this.tutorialProgress = (TutorialProgress)MiniJSON.JsonUtil.GetIntValue(rawData, "tutorial_progress", 0);
        this.socialId = MiniJSON.JsonUtil.GetStringValue(rawData, "social_id");

        var requestCard = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(rawData, "request_card");
        this.requestCard = CardRequestImpl.Parse(requestCard);

        var adCountJson = MiniJSON.JsonUtil.GetJsonNode<List<object>>(rawData, "ad_count");
        List<int> tempAdCount = new List<int>();
        // Each entry is parsed from its string form, and int.TryParse leaves 0 when parsing fails,
        // so "3" becomes 3 and a non-numeric entry becomes 0.
        for (int i = 0; i < adCountJson.Count; i++)
        {
            int tempValue;
            int.TryParse(adCountJson[i].ToString(), out tempValue);
            tempAdCount.Add(tempValue);
        }
        this.adCount = tempAdCount;

        // Achievement and leaderboard values are reported only after statistics, balances and
        // combat have all been assigned above.
        GPGSAchievement.Instance.GPGSAchievementCheck(AchievementType.PLAY_GAME_COUNT, this.statistics.record);
        GPGSAchievement.Instance.GPGSAchievementCheck(AchievementType.GAME_WIN_COUNT, this.statistics.victories);
        GPGSAchievement.Instance.GPGSAchievementCheck(AchievementType.TAKE_GOLD_AMOUNT, this.golds);
        GPGSAchievement.Instance.GPGSAchievementCheck(AchievementType.TAKE_GEM_AMOUNT, this.gems);
        GPGSAchievement.Instance.GPGSLeaderBorad(this.combat.trophies);

        // Runs last so that notifications are scheduled from the already padded chest lists.
        ChestPushRefesh();
    }

    /// <summary>
    /// Cancels every pending notification first, so that rescheduling can reuse ids from 0 without
    /// stale timers remaining.
    /// </summary>
    public void ChestPushRefesh()
    {
        Manager.CancelAll();
        if (LocalPropertyManager.IsAvailablePushMsg())
        {
            // Ids increase across both loops, so two waiting free chests and one activated reward
            // chest get ids 0, 1 and 2; null slots and chests that are already ready take no id.
            int idx = 0;
            foreach (var item in this.freeChests)
            {
                if (item != null)
                {
                    if (item.timeToEarn > TimeSpan.Zero)
                    {
                        Manager.SendNotification(idx, item.timeToEarn, Localization.Get("FreeChestPushTitle"), Localization.Get("FreeChestPushText"));
                        idx++;
                    }
                }
            }

            foreach(var item in rewardChests)
            {
                if(item != null)
                {
                    // A reward chest counts down only after it has been activated, so inactive
                    // chests get no notification even if they have an open time.
                    if (item.isActivated && item.timeToOpen > TimeSpan.Zero)
                    {
                        Manager.SendNotification(idx, item.timeToOpen, Localization.Get("RewardChestPushTitle"), Localization.Get("RewardChestPushText"));
                        idx++;
                    }
                }
            }
        }
    }



    /// <summary>
    /// Takes the snapshot before the request, so beforeData holds the pre-purchase state when the
    /// callback runs.
    /// </summary>
    public Coroutine PurchaseMarketItem(int itemType, int amount, bool isTutorial = false)
    {
        DataBackup();
        return GameServerManager.lobbyServer.PurchaseMarketItem(itemType, amount, (result) =>
        {
            if (!UpdatePurchaseResult(result))
            {
                LobbyError.PurchaseFailed();
                return;
            }
            // The callback applies the new balances first, then updates the matching market item
            // by type. An unknown type is added from the result and returns before the success
            // sound plays.
            var marketItem = this.marketItems.Find((item) =>
            {
                return (item.type == itemType);
            });
            if (marketItem == null)
            {
                marketItem = new MarketItemInfoImpl(result);
                marketItems.Add(marketItem);
                return;
            }
            else
            {
                marketItem.Update(result);
            }
            GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.purchaseSuccess);
        }, OnError, isTutorial);
    }

    /// <summary>
    /// Returns null for an invalid id or an unowned card type; otherwise indexes the per-type
    /// inventory by color.
    /// </summary>
    public IndividualCardInfo FindCardFromInventory(CardId cardId)
    {
        if(!cardId.isValid)
        {
            return null;
        }
        var cardByType = FindCardItem(cardId.type);
        if(cardByType == null)
        {
            return null;
        }
        return cardByType[cardId.color];
    }

    public Coroutine EquipCard(int itemType, int equippedPosition)
    {
        // On success, whichever card currently occupies the target position is unequipped with -1
        // before the new card is placed there, so no position ends up holding two cards.
        return GameServerManager.lobbyServer.EquipCard(itemType, equippedPosition, (isSuccess) =>
        {
            if(!isSuccess)
            {
                return;
            }
            var found = cardItems.Find((item) =>
            {
                return item.equippedPosition == equippedPosition;
            });
            if(found != null)
            {
                found.Equip(-1);
            }
            var aloneCard = FindCardItem(itemType);
            // If the requested type is not owned, the position remains empty after the previous
            // card has been unequipped.
            if (aloneCard == null)
            {
                return;
            }
            aloneCard.Equip(equippedPosition);
            GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.equipCard);
        }, OnError);
    }

    /// <summary>
    /// Returns the first card inventory whose type matches, or null when none does.
    /// </summary>
    CardItemInfoImpl FindCardItem(int itemType)
    {
        var items = cardItems.Find((item) =>
        {
            return (item.type == itemType);
        });
        if (items == null)
        {
            return null;
        }
        return items;
    }

    /// <summary>
    /// Returns null without contacting the server when the type is not owned or the colored card
    /// has no id.
    /// </summary>
    public Coroutine LevelupCard(int itemType, int color)
    {
        var inventory = FindCardItem(itemType);
        if (inventory == null)
        {
            return null;
        }
        var card = inventory[color];
        if (string.IsNullOrEmpty(card.id))
        {
            return null;
        }
        // On success the card's level, the player's level and experience, and the GUI are all
        // updated from the same result object.
        Action<CardLevelupResult> onRefresh = (result) =>
        {
            if (!UpdatePurchaseResult(result))
            {
                LobbyError.CardLevelupFailed();
                return;
            }
            card.Levelup(result);
            combatInfo.ChangeLevelExp(result.userLevel, result.userExp);
            GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.cardLevelupSuccess);
            GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        };

        // Taken just before the request, so beforeData describes the card and balances prior to
        // the level-up.
        DataBackup();
        return GameServerManager.lobbyServer.LevelupCard(card.id, itemType, color, onRefresh, OnError);
    }

    /// <summary>
    /// Returns false on a failed result without touching any balance. A negative value in the
    /// result means "unchanged": for example, golds -1 keeps the current golds while cashGems 40
    /// replaces the cash balance.
    /// </summary>
    bool UpdatePurchaseResult(PurchaseResult result)
    {
        if (!result.isSuccess)
        {
            return false;
        }
        if(0 <= result.golds)
        {
            golds = result.golds;
        }
        if (0 <= result.cashGems)
        {
            cashGems = result.cashGems;
        }
        if (0 <= result.freeGems)
        {
            freeGems = result.freeGems;
        }
        return true;
    }

    /// <summary>
    /// Merges an increment into the existing inventory of the same type, or converts it into a new
    /// entry when the type is not yet owned.
    /// </summary>
    public void AddItems(CardItemInfo item)
    {
        if (this.cardItems == null)
        {
            return;
        }
        var found = FindCardItem(item.type);
        if (found != null)
        {
            found.Add(item);
        }
        else
        {
            this.cardItems.Add(CardItemInfoImpl.Convert(item));
        }
    }

    /// <summary>
    /// Works on any chest list; null padding slots never match.
    /// </summary>
    public static T FindChest<T>(string chestId, IList<T> chests)
        where T : ChestInfo
    {
        return chests.Find(SearchById<T>(chestId));
    }

    static Predicate<T> SearchById<T>(string chestId)
        where T : ChestInfo
    {
        // The is-test is false for a null element, which is how the null slots in padded chest
        // lists are skipped.
        return ((chest) =>
        {
            if(!(chest is ChestInfo))
            {
                return false;
            }
            return chest.id == chestId;

        });
    }

    /// <summary>
    /// Searches reward chests, then block chests, then free chests, and finally the shop's chest
    /// list; the first hit wins and null means the id is found in none of them.
    /// </summary>
    public ChestInfo FindChest(string chestId)
    {
        ChestInfo result = (ChestInfo)FindChest<RewardChestInfoImpl>(chestId, this.rewardChests)
            ?? (ChestInfo)FindChest<BlockChestInfoImpl>(chestId, this.blockChests)
            ?? (ChestInfo)FindChest<FreeChestInfoImpl>(chestId, this.freeChests)
            ?? FindChest<ShopSaleList.ShopChest>(chestId, ShopSaleList.chests);
        return result;
    }

    /// <summary>
    /// Only reward chests can be activated; any other id returns null without a request.
    /// </summary>
    public Coroutine ActivateChest(string chestId)
    {
        var targetChest = FindChest<RewardChestInfoImpl>(chestId, this.rewardChests);
        if (targetChest == null)
        {
            return null;
        }
        // The server's clock and open time are applied before rescheduling notifications, so the
        // new countdown is included.
        Action<ActivateChestResult> onRefresh = (result) =>
        {
            SingletonWithoutMono<ServerClock>.Instance.now = result.serverTime;
            targetChest.openAt = result.openAt;
            targetChest.isActivated = true;
            ChestPushRefesh();
        };

        return GameServerManager.lobbyServer.ActivateChest(chestId, onRefresh, OnError);
    }

    /// <summary>
    /// A positive gem requirement is sent as a flag rather than as an amount. The tutorial chest
    /// type adds the extra final argument.
    /// </summary>
    public Coroutine OpenChest(string chestId, int requireGems, Action<OpenChestResult> onFinish)
    {
        if (Instance.FindChest(chestId).type == ChestType.Tutorial_Step1)
        {
            // Delegate combination invokes OnOpenChest before onFinish, so the caller's handler
            // sees the balances and slot changes already applied.
            return GameServerManager.lobbyServer.OpenChest(chestId, (requireGems > 0), (OnOpenChest + onFinish), OnError, true);
        }
        return GameServerManager.lobbyServer.OpenChest(chestId, (requireGems > 0), (OnOpenChest + onFinish), OnError);
    }

    void OnOpenChest(OpenChestResult result)
    {
        if (!UpdatePurchaseResult(result))
        {
            LobbyError.FailedToOpenChest();
            return;
        }
        var whatOpen = string.Concat("rewards from chest ", result.id,
            "\ngolds : ", result.rewardGolds, "\ngems : ", result.rewardGems,
            "\ncards : \n\t", result.rewardCards.Join("\n\t"),
            "\nslots : ", result.rewardSlots.Join());
        // The current balance is set from the result first, then the chest's gold reward is added
        // on top of it.
        this.golds += result.rewardGolds;
        if (result.rewardCards != null)
        {
            foreach (var card in result.rewardCards)
            {
                var cardItem = new CardIncrements(card.Key, card.Value);
                AddItems(cardItem);
            }
        }

        if (result.rewardSlots != null)
        {
            IList<KeyValuePair<CardId, int>> rewardSlots = result.rewardSlots;
            // Slots the player lacks are added as zero-count entries. Slots already owned are
            // rewritten to count 0 in the result's own list, which onFinish then receives.
            for (int i = 0; i < rewardSlots.Count; i++)
            {
                var slot = rewardSlots[i];
                CardId slotCardId = slot.Key;
                if (!HasSlot(slotCardId))
                {
                    var slotItem = new CardIncrements(slotCardId, 0);
                    AddItems(slotItem);
                    /*
                     * keep the slot;
                     */
                }
                else
                {
                    /* destroy the slot;
                     */
                    rewardSlots[i] = new KeyValuePair<CardId, int>(slotCardId, 0);
                }
            }
        }

        // Removal happens only on success, after the rewards have been applied.
        RemoveChest(result.id);
    }

    /// <summary>
    /// False when the card type is not owned or the colored card entry is null.
    /// </summary>
    public bool HasSlot(CardId cardId)
    {
        var cardItem = this.cardItems.Find((item) =>
        {
            return (item.type == cardId.type);
        });
        if(cardItem == null)
        {
            return false;
        }
        var card = cardItem[cardId.color];
        if(card == null)
        {
            return false;
        }
        return card.hasSlot;
    }

    /// <summary>
    /// Free and reward chests are nulled in place, keeping their slot positions. A block chest is
    /// instead marked as opened and stays in its slot.
    /// </summary>
    void RemoveChest(string chestId)
    {
        if (RemoveChest<FreeChestInfoImpl>(chestId, freeChests)) { return; }
        if (RemoveChest<RewardChestInfoImpl>(chestId, rewardChests)) { return; }

        var blockChest = FindChest<BlockChestInfoImpl>(chestId, blockChests);
        if (blockChest != null)
        {
            blockChest.isOpened = true;
            return;
        }
    }

    /// <summary>
    /// Replaces the match with default(T), which is null for these chest classes, instead of
    /// removing it, so list counts and slot indexes never shrink.
    /// </summary>
    bool RemoveChest<T>(string chestId, IList<T> chests)
        where T : ChestInfo
    {
        var index = chests.FindIndex(SearchById<T>(chestId));
        if (index >= 0)
        {
            chests[index] = default(T);
            return true;
        }
        return false;
    }

    public Coroutine PurchaseCard(CardId cardId, int amount)
    {
        return GameServerManager.lobbyServer.PurchaseCard(cardId, amount, OnCardPurchase, OnError);
    }

    void OnCardPurchase(CardPurchaseResult result)
    {
        // Unlike the other purchases, the snapshot is taken when the response arrives rather than
        // before the request.
        DataBackup();
        if (!UpdatePurchaseResult(result))
        {
            LobbyError.PurchaseFailed();
            return;
        }
        // SpecialDealList decides how many copies the purchase grants, and more than one copy
        // selects the "all cards" sound.
        var howManyItems = SingletonWithoutMono<SpecialDealList>.Instance.OnPurchaseCard(result);
        var cardItem = new CardIncrements(result.id, howManyItems);
        AddItems(cardItem);

        GenericSingleton<LobbyGUIManager>.Instance.Refresh();
        if (howManyItems > 1)
        {
            GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.purchaseAllCards);
        }
        else
        {
            GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.purchaseACard);
        }
    }

    public Coroutine PurchaseGolds(MoneyBundle product)
    {
        DataBackup();
        return GameServerManager.lobbyServer.PurchaseGold(product.id,
            (result) =>
            {
                OnPurchaseMoney("Golds", product.amount, result);
            }, OnError);
    }

    /// <summary>
    /// Returns null when the purchase could not be started; otherwise callers can yield on
    /// waitUntilFinish until the store flow ends.
    /// </summary>
    public CustomYieldInstruction PurchaseGems(MoneyBundle product)
    {
        DataBackup();
        var ret = GenericSingleton<InAppPurchaseManager>.Instance.PurchaseProduct(product.id, OnPurchaseMoney);
        if(!ret)
        {
            return null;
        }
        return GenericSingleton<InAppPurchaseManager>.Instance.waitUntilFinish;
    }
    /// <summary>
    /// Completes purchases left pending by the store through the same balance handler as new
    /// purchases, with the same null-or-wait return convention.
    /// </summary>
    public CustomYieldInstruction ProcessPendingPurchases()
    {
        var ret = GenericSingleton<InAppPurchaseManager>.Instance.ProcessPendingPurchases(OnPurchaseMoney);
        if (!ret)
        {
            return null;
        }
        return GenericSingleton<InAppPurchaseManager>.Instance.waitUntilFinish;
    }
    /// <summary>
    /// This overload applies balances and plays the success sound even when the result reports
    /// failure, because the return value of UpdatePurchaseResult is ignored.
    /// </summary>
    private void OnPurchaseMoney(PurchaseResult result)
    {
        UpdatePurchaseResult(result);
        GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.purchaseSuccess);
        GenericSingleton<LobbyGUIManager>.Instance.Refresh();
    }
    /// <summary>
    /// This overload is used for gold bundles and reports PurchaseFailed when the result is
    /// unsuccessful.
    /// </summary>
    void OnPurchaseMoney(string productNameKey, int productAmount, PurchaseResult result)
    {
        if (!UpdatePurchaseResult(result))
        {
            LobbyError.PurchaseFailed();
            return;
        }
        var productName = Localization.Get(productNameKey);

        GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.purchaseSuccess);
        GenericSingleton<LobbyGUIManager>.Instance.Refresh();
    }

    void OnSnsLogin()
    {
        // The friend list is cleared on every login event so that friends from a previous account
        // are never shown.
        this.friends = null;
        if (!sns.IsAuthenticated()) { return; }

        var duplicated = (this.socialId != sns.userId);
        if (!duplicated)
        {
            return;
        }
    }

    /// <summary>
    /// Coroutine wrapper: it clears friends and stops when not authenticated, and otherwise waits
    /// on the server request.
    /// </summary>
    public IEnumerator LoadFriends()
    {
        if (!this.sns.IsAuthenticated())
        {
            this.friends = null;
            yield break;
        }
        yield return LoadFriendsAux();
    }

    public Coroutine LoadFriendsAux()
    {
        if (!this.sns.IsAuthenticated())
        {
            this.friends = null;
            return null;
        }
        // When the SNS layer has no friend list yet, nothing is requested and the current friends
        // value is kept.
        if (this.sns.friends != null)
        {
            return GameServerManager.lobbyServer.RequestFriendsInfo(this.sns.friends, OnLoadFriends, OnError);
        }
        return null;
    }

    void OnLoadFriends(FriendListResult result)
    {
        // A null result still yields an empty list and a give count of 0, so friends is non-null
        // after a reply.
        List<SnsFriend> rows = new List<SnsFriend>();

        if (result == null)
        {
            this.availableGiveCount = 0;
            
        }
        else
        {
            this.availableGiveCount = result.availableGiveCount;
            if (result.friends != null)
            {
                // Sorts the server's list in place in descending order of trophies; friends with
                // 250 and 100 trophies end up in that order.
                result.friends.Sort((left, right) => (right.trophies - left.trophies));
                foreach (var friend in result.friends)
                {
                    rows.Add(friend);
                }
            }
        }
        this.friends = rows;
    }

    public Coroutine GiveGold(GameFriend friend)
    {
        return GameServerManager.lobbyServer.FriendGoldGive(friend.userIdx,
            (result) =>
            {
                // The server signals a successful gold gift with the integer 1; any other value
                // leaves the friend's donation flag unchanged.
                if (result == 1)
                {
                    friend.goldDonation = true;
                    GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.clangor);
                }
                else
                {
                    // SendGold was Failure
                }
            }, OnError);
    }

    public Coroutine TakeGold(GameFriend friend)
    {
        return GameServerManager.lobbyServer.FriendGoldTake(friend.userIdx,
        (result) =>
        {
            // On success the friend is marked so that the gold cannot be taken from them again.
            if (result)
            {
                friend.giveYet = true;
                GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.clangor);
                DataBackup();

            }
            else
            {
                // TakeGold was Failure
            }
        }, OnError);
    }

    public Coroutine TakeGoldAll(List<int> friendsList)
    {
        DataBackup();
        // A single request covers every listed user index, so the caller gets one success flag for
        // the whole batch.
        return GameServerManager.lobbyServer.FriendGoldTakeAll(friendsList,
        (result) =>
        {
            if (result)
            {
                GenericSingleton<SoundManager>.Instance.PlaySoundEffect(SoundArchive.Instance.clangor);
                DataBackup();

            }
            else
            {
                // TakeGold was Failure
            }
        }, OnError);
    }

    public Coroutine InviteFriendCount(int inviteCount)
    {
        // No success handler is passed, so only errors are acted upon.
        return GameServerManager.lobbyServer.InviteFriendCount(inviteCount, null, OnError);
    }


    /// <summary>
    /// Shared error callback for every server request in this class; it forwards the error to
    /// LobbyError.
    /// </summary>
    public static void OnError(GameServerError error)
    {
        LobbyError.ErrorFromServer(error);
    }


    /// <summary>
    /// Same teardown that the SNS logout event triggers.
    /// </summary>
    public void Clear()
    {
        Dispose();
    }
}

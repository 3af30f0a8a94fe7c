/*
 * Read-only view of the lobby player: identity, currencies, combat and statistics, owned market
 * and card items, three kinds of chest, friends, pending card request, tutorial step, remaining
 * give count and ad counters.
 */
using System.Collections.Generic;

public interface LobbyPlayerInfo
{
    int id { get; }
    string nickName { get; }
    string profileImageUrl { get; }
    int golds { get; }
    int gems { get; }
    CombatInfo combat { get; }
    UserStatisticsInfo statistics { get; }
    IList<MarketItemInfo> marketItems { get; }
    IList<CardItemInfo> cardItems { get; }
    IList<FreeChestInfo> freeChests { get; }
    IList<RewardChestInfo> rewardChests { get; }
    IList<BlockChestInfo> blockChests { get; }
    IList<SnsFriend> friends { get; }
    CardRequest requestCard { get; }
    TutorialProgress tutorialProgress { get; }
    int availableGiveCount { get; }
    List<int> adCount { get; }
}

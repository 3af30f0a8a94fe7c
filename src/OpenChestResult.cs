/*
 * Chest-opening outcome: purchase success and balances, plus reward golds, gems, and card and slot
 * amounts keyed by CardId.
 */
using System.Collections.Generic;

public interface OpenChestResult : PurchaseResult, RawCurrencyInfo
{
    string id { get; }
    int rewardGolds { get; }
    int rewardGems { get; }
    IList<KeyValuePair<CardId, int>> rewardSlots { get; }
    IList<KeyValuePair<CardId, int>> rewardCards { get; }
}

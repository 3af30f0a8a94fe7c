/*
 * Builds the DuelInformation for offline duels against an AI. SinglePlay and PracticePlay gather
 * the player's equipped items from lobby data, pick a random AI id and generate the AI's item list
 * from the arena id. GetAiItemList chooses item types and a level range for each arena, and
 * AiItemCreate writes them as JSON text with random levels. MiniJSON then parses that text into
 * the object list DuelInformation receives. Nothing is kept between calls: every result depends on
 * LocalPlayerController, LocalPlayer.Lobby and UnityEngine.Random at the time of the call.
 */
using MiniJSON;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public static class ProxyDuelInformation
{
    public static DuelInformation SinglePlay(IList<int> equipMarketItems)
    {
        var playerId = LocalPlayerController.Instance.id;
        // Integer Random.Range excludes its upper bound, so the AI id falls between 0 and 99999998
        // and is drawn anew on each call.
        var aiPlayerId = UnityEngine.Random.Range(0, 99999999);
        var items = GetEquipItemsList(equipMarketItems);

        // The AI's trophies land from 50 below to 49 above the player's, because the integer upper
        // bound is exclusive. A player with 30 trophies and a roll of -45 gives -15, which the
        // check below raises to 0.
        var aiTrophies = LocalPlayerController.Instance.combat.trophies + UnityEngine.Random.Range(-50, 50);
        if (aiTrophies < 0)
        {
            aiTrophies = 0;
        }

        // The duel index is read from the "duel_idx" preference and is 0 when none is saved. The
        // arena id sets both the duel's arena and the AI's items.
        return new DuelInformation(
            PlayerPrefs.GetInt("duel_idx", 0),
            playerId,
            aiPlayerId,
            LocalPlayerController.Instance.aiNickname,
            aiTrophies, 
            aiPlayerId, 
            playerId, GameType.SpreadColor, LocalPlayerController.Instance.combat.arenaId,
            GetAiItemList(LocalPlayerController.Instance.combat.arenaId),
            items);
    }

    public static DuelInformation PracticePlay()
    {
        var playerId = LocalPlayerController.Instance.id;
        var aiPlayerId = UnityEngine.Random.Range(0, 99999999);

        // Practice uses this fixed list of item types instead of the player's choice.
        // GetEquipItemsList still keeps only the lobby market items whose type is listed here,
        // plus the equipped cards.
        var items = new List<int> { 1100001, 1100002, 1100011, 1100012, 1100024, 1100025};
        var equippedItems = GetEquipItemsList(items);

        // Practice duels use index 0, a localized nickname and 0 AI trophies.
        return new DuelInformation(0, playerId, aiPlayerId, Localization.Get("MatchPang"), 0, aiPlayerId, playerId, GameType.SpreadColor, LocalPlayerController.Instance.combat.arenaId,
            GetAiItemList(LocalPlayerController.Instance.combat.arenaId),
            equippedItems);
    }

    public static List<object> GetEquipItemsList(IList<int> equipMarketItems)
    {
        var lobbyPlayerInfo = LocalPlayer.Lobby;
        var equippedItems = new List<object>();

        // A market item is kept when its type appears anywhere in equipMarketItems. Two lobby
        // items of one type are both added, and a listed type with no lobby item adds nothing.
        foreach (var marketItem in lobbyPlayerInfo.marketItems)
        {
            int idxMarket = equipMarketItems.FindIndex(itemType => itemType == marketItem.type);
            if (idxMarket < 0)
            {
                continue;
            }
            equippedItems.Add(EquippedItem.CreateTestItem(marketItem));
        }

        foreach (var cardItem in lobbyPlayerInfo.cardItems)
        {
            // Cards are chosen by their own equipped position, not by equipMarketItems; a negative
            // position leaves the card out.
            if (cardItem.equippedPosition < 0)
                continue;

            equippedItems.Add(EquippedItem.CreateTestItem(cardItem));
        }

        return equippedItems;
    }

    static List<object> GetAiItemList(int areaIndex)
    {
        string json = string.Empty;

        // Arena ids with no case of their own fall to default, which shares the first arena's
        // branch: one item type with levels 1 to 2.
        switch (areaIndex)
        {
            case 4000001:
            default:
                json = AiItemCreate(new int[] { 1100010 }, 1, 2);
                break;
            case 4000002:
                json = AiItemCreate(new int[] { 1100010, 1100009, 1100014 }, 1, 3);
                break;
            case 4000004:
                json = AiItemCreate(new int[] { 1100010, 1100009, 1100014 }, 2, 4);
                break;
            case 4000005:
                json = AiItemCreate(new int[] { 1100019, 1100008, 1100009, 1100014, 1100017 }, 3, 5);
                break;
            case 4000003:
                json = AiItemCreate(new int[] { 1100019, 1100008, 1100009, 1100014, 1100017, 1100023 }, 4, 6);
                break;
            case 4000006:
                json = AiItemCreate(new int[] { 1100019, 1100008, 1100026, 1100014, 1100017, 1100023 }, 4, 7);
                break;
            case 9999999: // 포인트 결투장
                json = AiItemCreate(new int[] { 1100019, 1100017, 1100023, 1100026, 1100027 }, 4, 6);
                break;
        }
        // The text built above is parsed with MiniJSON and cast with as, so a parse result that is
        // not a list comes back as null.
        return Json.Deserialize(json) as List<object>;
    }

    static string AiItemCreate(int[] itemTypeList, int minLevel, int maxLevel)
    {
        StringBuilder marketItems = new StringBuilder();
        marketItems.Append("[");
        for (int i = 0; i < itemTypeList.Length; i++)
        {
            int itemType = itemTypeList[i];

            // Each item gets an id made of "_testItem" plus its position in itemTypeList, and its
            // type is written as a quoted string.
            marketItems.Append("{\"item_id\":\"_testItem");
            marketItems.Append(i);
            marketItems.Append("\",\"item_type\":\"");
            marketItems.Append(itemType);
            marketItems.Append("\",\"item_level\":[");

            // Six quoted level entries are written per item. A one-type call with levels 1 to 2
            // yields text such as
            // [{"item_id":"_testItem0","item_type":"1100010","item_level":["2","1","1","2","2","1"]}].
            for (int j = 0; j < 6; j++)
            {
                marketItems.Append("\"");

                // Item type 1100026 ignores minLevel and maxLevel and always rolls 3 to 5, because
                // Range(3, 6) excludes 6.
                if (itemType == 1100026)
                {
                    marketItems.Append(UnityEngine.Random.Range(3, 6));
                }
                else
                {
                    // Adding 1 to maxLevel makes the range inclusive: minLevel 2 and maxLevel 4
                    // roll 2, 3 or 4.
                    marketItems.Append(UnityEngine.Random.Range(minLevel, maxLevel + 1));
                }
                marketItems.Append("\"");

                // The comma goes only between entries, so the sixth entry has none after it.
                if (j + 1 < 6)
                {
                    marketItems.Append(",");
                }
            }

            marketItems.Append("]}");
        }
        marketItems.Append("]");

        return marketItems.ToString();
    }
}

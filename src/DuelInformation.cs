/*
 * Holds the setup of one duel: both players' ids, the opponent's name and trophies, who moves
 * first, the shared game seed, the mode, the arena and each side's item lists. It can be built
 * directly, copied under a new duel id, or read from and written to a JSON dictionary. friendId is
 * the only field that stays writable after construction.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class DuelInformation
{
    const string GAME_MODE = "game_mode";
    public readonly int duelId;

    public readonly int opponentId;
    public readonly string opponentNickname;
    public readonly int opponentTrophy;

    public readonly int myId;

    public readonly int firstPlayerId;
    /// <summary>
    /// Derived by comparing firstPlayerId with the local user id; for example, first_user 17 and
    /// user_idx 17 make it true.
    /// </summary>
    public readonly bool isMyTurnFirst;

    public readonly int gameSeed;

    public readonly GameType gameMode;
    public readonly int arenaId;
    public readonly List<object> opponentItems;
    public readonly List<object> myItems;

    public readonly bool isReplay;

    public string friendId;


    public DuelInformation(int duelId, int userId, int opponentId, string opponentNickname, int opponentTrophy, int gameSeed, int firstPlayerId, GameType gameMode, int arenaId, List<object> opponentItems, List<object> myItems, bool isReplay = false)
    {
        myId = userId;
        this.duelId = duelId;
        this.opponentId = opponentId;
        this.opponentNickname = opponentNickname;
        this.opponentTrophy = opponentTrophy;
        this.firstPlayerId = firstPlayerId;
        this.gameSeed = gameSeed;
        this.isMyTurnFirst = (firstPlayerId == userId);
        this.gameMode = gameMode;
        this.arenaId = arenaId;
        this.opponentItems = opponentItems;
        this.myItems = myItems;
        // The string "0" marks a match without a friend; DuelManager tests for it to tell friendly
        // matches apart.
        friendId = "0";
        this.isReplay = isReplay;
    }

    /// <summary>
    /// Produces a record with newDuelId. The item lists are the same list objects as in beforeInfo,
    /// not copies, and friendId is not assigned here.
    /// </summary>
    public DuelInformation(DuelInformation beforeInfo, int newDuelId)
    {
        myId = beforeInfo.myId;
        duelId = newDuelId;
        opponentId = beforeInfo.opponentId;
        opponentNickname = beforeInfo.opponentNickname;
        opponentTrophy = beforeInfo.opponentTrophy;
        firstPlayerId = beforeInfo.firstPlayerId;
        gameSeed = beforeInfo.gameSeed;
        isMyTurnFirst = beforeInfo.isMyTurnFirst;
        gameMode = beforeInfo.gameMode;
        arenaId = beforeInfo.arenaId;
        opponentItems = beforeInfo.opponentItems;
        myItems = beforeInfo.myItems;
        isReplay = beforeInfo.isReplay;
    }

    public static DuelInformation FromJson(Dictionary<string, object> json)
    {
        int duelId = JsonUtil.GetIntValue(json, "duel_idx");

        int opponentId = JsonUtil.GetIntValue(json, "match_user_idx");
        var opponentNickname = JsonUtil.GetStringValue(json, "nickname");
        int opponentTrophy = JsonUtil.GetIntValue(json, "opponent_trophy");

        int userId = JsonUtil.GetIntValue(json, "user_idx");

        int firstPlayerId = JsonUtil.GetIntValue(json, "first_user");

        int randomSeed = JsonUtil.GetIntValue(json, "seed_value");
        // A missing game_mode falls back to 0 and a missing arena to a fixed arena id. The cast to
        // GameType does not check that the number is a defined mode.
        int gameMode = JsonUtil.GetIntValue(json, GAME_MODE, 0);
        var arenaId = JsonUtil.GetIntValue(json, "arena", 4000001);

        var opponentItems = JsonUtil.GetJsonNode<List<object>>(json, "match_user_items");
        var myItems = JsonUtil.GetJsonNode<List<object>>(json, "my_items");

        // Anything read through FromJson is flagged as a replay, which DuelManager uses to skip
        // recording and to drive the local side from data.
        return new DuelInformation(duelId, userId, opponentId, opponentNickname, opponentTrophy, randomSeed, firstPlayerId, (GameType)gameMode, arenaId, opponentItems, myItems, true);
    }

    public Dictionary<string, object> ToJson()
    {
        // Writes the keys that FromJson reads, but leaves out opponent trophy, arena, friendId and
        // the replay flag, so a round trip gets whatever FromJson reads for them.
        var result = new Dictionary<string, object>();

        result.Add("duel_idx", duelId);

        result.Add("match_user_idx", opponentId);
        result.Add("nickname", opponentNickname);

        result.Add("user_idx", myId);

        result.Add("first_user", firstPlayerId);

        result.Add("seed_value", gameSeed);

        result.Add(GAME_MODE, (int)gameMode);

        result.Add("match_user_items", opponentItems);
        result.Add("my_items", myItems);

        return result;
    }
}

/*
 * Reads six statistics counters from a server JSON node, passing 0 as the fallback for each key.
 * The values are set once in the constructor and only read afterwards.
 */
using System.Collections.Generic;

using MiniJSON;

public class UserStatisticsInfoImpl : UserStatisticsInfo
{
    public UserStatisticsInfoImpl(Dictionary<string, object> statisticsNode)
    {
        victories = JsonUtil.GetIntValue(statisticsNode, "win", 0);
        perfectVictories = JsonUtil.GetIntValue(statisticsNode, "perfect_win", 0);
        foundCards = JsonUtil.GetIntValue(statisticsNode, "found_card", 0);
        maxCards = JsonUtil.GetIntValue(statisticsNode, "max_card", 0);
        highestTrophies = JsonUtil.GetIntValue(statisticsNode, "highest_trophy", 0);
        record = JsonUtil.GetIntValue(statisticsNode, "record", 0);
    }

    public int victories { get; private set; }
    public int perfectVictories { get; private set; }
    public int foundCards { get; private set; }
    public int maxCards { get; private set; }
    public int highestTrophies { get; private set; }
    public int record { get; private set; }

    public override string ToString()
    {
        return "{ Victories : " + victories + ", Perfect : " + perfectVictories + ", Cards : " + foundCards + "/" + maxCards + ", Highest Trophies : " + highestTrophies;
    }
}

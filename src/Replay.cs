/*
 * Holds one duel's replay as a duel-information object plus a list of turn dictionaries, either
 * parsed from a JSON string or started empty for live recording. Recording takes two steps:
 * Record(command) keeps the pending command, and Record(hash, nextPlayerId) turns it into a
 * ReplayTurn, appends its JSON and clears it. Enumeration converts each stored dictionary back
 * into a ReplayTurn lazily. ToString serializes both parts under the same keys the parsing
 * constructor reads.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Replay : IEnumerable<ReplayTurn>
{
    public const string turnInformation = "turns";
    public static readonly string duelInformation = "duel_information";

    public DuelInformation duelInfo { get; private set; }

    private List<object> turnInfos;
    private Command lastCommand;

    public Replay(string rawReplay)
    {
        Dictionary<string, object> info = MiniJSON.Json.Deserialize(rawReplay) as Dictionary<string, object>;

        turnInfos = MiniJSON.JsonUtil.GetJsonNode<List<object>>(info, turnInformation);

        var rawDuelInfo = MiniJSON.JsonUtil.GetJsonNode<Dictionary<string, object>>(info, duelInformation);
        duelInfo = DuelInformation.FromJson(rawDuelInfo);
    }

    public Replay(DuelInformation duelInfo)
    {
        this.duelInfo = duelInfo;
        turnInfos = new List<object>();
    }

    public IEnumerator<ReplayTurn> Turns()
    {
        // The explicit element type makes foreach cast each entry, so every stored turn must be a
        // string-keyed dictionary.
        foreach (Dictionary<string, object> turnInfo in turnInfos)
        {
            yield return ReplayTurn.FromJson(turnInfo);
        }
    }

    public void Record(Command command)
    {
        lastCommand = command;
    }

    /// <summary>
    /// If no command was recorded since the previous turn, this turn is stored with null inputs.
    /// </summary>
    public void Record(string hash, string nextPlayerId)
    {
        var previousTurn = new ReplayTurn(lastCommand, hash, nextPlayerId);
        turnInfos.Add(previousTurn.ToJson());

        lastCommand = null;
    }

    private static Dictionary<string, object> ToJsonObject(Command command)
    {
        if (command == null)
        {
            return null;
        }

        return UserInputsSerializer.ToJsonObject(command);
    }

    public override string ToString()
    {
        Dictionary<string, object> info = new Dictionary<string, object>();
        info.Add(duelInformation, duelInfo.ToJson());
        info.Add(turnInformation, turnInfos);

        return MiniJSON.Json.Serialize(info);
    }

    public IEnumerator<ReplayTurn> GetEnumerator()
    {
        return Turns();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return Turns();
    }
}

/*
 * An immutable record of one replay turn, holding the inputs, a hash, the next player's id and a
 * finish flag, which converts to and from the dictionary form used in the replay JSON. Building a
 * turn from a Command takes a snapshot through CopiedCommand, which copies the item id and the
 * coordinates into its own list. The stored turn therefore does not depend on the command's
 * collection afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ReplayTurn
{
    public readonly UserInputs inputs;
    public readonly string hash;
    public readonly string nextPlayerId;
    public readonly bool isFinish;

    public ReplayTurn(UserInputs inputs, string hash, string nextPlayerId, bool isFinish = false)
    {
        this.inputs = inputs;
        this.hash = hash;
        this.nextPlayerId = nextPlayerId;
        this.isFinish = isFinish;
    }

    public ReplayTurn(Command command, string hash, string nextPlayerId, bool isFinish = false)
        : this(CloneInput(command), hash, nextPlayerId, isFinish)
    {
    }

    public static UserInputs CloneInput(Command command)
    {
        if (command == null)
        {
            return null;
        }

        return new CopiedCommand(command);
    }

    private class CopiedCommand : UserInputs
    {
        public string itemId { get; private set; }
        private List<BoardCoordinate> param;

        /// <summary>
        /// Enumerates inputs.coords once and adds each element to a private list, which coords then
        /// returns.
        /// </summary>
        public CopiedCommand(UserInputs inputs)
        {
            itemId = inputs.itemId;
            param = new List<BoardCoordinate>();
            foreach (BoardCoordinate coord in inputs.coords)
            {
                param.Add(coord);
            }
        }

        public IEnumerable<BoardCoordinate> coords
        {
            get { return param; }
        }
    }

    /// <summary>
    /// Reads the inputs through UserInputsSerializer and the other fields from the block_hash,
    /// next_user and finish keys.
    /// </summary>
    public static ReplayTurn FromJson(Dictionary<string, object> turnInfo)
    {
        var inputs = UserInputsSerializer.FromJsonObject(turnInfo);
        var hash = MiniJSON.JsonUtil.GetStringValue(turnInfo, "block_hash");
        var nextPlayerId = MiniJSON.JsonUtil.GetStringValue(turnInfo, "next_user");
        var isFinish = MiniJSON.JsonUtil.GetBooleanValue(turnInfo, "finish");
        return new ReplayTurn(inputs, hash, nextPlayerId, isFinish);
    }

    /// <summary>
    /// Produces the dictionary that FromJson reads back, so its key names must match those used
    /// there.
    /// </summary>
    public Dictionary<string, object> ToJson()
    {
        Dictionary<string, object> info = new Dictionary<string, object>();

        UserInputsSerializer.AddToJsonObject(inputs, info);
        info.Add("block_hash", hash);
        info.Add("next_user", nextPlayerId);

        return info;
    }
}

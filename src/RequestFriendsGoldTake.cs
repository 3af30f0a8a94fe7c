/*
 * Asks the server to collect gold sent by one friend and passes a yes-or-no result to onSuccess. A
 * transport failure goes to onError as a server error built from the code. Every reply that
 * arrives successfully reaches onSuccess, even one Parse cannot read.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

///<summary>
/// 친구에게서 골드 받기.
/// </summary>
public class RequestFriendsGoldTake : RequestHandler
{
    public static readonly int[] normalCodes = new int[] { 6200 /* 성공 */ };
    public const string pageName = "jbn_friends_gold_take.php";
    private readonly Action<bool> onSuccess;
    private readonly ErrorResponse onError;

    public RequestFriendsGoldTake(int userIdx, int friendIdx, Action<bool> onSuccess, ErrorResponse onError)
    {
        // The body is built once here from the two indices.
        this.messageBody = CreateMessage(userIdx, friendIdx);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody { get; private set; }

    private string CreateMessage(int userIdx, int friendIdx)
    {
        Dictionary<string, object> node = new Dictionary<string, object>(2);
        node.Add("user_idx", userIdx);
        node.Add("friend_idx", friendIdx);
        return MiniJSON.Json.Serialize(node);
    }

    public void OnResponse(bool isSuccess, string response, int code)
    {
        if (!isSuccess)
        {
            onError(new GameServerError(code));
            return;
        }
        // No parse error is raised here: an unreadable body reaches onSuccess as false.
        bool status = Parse(response);
        onSuccess(status);
    }

    /// <summary>
    /// This is true only for a status of exactly 1. Status 0, status 2, a missing status and a body
    /// that is not a JSON object all give false.
    /// </summary>
    private bool Parse(string response)
    {
        var node = Json.Deserialize(response) as Dictionary<string, object>;
        if (node == null)
        {
            return false;
        }

        int status;
        if (!JsonUtil.GetIntValue(node, "status", out status))
        {
            return false;
        }
        return status == 1;
    }

    string RequestHandler.pageName
    {
        get { return RequestFriendsGoldTake.pageName; }
    }

    int[] RequestHandler.normalCodes
    {
        get { return RequestFriendsGoldTake.normalCodes; }
    }
}

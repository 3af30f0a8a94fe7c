/*
 * Sends a gold gift from one user to one friend and hands the reply's integer status to onSuccess.
 * A transport failure goes to onError as a server error built from the code. Every reply that
 * arrives successfully reaches onSuccess, even one Parse cannot read.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// 친구에게 골드 보내기.
/// </summary>
public class RequestFriendsGoldGive : RequestHandler
{
    public static readonly int[] normalCodes = new int[] { 6100 /* 성공 */ };
    public const string pageName = "jbn_friends_gold_give.php";
    private readonly Action<int> onSuccess;
    private readonly ErrorResponse onError;

    public RequestFriendsGoldGive(int userIdx, int friendIdx, Action<int> onSuccess, ErrorResponse onError)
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
        // No parse error is raised here: an unreadable body reaches onSuccess as status 0.
        int status = Parse(response);
        onSuccess(status);
    }

    /// <summary>
    /// This returns the status field as is. It returns 0 when the body is not a JSON object or has
    /// no status, so that case cannot be told apart from an explicit status of 0.
    /// </summary>
    private int Parse(string response)
    {
        var node = Json.Deserialize(response) as Dictionary<string, object>;
        if (node == null)
        {
            return 0;
        }

        int status;
        if (!JsonUtil.GetIntValue(node, "status", out status))
        {
            return 0;
        }
        return status;
    }

    string RequestHandler.pageName
    {
        get { return RequestFriendsGoldGive.pageName; }
    }

    int[] RequestHandler.normalCodes
    {
        get { return RequestFriendsGoldGive.normalCodes; }
    }
}

/*
 * Fetches a user's data and passes the raw reply dictionary to onSuccess. OnResponse reports
 * failed requests with their code, and a reply whose user_idx is missing or not above 0 as
 * PARSE_ERROR. A reply that is not a JSON object reaches onSuccess as null.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class RequestUserData : RequestHandler {
    private static readonly string _pageName = "jbn_user.php";
    private static readonly int[] _normalCodes = new [] {7000};

    private readonly int userId;
    private readonly Action<Dictionary<string, object>> onSuccess;
    private readonly ErrorResponse onFailed;

    public RequestUserData(int userId, Action<Dictionary<string, object>> onSuccess, ErrorResponse onFailed) {
        this.userId = userId;
        this.messageBody = CreateMessage(userId);

        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    #region RequestHandler implementation
    public string pageName {
        get { return _pageName; }
    }

    public int[] normalCodes {
        get { return _normalCodes; }
    }

    public string messageBody { get; private set; }

    public static string CreateMessage(int userId) {
        Dictionary<string, object> node = new Dictionary<string, object>();
        node.Add("user_idx", userId);
        return Json.Serialize(node);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }
        
        Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node != null) {
            // The default of 0 makes a missing user_idx fail the check below, the same as a zero
            // or negative id.
            int userId = JsonUtil.GetIntValue(node, "user_idx", 0);
            if(userId <= 0) {
                onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
                return;
            }
        } 

        onSuccess(node);
    }
    #endregion
}

/*
 * Fetches a user's profile and passes the raw reply dictionary to onSuccess. The constructor keeps
 * the requested userId so that OnResponse can check the reply belongs to that user.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class RequestProfile : RequestHandler {
    private static readonly string _pageName = "jbn_user_profile.php";
    private static readonly int[] _normalCodes = new [] {5400, 5401};

    private readonly int userId;
    private readonly Action<Dictionary<string, object>> onSuccess;
    private readonly ErrorResponse onFailed;

    public RequestProfile(int userId, Action<Dictionary<string, object>> onSuccess, ErrorResponse onFailed) {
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

    /// <summary>
    /// Public and static, so the same body can be built without a handler instance.
    /// </summary>
    public static string CreateMessage(int userId) {
        Dictionary<string, object> node = new Dictionary<string, object>();
        node.Add("user_idx", userId);
        return Json.Serialize(node);
    }

    /// <summary>
    /// A non-object reply and a reply for a different user both reach onSuccess as null, so callers
    /// must handle null. Only a user_idx of 0 or below counts as a parse error. For example,
    /// requesting 42 and getting user_idx 7 yields onSuccess(null).
    /// </summary>
    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }
        
        Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node != null) {
            int userId = JsonUtil.GetIntValue(node, "user_idx");
            if(userId <= 0) {
                onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
                return;
            }
            if(userId != this.userId) {
                node = null;
            }
        } 

        onSuccess(node);
    }
    #endregion
}

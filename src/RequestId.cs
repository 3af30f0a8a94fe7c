/*
 * Asks the server for a user id from guest, linked and social ids and wraps the reply in
 * RequestIdResult. The constructor builds messageBody. OnResponse reports failed requests and
 * non-object replies through onError. Any JSON object reply becomes a RequestIdResult, whose
 * isExist tells whether the reply carried a trophy value.
 */
using MiniJSON;
using System;
using System.Collections.Generic;

public class RequestId : RequestHandler {
    public const string pageName = "jbn_request_id.php";
    /// <summary>
    /// Seven codes count as normal for this page. pageName and normalCodes are public here, so
    /// other code can read them without a RequestHandler reference.
    /// </summary>
    public static readonly int[] normalCodes = new [] {4100, 4110, 4150, 
                                                       4160, 4170, 4180, 4190};
    private readonly Action<RequestIdResult> onSuccess;
    private readonly ErrorResponse onError;
    
    public RequestId(string guestId, string linkedId, string socialId,
                     Action<RequestIdResult> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(guestId, linkedId, socialId);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    #region RequestHandler implementation
    public string messageBody { get; private set; }

    /// <summary>
    /// Null ids are sent as empty strings so that every key is always present; device_type is fixed
    /// at 1.
    /// </summary>
    private string CreateMessage(string guestId, string linkedId, string socialId) {
        Dictionary<string, object> node = new Dictionary<string, object>(2);
        node.Add("guest_id", guestId ?? string.Empty);
        node.Add("linked_id", linkedId ?? string.Empty);
        node.Add("social_id", socialId ?? string.Empty);
        node.Add("device_type", 1);

        return Json.Serialize(node);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onError(new GameServerError(code));
            return;
        }
        
        Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node == null) {
            onError(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        // No field is checked before success; missing keys fall back to defaults inside
        // RequestIdResult.
        var result = new RequestIdResult(node);

        onSuccess(result);
    }
    
    /// <summary>
    /// Returns user_idx as a string, or null when the reply is not a JSON object.
    /// </summary>
    private static string Parse(string response) {
        Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node == null) {
            return null;
        }
        return JsonUtil.GetStringValue(node, "user_idx");
    }

    string RequestHandler.pageName {
        get { return pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return normalCodes; }
    }
    #endregion
    
}
/// <summary>
/// Result of an id lookup. The first constructor fills it by hand; the second reads it from a
/// reply.
/// </summary>
public class RequestIdResult {
    public RequestIdResult(int user_id, bool isExist = true, int trophy = 0, 
                           int level = 0, int gold = 0, int gem = 0) {
        this.user_id = user_id;
        this.linked_id = linked_id;
        this.isExist = isExist;
        this.trophy = trophy;
        this.level = level;
        this.gold = gold;
        this.gem = gem;
    }

    /// <summary>
    /// user_idx becomes user_id, and user_id becomes linked_id. isExist is whether reading trophy
    /// succeeded, so a reply without trophy yields isExist false and trophy 0.
    /// </summary>
    public RequestIdResult(Dictionary<string, object> node) {
        user_id = JsonUtil.GetIntValue(node, "user_idx");
        linked_id = JsonUtil.GetStringValue(node, "user_id");
        int trophy;
        isExist = JsonUtil.GetIntValue(node, "trophy", out trophy);
        this.trophy = JsonUtil.GetIntValue(node, "trophy", 0);
        this.level = JsonUtil.GetIntValue(node, "level", 0);
        this.gold = JsonUtil.GetIntValue(node, "gold", 0);
        this.gem = JsonUtil.GetIntValue(node, "gem", 0);
    }

    public int user_id { get; private set; }
    public string linked_id { get; private set; }
    public bool isExist { get; private set; }
    public int trophy { get; private set; }
    public int level { get; private set; }
    public int gold { get; private set; }
    public int gem { get; private set; }
}

/*
 * Logs a user in with a client version and hash, then hands the whole decoded reply to onSuccess
 * as a dictionary. ParseResponse accepts the reply only if it is a JSON object holding list nodes
 * named user_req_exp, market_item, card_item and chest. Any other shape becomes a parse error. No
 * other keys are checked here, so code that uses the dictionary must read them itself.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using System.IO;

public class LoginRequest : RequestHandler {

    private static readonly string _pageName = "jbn_login.php";
    private static readonly int[] _normalCodes = new int[] {
        1400, 1410  //Success
    };

    readonly Action<Dictionary<string, object>> onSuccess;
    readonly ErrorResponse onFail;

    public LoginRequest(int userId, string version, string hash,
        Action<Dictionary<string, object>> onSuccess, ErrorResponse onFail)
    {
        this.onSuccess = onSuccess;
        this.onFail = onFail;

        // The body is built after the callbacks are stored and does not depend on them.
        this.messageBody = CreateMessage(userId, version, hash);
    }

    public string pageName { get { return _pageName; } }
    public int[] normalCodes { get { return _normalCodes; } }

    public string messageBody { get; private set; }

    private static string CreateMessage(int userId, string version, string hash) {
        var dic = new Dictionary<string, object>();
        dic.Add("user_idx", userId);
        dic.Add("version", version);
        dic.Add("hash", hash);
        // device is always sent as the integer 1.
        dic.Add("device", 1);

        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFail(new GameServerError(code));
        }
        else {

            Dictionary<string, object> datas;
            if(!ParseResponse(response, out datas)) {
                onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            }
            else {
                onSuccess(datas);
            }
        }
    }

    private static bool ParseResponse(string response, out Dictionary<string, object> datas) {
        // datas is assigned before the checks, so it holds the decoded object even when false is
        // returned; OnResponse ignores it in that case.
        datas = Json.Deserialize(response) as Dictionary<string, object>;

        if(datas == null) {
            return false;
        }
        // Each required node must be a JSON array. An object or a missing key under one of these
        // names rejects the whole login reply.
        if(JsonUtil.GetJsonNode<List<object>>(datas, "user_req_exp") == null) {
            return false;
        }

        if(JsonUtil.GetJsonNode<List<object>>(datas, "market_item") == null) {
            return false;
        }
        if(JsonUtil.GetJsonNode<List<object>>(datas, "card_item") == null) {
            return false;
        }
        if(JsonUtil.GetJsonNode<List<object>>(datas, "chest") == null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the raw reply to login_data.txt under Application.dataPath, overwriting any earlier
    /// file, and does nothing outside play mode.
    /// </summary>
    private static void Save(string response) {
        if(!Application.isPlaying) {
            return;
        }

        string filePath = UnityEngine.Application.dataPath + "/login_data.txt";
        File.WriteAllText(filePath, response);
    }
}

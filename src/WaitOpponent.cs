/*
 * Polls the game server while waiting for a match. It sends the waiting number and user id as
 * JSON, parses the status reply, and tells onSuccess whether the match has started and whether it
 * is against an AI. Transport errors, unreadable replies and drops go to onFailed instead. An AI
 * match also stores the AI nickname on the local player and saves duel and AI type values in
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class WaitOpponent : RequestHandler
{
    readonly Action<int /* approximate remaining seconds */, bool /* started */, bool /* isAIMatch */> onSuccess;
    readonly ErrorResponse onFailed;

    public WaitOpponent(int waitingNumber, int userId, Action<int, bool, bool> onSuccess, ErrorResponse onFailed)
    {
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;

        // The request body is fixed at construction, so the same instance always resends the same
        // waiting number.
        this.messageBody = CreateMessage(waitingNumber, userId);
    }

    public int[] normalCodes
    {
        get
        {
            return _normalCodes;
        }
    }

    public string pageName
    {
        get
        {
            return _pageName;
        }
    }

    public string messageBody
    {
        get;
        set;
    }

    public void OnResponse(bool isSuccess, string response, int code)
    {
        if (!isSuccess)
        {
            // A failed transport call is reported with the raw response code only.
            onFailed(new GameServerError(code));
            return;
        }

        JsonConstants.WaitingStatus result;
        string aiNickname;
        int approximateRemainedSeconds = 0;
        if (!ParseResponse(response, out result, out approximateRemainedSeconds, out aiNickname))
        {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        // An unknown status falls to default, and neither callback is called.
        switch (result)
        {
            case JsonConstants.WaitingStatus.Start:
                onSuccess(approximateRemainedSeconds, true, false);
                break;
            case JsonConstants.WaitingStatus.Wait:
                onSuccess(approximateRemainedSeconds, false, false);
                break;
            case JsonConstants.WaitingStatus.Drop:
                onFailed(new GameServerError(GameServerError.Defined.CANNOT_FIND_OPPONENT, code));
                break;
            case JsonConstants.WaitingStatus.AIMatch:
                onSuccess(approximateRemainedSeconds, true, true);
                // The nickname is stored after onSuccess runs, so the callback cannot yet read it
                // from LocalPlayerController.
                PassiveSingleton<LocalPlayerController>.Instance.aiNickname = aiNickname;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 매칭 대기 요청
    /// </summary>
    /// <param name="waitingNumber">매칭 넘버 - 게임 시작시마다 +1</param>
    /// <param name="userId">user id</param>
    private static string CreateMessage(int waitingNumber, int userId)
    {
        var map = new Dictionary<string, object>(2);
        // match_idx is sent as a string, while user_idx stays an integer.
        map.Add("match_idx", waitingNumber.ToString());
        map.Add("user_idx", userId);

        return Json.Serialize(map);
    }

    /// <summary>
    /// { "approximate_wait_time":0, "match_status":0/1/2/3 } (int)
    /// 0 : 매칭 성공, 2000;
    /// 1 : 매칭 대기 중, 2010
    /// 2 : 매칭 실패, 2020
    /// 3 : 알파고 등록후 매칭 성공, 2030
    /// </summary>
    private static bool ParseResponse(string response, out JsonConstants.WaitingStatus out_status, out int out_approximateRemainedSeconds, out string out_aiNickname)
    {
        // These defaults hold on the failure paths: a reply that cannot be parsed leaves status
        // Drop and zero seconds.
        out_status = JsonConstants.WaitingStatus.Drop;
        out_approximateRemainedSeconds = 0;
        out_aiNickname = string.Empty;

        var map = Json.Deserialize(response) as Dictionary<string, object>;
        if (map == null)
        {
            return false;
        }

        var status = 0;
        if (!MiniJSON.JsonUtil.GetIntValue(map, "match_status", out status))
        {
            return false;
        }

        // Codes other than 0 to 3 keep the raw cast value, which OnResponse then ignores.
        out_status = (JsonConstants.WaitingStatus)status;
        switch (status)
        {
            case 0:
                out_status = JsonConstants.WaitingStatus.Start;
                break;
            case 1:
                out_status = JsonConstants.WaitingStatus.Wait;
                break;
            case 2:
                out_status = JsonConstants.WaitingStatus.Drop;
                break;
            case 3:
                out_status = JsonConstants.WaitingStatus.AIMatch;
                break;
        }

        if (map.ContainsKey("approximate_wait_time"))
        {
            // A missing wait time stays 0.
            out_approximateRemainedSeconds = MiniJSON.JsonUtil.GetIntValue(map, "approximate_wait_time", 0);
        }

        var nickname = "알파고";
        if (out_status == JsonConstants.WaitingStatus.AIMatch)
        {
            // For an AI match the nickname key is required; without it, the whole reply counts as
            // a parse failure.
            if (!MiniJSON.JsonUtil.GetStringValue(map, "nickname", out nickname))
            {
                return false;
            }

            if (map.ContainsKey("nickname"))
            {
                out_aiNickname = MiniJSON.JsonUtil.GetStringValue(map, "nickname", "알파고");
            }

            if (map.ContainsKey("duel_idx"))
            {
                PlayerPrefs.SetInt("duel_idx", MiniJSON.JsonUtil.GetIntValue(map, "duel_idx", 0));
            }

            // ai_type is written on every AI match, defaulting to 1 when absent, while duel_idx is
            // written only if present.
            PlayerPrefs.SetInt("ai_type", MiniJSON.JsonUtil.GetIntValue(map, "ai_type", 1));
        }

        return true;
    }

    private static readonly string _pageName = "jbn_match_wait.php";

    private static readonly int[] _normalCodes = {
        2000,
        2010,
        2020,
        2030
    };
}

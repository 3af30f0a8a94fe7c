/*
 * Fetches the opponent and setup data for a matched duel and builds a DuelInformation from the
 * reply. The constructor serializes the waiting number and user id. OnResponse checks the reply
 * through CreateDuelInfo and, on success, stores the duel id in PlayerPrefs under duel_idx before
 * calling onSuccess. RequestAutoMatchResult later sends that id and deletes the key. Any missing
 * or invalid field turns the whole reply into PARSE_ERROR.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 자동 매칭이나 친구전 매칭 완료 후 상대 정보.
/// </summary>
public class RequestDuelInfos : RequestHandler {
    private static readonly string _pageName = "jbn_duel_start.php";
    private static readonly int[] _normalCodes = new int[] { 
        3000 // 성공
    };
    private readonly int userId;
    private readonly Action<DuelInformation> onSuccess;
    private readonly ErrorResponse onFailed;
    /// <summary>
    /// The game mode is not sent to the server. It is only passed into the DuelInformation built
    /// from the reply.
    /// </summary>
    private readonly GameType gameMode;
	
	public RequestDuelInfos(GameType gameMode, int waitingNumber, int userId, 
	                        Action<DuelInformation> onSuccess, ErrorResponse onFailed) {
        this.userId = userId;
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
        this.messageBody = CreateMessage(waitingNumber, userId);
        this.gameMode = gameMode;
    }

    /// <summary>
    /// Unlike the explicit implementations in the other handlers, these are public, so they are
    /// also reachable through a RequestDuelInfos reference.
    /// </summary>
    public int[] normalCodes {
        get { return _normalCodes; }
    }

    public string pageName {
        get { return _pageName; }
    }

    public string messageBody { get; set; }
	
	public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }
        DuelInformation info;
        if (!CreateDuelInfo(response, userId, gameMode, out info)) {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        // duel idx 네트워크 통신 결과를 받을 때까지 저장. Match 결과 저장 후 제거.
        PlayerPrefs.SetInt("duel_idx", info.duelId);
        onSuccess(info);
    }

    private static string CreateMessage(int waitingNumber, int userId) {
        Dictionary<string, object> node = new Dictionary<string, object>();
        // The waiting number is sent as a string under match_idx.
        node.Add("match_idx", waitingNumber.ToString());
        node.Add("user_idx", userId);
        return Json.Serialize(node);
    }
	
	/// <summary>
	/// Each check gates the result. duel_idx, opponent_trophy, seed_value and arena must be
	/// present, match_user_idx and first_user must be positive, and nickname must be non-empty. The
	/// two item lists are passed on as returned, without checks. The DuelInformation is built with
	/// a final argument of false.
	/// </summary>
	private static bool CreateDuelInfo(string response, int userId, GameType gameMode, out DuelInformation info) {
        info = null;
        var node = Json.Deserialize(response) as Dictionary<string, object>;
        if (node == null) {
            return false;
        }

        int duelId = -1;
        if (!JsonUtil.GetIntValue(node, "duel_idx", out duelId)) {
            return false;
        }
        int matchUserIdx = JsonUtil.GetIntValue(node, "match_user_idx");
        if (matchUserIdx <= 0) {
            return false;
        }
        string nickname = JsonUtil.GetStringValue(node, "nickname");
        if (string.IsNullOrEmpty(nickname)) {
            return false;
        }
        int opponentTrophy = JsonUtil.GetIntValue(node, "opponent_trophy");
        if (!JsonUtil.GetIntValue(node, "opponent_trophy", out opponentTrophy)) {
            return false;
        }

        int seed = -1;
        if (!JsonUtil.GetIntValue(node, "seed_value", out seed)) {
            return false;
        }
		
		int arena = 4000005;
		
		if (!JsonUtil.GetIntValue(node, "arena", out arena)) {
		    return false;
		}
		
        int firstUser = JsonUtil.GetIntValue(node, "first_user");
        if (firstUser <= 0) {
            return false;
        }


        // 할당내역 서버에서 정보 받아오기.
        var myItems = JsonUtil.GetJsonNode<List<object>>(node, "match_user_items");

        var marketItems = JsonUtil.GetJsonNode<List<object>>(node, "my_items");

        info = new DuelInformation(duelId, userId, matchUserIdx, nickname, opponentTrophy, seed, firstUser, gameMode, arena, myItems, marketItems, false);
        return true;
    }
}

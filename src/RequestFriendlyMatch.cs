using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// 친구전 매칭 요청. 이 요청으로는 마스터 DB에 행이 쌓이지 않는다.
/// 성공적인 응답을 받더라도 상대방이 오프라인일 수 있다. 이 경우 request_duel 혹은 match_status 요청을 보내 상태 확인해야 함.
/// 클라이언트에서 상대에게 게임 요청 보냈을 때에만 상대는 상태 요청을 보낸다.
/// 
/// 친구전 수락 푸시를 받고 친구전 진행에 동의할 때는 매칭을 새로 돌리는 것이 아니라 기존 매칭에서 골드 차감만 시행하고
/// 결과에 따른 골드 획득은 서버에서 처리한다. 
/// </summary>
public class RequestFriendlyMatch : RequestHandler {
	/// <summary>
	/// The failure codes 2803 and 2805 are mapped to gold-shortage errors in OnResponse.
	/// </summary>
	private static readonly int[] normalCodes = new int[] {
        2800, // 상대도 요청 중, 게임 시작 정보(request_duel) 있음.
        2810, // 상대 요청 중, 내 정보는 매칭 요청을 보낸 상태
        2820  // 내가 상대의 요청을 받아들였기 때문에 게임 시작 가능.
	};

    private const string pageName = "jbn_friendly_match.php";
    private readonly Action<RequestFriendlyMatchResult> onSuccess;
    private readonly ErrorResponse onFail;
    
	public RequestFriendlyMatch(int userId, int bet, int friendId,
	                                  Action<RequestFriendlyMatchResult> onSuccess, ErrorResponse onFail) {
        // The argument order differs from the constructor's: friendId comes before bet.
        this.messageBody = CreateMessage(userId, friendId, bet);
        this.onSuccess = onSuccess;
        this.onFail = onFail;
    }

    public string messageBody { get; private set; }
	
    private static string CreateMessage(int userId, int friendId, int bet) {
        Dictionary<string, object> node = new Dictionary<string, object>(3);
        node.Add("user_idx", userId);
        node.Add("friend_idx", friendId);
        node.Add("bet", bet.ToString());
        // Equipped items are read from the LobbyGUIManager singleton while the body is built, so
        // constructing this request needs that manager to exist.
        node.Add("market_item", GenericSingleton<LobbyGUIManager>.Instance.GetEquipMarketItems());
        return Json.Serialize(node);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            // 2803 means not enough gold for the bet. 2805 means not enough gold to buy an item.
            if (code == 2803) {
                onFail(new GameServerError(GameServerError.Defined.NOT_ENOUGH_GOLDS, code));
            } else if (code == 2805) {
                onFail(new GameServerError(GameServerError.Defined.NOT_ENOUGH_GOLDS_BUY_ITEM, code));
            } else {
                onFail(new GameServerError(code));
            }
            return;
        }
        Result result = Result.Parse(response);
        if (result == null) {
            onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        onSuccess(result);
    }

    string RequestHandler.pageName {
        get { return RequestFriendlyMatch.pageName; }
    }
    int[] RequestHandler.normalCodes {
        get { return RequestFriendlyMatch.normalCodes; }
    }

    private class Result : RequestFriendlyMatchResult {
        public Result() { }

        public bool isRegistered { get; private set; }
        public bool isOpponentOnline { get; private set; }

        public static Result Parse(string response) {
			var node = Json.Deserialize(response) as Dictionary<string, object>;
            if (node == null) {
                return null;
            }
            // 자신의 요청이 있는 상태.
            int status = 0;
            if (!JsonUtil.GetIntValue(node, "status", out status)) {
                return null;
            }
            // Any nonzero status means our own request row is registered.
            bool isRegistered = status != 0;
            // 상대의 요청이 있는 상태. 상대는 반드시 디비에 기록 되어 친구전 요청을 받은 상태이고,
            // 자신도 마스터 디비에 행이 기록되었기 때문에 이 값이 켜져도 게임 시작 가능.
            // 굳이 읽을 필요 없지만 값이 들어와 있음.
            status = JsonUtil.GetIntValue(node, "is_online");
            bool isOpponentOnline = status != 0;
            // 실패하더라도 행이 추가 되었을 수 있음. 다른 요청으로 상태 확인해야 한다.
            Result result = new Result();
            result.isRegistered = isRegistered;
            result.isOpponentOnline = isOpponentOnline;
            return result;
        }
    }
}

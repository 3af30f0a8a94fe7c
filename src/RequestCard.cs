/*
 * Requests a card by id for a user and passes an amount parsed from the reply to onSuccess. A
 * transport failure goes to onFailed as a server error built from the code. A reply Parse cannot
 * read goes to onFailed as PARSE_ERROR.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class RequestCard : RequestHandler {
	private static readonly int[] normalCodes = new int[] {
        2600,// 성공.
        2610 // 최대 개수를 초과했다.
	};
    private const string pageName = "jbn_request_card.php";
    private readonly Action<int> onSuccess;
    private readonly ErrorResponse onFailed;

	public RequestCard(int userId, string cardId, Action<int> onSuccess, ErrorResponse onFailed) {
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
        // The body is serialized once here, so later changes to the arguments do not affect the
        // request.
        this.messageBody = CreateMessage(userId, cardId);
	}

    public string messageBody { get; private set; }

	private static string CreateMessage(int userId, string cardId) {
        Dictionary<string, object> node = new Dictionary<string, object>();
        node.Add("user_idx", userId);
        node.Add("card_id", cardId);
		return MiniJSON.Json.Serialize(node);
	}

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }

        int maxAmount = 0;
        if (!Parse(response, out maxAmount)) {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        onSuccess(maxAmount);
    }

    /// <summary>
    /// A missing status fails the parse. A status of 0 counts as success with maxAmount 0, and
    /// max_amount is not read. Any other status reads max_amount, for example status 1 with
    /// max_amount 5 gives 5.
    /// </summary>
    private static bool Parse(string response, out int maxAmount) {
        maxAmount = 0;
		
		var node = Json.Deserialize(response) as Dictionary<string, object>;
		if (node == null) {
            return false;
        }

        int status = 0;
        if (!JsonUtil.GetIntValue(node, "status", out status)) {
            return false;
        }
        if (status == 0) {
            return true;
        }

        maxAmount = JsonUtil.GetIntValue(node, "max_amount");
        return true;
	}

    int[] RequestHandler.normalCodes {
        get { return RequestCard.normalCodes; }
    }

    string RequestHandler.pageName {
        get { return RequestCard.pageName; }
    }
}

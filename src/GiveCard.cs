/*
 * Asks the server to give a card from one user to a friend and reports the outcome as a
 * GiveCardResult. OnResponse sends transport failures and unreadable bodies to onFailed. Otherwise
 * the parsed Result goes to onSuccess even when its status says the give did not happen, so
 * callers have to check isSuccess. Result.Parse requires a status field and fills the
 * give-allowance fields with defaults when they are absent.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class GiveCard : RequestHandler {
    const string pageName = "jbn_give_card.php";
    static readonly int[] normalCodes = new int[] {
        2700,     // Success
        2710,     // Fail(Unknown)
        2720,     // No Card
        2730      // Can't Give
    };

    readonly Action<GiveCardResult> onSuccess;
    readonly ErrorResponse onFailed;

    public GiveCard(int userId, int friendId, Action<GiveCardResult> onSuccess, ErrorResponse onFailed) {
        messageBody = CreateMessage(userId, friendId);
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    public string messageBody { get; private set; }

    private static string CreateMessage(int userId, int friendId) {
        var dic = new Dictionary<string, object>(2);
        dic.Add("user_idx", userId);
        dic.Add("friend_id", friendId);
        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            // A transport failure carries only the server code, which is wrapped directly.
            onFailed(new GameServerError(code));
            return;
        }
        var result = Result.Parse(response);
        if (result == null) {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        onSuccess(result);
    }

    int[] RequestHandler.normalCodes { get { return normalCodes; } }

    string RequestHandler.pageName { get { return pageName; } }

    /// <summary>
    /// Implements GiveCardResult privately, so callers see only the interface and never this
    /// concrete type.
    /// </summary>
    private class Result : GiveCardResult {

        public bool isSuccess { get; private set; }
        public int availableGiveAmount { get; private set; }
        public CardGrade availableGiveGrade { get; private set; }
        public int userLevel { get; private set; }
        public int userExp { get; private set; }

        public static Result Parse(string response) {
            var dataNode = Json.Deserialize(response) as Dictionary<string, object>;
            if (dataNode == null) {
                return null;
            }

            int status = 0;
            // status is the only required field; without it the whole reply is rejected as a parse
            // error.
            if (!JsonUtil.GetIntValue(dataNode, "status", out status)) {
                return null;
            }

            // Missing allowance fields default to 0 and CardGrade.UNDEFINED instead of failing the
            // parse.
            int availableGiveAmount = JsonUtil.GetIntValue(dataNode, "available_give_amount", 0);
            CardGrade availableGiveGrade = (CardGrade)JsonUtil.GetIntValue(dataNode, "available_give_total_grade", (int)CardGrade.UNDEFINED);

            var result = new Result();
            // Any non-zero status counts as success: 1 gives true, 0 gives false.
            result.isSuccess = status != 0;
            result.availableGiveAmount = availableGiveAmount;
            result.availableGiveGrade = availableGiveGrade;

            return result;
        }
    }
}

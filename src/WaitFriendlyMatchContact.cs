/*
 * Polls the server while a friend is being contacted for a friendly match, and passes the reply's
 * limit time to onSuccess. OnResponse stores the parsed status and limit time and clears any
 * previous error. Drop and unknown statuses then go to onError, which SaveError wraps so that the
 * error is kept and the status forced to Drop. waitReceived is true only while the status is Wait,
 * and ReportResult succeeds whenever no error is stored.
 */
using System.Collections.Generic;
using MiniJSON;
using System;

public class WaitFriendlyMatchContact : PollingRequestHandler, RequestHandler {
    private static readonly int[] normalCodes = new int[] { 3200, 3210, 3220 };
    private const string pageName = "norratia_friendly_match_contact_wait.php";

    private readonly System.Action<DateTime> onSuccess;
    private readonly ErrorResponse onError;

    public WaitFriendlyMatchContact(int userId, int friendId, System.Action<DateTime> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(userId, friendId);
        this.onSuccess = onSuccess;
        // SaveError runs before the caller's handler on every failure.
        this.onError = this.SaveError + onError;
    }

    public string messageBody {
        get;
        private set;
    }

    GameServerError error;
    private void SaveError(GameServerError error) {
        this.error = error;
        this.currentStatus = MatchStatus.Drop;
    }

    private static string CreateMessage(int userId, int friendId) {
        var data = new Dictionary<string, object>(2);
        data.Add("user_idx", userId);
        data.Add("friend_idx", friendId);
        return Json.Serialize(data);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            this.onError(new GameServerError(code));
            return;
        }
        Result result = Result.Parse(response);
        if (result == null) {
            this.onError(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        this.currentStatus = result.status;
        this.limitTime = result.limitTime;
        // Cleared before the status switch, so only a failure from this reply remains stored.
        this.error = null;

        switch (currentStatus) {
            case MatchStatus.Contact:
            case MatchStatus.Wait:
                break;
            case MatchStatus.Drop:
                // A Drop reply is reported as a canceled friendly match. Values outside 0 to 2
                // fall to the default case and keep only the server code.
                this.onError(new GameServerError(GameServerError.Defined.FRIENDLY_MATCH_CANCELED, code));
                break;
            default:
                this.onError(new GameServerError(code));
                break;
        }
    }
    /// <summary>
    /// Stays MinValue unless the last reply had Contact status with a readable limit_time.
    /// </summary>
    private DateTime limitTime = DateTime.MinValue;
    public bool ReportResult() {
        if (this.error != null) {
            return false;
        }
        this.onSuccess(limitTime);
        return true;
    }


    private MatchStatus currentStatus = MatchStatus.Wait;

    private enum MatchStatus {
        Contact,
        Wait,
        Drop
    }

    public bool waitReceived {
        get { return (this.currentStatus == MatchStatus.Wait); }
    }

    private class Result {
        public Result() {
        }

        public MatchStatus status {
            get;
            private set;
        }
        public DateTime limitTime {
            get;
            private set;
        }

        public static WaitFriendlyMatchContact.Result Parse(string response) {
            var root = Json.Deserialize(response) as Dictionary<string, object>;
            // The out argument replaces the initial 1 on every path, and a missing match_status
            // returns null.
            int status = 1;
            if (JsonUtil.GetIntValue(root, "match_status", out status) == false) {
                return null;
            }
            var limitTime = GetLimitTime(root, (MatchStatus)status);
            var ret = new WaitFriendlyMatchContact.Result();
            ret.status = (MatchStatus)status;
            ret.limitTime = limitTime;
            return ret;
        }

        /// <summary>
        /// Only Contact status (0) reads limit_time. Other statuses give DateTime.MinValue, which
        /// is also the default passed for the limit_time lookup.
        /// </summary>
        private static System.DateTime GetLimitTime(Dictionary<String, Object> root, MatchStatus status) {
            if (status != MatchStatus.Contact) {
                return System.DateTime.MinValue;
            }

            return JsonUtil.GetTimeValue(root, "limit_time", System.DateTime.MinValue);
        }
    }

    string RequestHandler.pageName {
        get { return WaitFriendlyMatchContact.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return WaitFriendlyMatchContact.normalCodes; }
    }
}

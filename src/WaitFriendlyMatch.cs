/*
 * Polls the server while waiting for a friendly match, reporting success once the match starts or
 * an error when it is dropped. OnResponse stores the parsed match_status. waitReceived stays true
 * while the status is Wait, and ReportResult calls onSuccess unless an error was recorded.
 * SaveError is combined ahead of the caller's fail handler, so every failure records the error and
 * forces the status to Drop.
 */
using System.Collections.Generic;
using MiniJSON;


public class WaitFriendlyMatch : PollingRequestHandler, RequestHandler {
    private static readonly int[] normalCodes = new int[] { 3100, 3110, 3120 };
    private const string pageName = "norratia_friendly_match_wait.php";
    private readonly System.Action onSuccess;
    private readonly ErrorResponse onFail;

    public WaitFriendlyMatch(int userId, int matchIndex, System.Action onSuccess, ErrorResponse onFail) {
        this.messageBody = CreateMessage(userId, matchIndex);
        this.onSuccess = onSuccess;
        this.onFail = this.SaveError + onFail;
    }

    public string messageBody {
        get;
        private set;
    }

    private static string CreateMessage(int userId, int matchIndex) {
        var data = new Dictionary<string, object>(2);
        data.Add("user_idx", userId);
        data.Add("match_idx", matchIndex.ToString());
        return Json.Serialize(data);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            this.onFail(new GameServerError(code));
            return;
        }

        // The status is written straight into currentStatus, so a failed parse leaves it at Drop.
        if (WaitFriendlyMatch.ParseResponse(response, out this.currentStatus) == false) {
            this.onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        switch (currentStatus) {
            case MatchStatus.Start:
            case MatchStatus.Wait:
                // A Start or Wait reply clears any earlier error so that ReportResult can succeed.
                this.error = null;
                break;
            case MatchStatus.Drop:
            // Drop and any value outside 0 to 2, such as 5, fail as CANNOT_FIND_OPPONENT.
            default:
                this.onFail(new GameServerError(GameServerError.Defined.CANNOT_FIND_OPPONENT, code));
                return;
        }
    }

    private enum MatchStatus {
        Start,
        Wait,
        Drop
    }

    private MatchStatus currentStatus = MatchStatus.Wait;

    public bool waitReceived {
        get { return (this.currentStatus == MatchStatus.Wait); }
    }

    GameServerError error;
    private void SaveError(GameServerError error) {
        this.error = error;
        this.currentStatus = MatchStatus.Drop;
    }

    /// <summary>
    /// Runs onSuccess whenever no error is stored, which is the case after a Start or Wait reply.
    /// </summary>
    public bool ReportResult() {
        if (this.error != null) {
            return false;
        }
        this.onSuccess();
        return true;
    }

    private static bool ParseResponse(string response, out MatchStatus status) {
        status = MatchStatus.Drop;
        var root = Json.Deserialize(response) as Dictionary<string, object>;
        if (root == null) {
            return false;
        }

        int statusValue = -1;
        if (JsonUtil.GetIntValue(root, "match_status", out statusValue) == false) {
            return false;
        }
        status = (MatchStatus)statusValue;
        return true;
    }


    string RequestHandler.pageName {
        get { return WaitFriendlyMatch.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return WaitFriendlyMatch.normalCodes; }
    }
}

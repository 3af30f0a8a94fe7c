/*
 * Submits a user's survey answers and reports whether the server accepted them. The body is built
 * once in the constructor. OnResponse maps a failed request to the server code and an unreadable
 * reply to PARSE_ERROR. Otherwise it passes onSuccess true for a nonzero status and false for 0.
 */
using System.Collections.Generic;
using MiniJSON;


public class Survey : RequestHandler {
    private static readonly int[] normalCodes = new int[] { 5600, 5601 };
    private const string pageName = "norratia_survey.php";
    private readonly System.Action<bool> onSuccess;
    private readonly ErrorResponse onError;

    public Survey(int userId, List<int> answer, System.Action<bool> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(userId, answer);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody {
        get;
        private set;
    }

    private static string CreateMessage(int userId, List<int> answer) {
        var Message = new Dictionary<string, object>(1);
        Message.Add("user_idx", userId);
        // Answers are sent only when at least three are given, and only the first three; with two
        // answers the body carries user_idx alone.
        if (3 <= answer.Count) {
            Message.Add("a1", answer[0]);
            Message.Add("a2", answer[1]);
            Message.Add("a3", answer[2]);
        }
        return Json.Serialize(Message);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            this.onError(new GameServerError(code));
            return;
        }
        bool result = false;
        if (Survey.Parse(response, out result) == false) {
            this.onError(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        this.onSuccess(result);
    }

    /// <summary>
    /// Returns false when the body is not a JSON object or has no integer status, and result then
    /// stays false. A status of 0 parses successfully with result false.
    /// </summary>
    private static bool Parse(string response, out bool result) {
        result = false;
        Dictionary<string, object> root = Json.Deserialize(response) as Dictionary<string, object>;
        if (root == null) {
            return false;
        }

        int status = 0;
        if (JsonUtil.GetIntValue(root, "status", out status) == false) {
            return false;
        }
        result = (status != 0);
        return true;
    }

    string RequestHandler.pageName {
        get { return Survey.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return Survey.normalCodes; }
    }

}

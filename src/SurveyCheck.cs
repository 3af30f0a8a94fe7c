/*
 * Asks the server about a user's survey, sending only the user id, and passes onSuccess true when
 * the reply's status is nonzero. A failed request reports the server code, and a reply without a
 * readable status reports PARSE_ERROR.
 */
using System.Collections.Generic;
using MiniJSON;


public class SurveyCheck : RequestHandler {
    private static readonly int[] normalCodes = new int[] { 5500 };
    private const string pageName = "norratia_survey_check.php";
    private readonly System.Action<bool> onSuccess;
    private readonly ErrorResponse onError;

    public SurveyCheck(int userId, System.Action<bool> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(userId);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody {
        get;
        private set;
    }

    private static string CreateMessage(int userId) {
        var Message = new Dictionary<string, object>(1);
        Message.Add("user_idx", userId);
        return Json.Serialize(Message);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            this.onError(new GameServerError(code));
            return;
        }
        bool result = false;
        if (SurveyCheck.Parse(response, out result) == false) {
            this.onError(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        this.onSuccess(result);
    }

    /// <summary>
    /// The out value stays false on every failure path, and any nonzero status, such as 1 or 2,
    /// yields true.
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
        get { return SurveyCheck.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return SurveyCheck.normalCodes; }
    }
}

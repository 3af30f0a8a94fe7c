/*
 * Sends a user's social id to the server and reports whether the update succeeded. The constructor
 * serializes user_idx and social_id once. OnResponse sends failed requests and unreadable replies
 * to onFailed. Otherwise it passes onSuccess true for a nonzero status and false for 0.
 */
using System.Collections.Generic;
using MiniJSON;


public class UpdateProfile : RequestHandler {
    private static readonly string pageName = "norratia_update_social.php";
    private static readonly int[] normalCodes = new int[] { 2400 };
    private readonly System.Action<bool> onSuccess;
    private readonly ErrorResponse onFailed;

    public UpdateProfile(int userId, string socialId, System.Action<bool> onSuccess, ErrorResponse onFailed) {
        this.messageBody = CreateMessage(userId, socialId);
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    public string messageBody {
        get;
        private set;
    }

    private static string CreateMessage(int userId, string socialId) {
        var data = new Dictionary<string, object>();
        data.Add("user_idx", userId);
        data.Add("social_id", socialId);

        return Json.Serialize(data);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            this.onFailed(new GameServerError(code));
            return;
        }
        bool isSuccessUpdate = false;
        if (UpdateProfile.Parse(response, out isSuccessUpdate) == false) {
            this.onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        // A zero status still goes to onSuccess, as false, rather than to onFailed.
        this.onSuccess(isSuccessUpdate);
    }

    /// <summary>
    /// Returns false when the reply is not a JSON object or has no integer status, and isSuccess is
    /// then left false.
    /// </summary>
    private static bool Parse(string response, out bool isSuccess) {
        isSuccess = false;
        Dictionary<string, object> root = Json.Deserialize(response) as Dictionary<string, object>;
        if (root == null) {
            return false;
        }

        int status = 0;
        if (JsonUtil.GetIntValue(root, "status", out status) == false) {
            return false;
        }
        isSuccess = (status != 0);
        return true;
    }

    string RequestHandler.pageName {
        get { return UpdateProfile.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return UpdateProfile.normalCodes; }
    }

}

/*
 * Asks the server to remove a user and reports whether the server's status says it worked. The
 * body holds only user_idx. OnResponse sends transport failures and unparsable replies to onError
 * and otherwise calls onSuccess with a bool, so a refused quit still arrives as onSuccess(false).
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class QuitUser : RequestHandler
{
	const string pageName = "jbn_quit.php";
	/// <summary>
	/// Four codes count as normal responses for this page.
	/// </summary>
	static readonly int[] normalCodes = new int[]{
		4300,
		4301,
		4303,
		4305
	};

	readonly Action<bool> onSuccess;
	readonly ErrorResponse onError;

	public QuitUser(int userId, Action<bool> onSuccess, ErrorResponse onError) {
		this.messageBody = CreateMessage(userId);
		
		this.onSuccess = onSuccess;
		this.onError = onError;
	}

    public string messageBody { get; private set; }


	static string CreateMessage(int userId) {
		var body = new Dictionary<string, object>(1);
		body.Add("user_idx", userId);

		return Json.Serialize(body);
	}


    public void OnResponse(bool isSuccess, string response, int code) {
    	if(!isSuccess) {
			this.onError(new GameServerError(code));
			return;
		}

		bool result = false;
		if(!Parse(response, out result)) {
			this.onError(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		this.onSuccess(result);
    }

    /// <summary>
    /// Returns false only when the reply is not a JSON object or has no integer status. The out
    /// value is true for any non-zero status.
    /// </summary>
    static bool Parse(string response, out bool result) {
		result = false;
		var responseData = Json.Deserialize(response) as Dictionary<string, object>;
		if(responseData == null) {
			return false;
		}

		int status = 0;
		if(JsonUtil.GetIntValue(responseData, "status", out status) == false) {
			return false;
		}

		result = (status != 0);
		return true;
    }



    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }
}

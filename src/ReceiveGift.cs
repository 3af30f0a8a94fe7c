/*
 * Claims one gift by its index for a user and reports whether the server's status marked it as
 * received. The body carries user_idx and gift_idx. OnResponse parses status into a bool for
 * onSuccess and sends unparsable replies to onFailed as a parse error.
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class ReceiveGift : RequestHandler
{
	const string pageName = "jbn_gift_get.php";
	static readonly int[] normalCodes = new int[]{ 4800 };


	readonly Action<bool> onSuccess;
	readonly ErrorResponse onFailed;


	public ReceiveGift(int userId, int giftIndex, Action<bool> onSuccess, ErrorResponse onFailed) {
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
		this.messageBody = CreateMessage(userId, giftIndex);
	}


	public string messageBody { get; private set; }


	static string CreateMessage(int userId, int giftIndex) {
		var body = new Dictionary<string, object>();
		body.Add("user_idx", userId);
		body.Add("gift_idx", giftIndex);
		
		return Json.Serialize(body);
	}

	public void OnResponse(bool isSuccess, string response, int code) {
		bool result = false;
		if(Parse(response, out result) == false) {
			this.onFailed.Invoke(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		this.onSuccess.Invoke(result);
	}

	/// <summary>
	/// Fails only when the reply is not a JSON object or has no integer status. Any non-zero status
	/// gives true, and 0 gives false.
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


    int[] RequestHandler.normalCodes { get { return normalCodes; } }
    string RequestHandler.pageName { get { return pageName; } }
}

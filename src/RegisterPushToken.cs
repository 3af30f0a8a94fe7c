/*
 * Registers the device's new push token for the local player, along with a language code. The user
 * id comes from LocalPlayerController instead of a parameter, and CreateMessgae maps the current
 * language to a small integer. OnResponse sends transport failures and unparsable replies to
 * onFailed. Otherwise it calls onSuccess with true for any non-zero status.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;


public class RegisterPushToken : RequestHandler
{
	const string pageName = "jbn_push_gcm.php";
	/// <summary>
	/// Four codes count as normal responses for this page.
	/// </summary>
	static readonly int[] normalCodes = new int[] {
		3800,
		3810,
		3820,
		3830
	};


	readonly Action<bool> onSuccess;
	readonly ErrorResponse onFailed;


	public RegisterPushToken(string oldToken, string newToken, Action<bool> onSuccess, ErrorResponse onFailed) {
		// This needs an existing local player with a positive id. Otherwise the constructor
		// returns before messageBody and the callbacks are set.
		if(!LocalPlayerController.hasInstance || LocalPlayerController.Instance.id <= 0) {
			return;
		}

		this.messageBody = CreateMessgae(LocalPlayerController.Instance.id, oldToken, newToken);

		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
	}


    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }
    public string messageBody { get; private set; }


    static string CreateMessgae(int id, string oldToken, string newToken) {
    	var body = new Dictionary<string, object>(3);
		body.Add("user_idx", id);
		body.Add("new_token", newToken);

		// Only five languages have codes, and English and all other languages map to 0. For
		// example, Thai sends lang_type 2 and German sends 0.
		int language = 0;
		switch(LocalPropertyManager.GetCurrentLanguage()) {
		case SystemLanguage.English: language = 0; break;
		case SystemLanguage.Indonesian: language = 1; break;
		case SystemLanguage.Thai: language = 2; break;
		case SystemLanguage.Portuguese: language = 3; break;
		case SystemLanguage.Spanish: language = 4; break;
		default:
			language = 0; break;
		}

		body.Add("lang_type", language);


		return Json.Serialize(body);
    }


    public void OnResponse(bool isSuccess, string response, int code) {
    	if(!isSuccess) {
			this.onFailed.Invoke(new GameServerError(code));
			return;
		}


		bool result = false;
		if(!ParseResponse(response, out result)) {
			this.onFailed.Invoke(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		this.onSuccess.Invoke(result);
    }

    static bool ParseResponse(string response, out bool isSuccess) {
		isSuccess = false;

		var dict = Json.Deserialize(response) as Dictionary<string, object>;
		if(dict == null) {
			return false;
		}

		int status;
		if(!JsonUtil.GetIntValue(dict, "status", out status)) {
			return false;
		}

		isSuccess = (status != 0);
		return true;
    }
}

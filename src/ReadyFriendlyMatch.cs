/*
 * Marks a user as ready for a friendly match, sending the lobby nickname and the equipped market
 * items, and reports the waiting state. The reply's match_idx and match_status are parsed into a
 * nested Result. Start and Wait both reach onSuccess with the match number and whether a match was
 * found. A gold shortage and a dropped match become specific errors for onFail.
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class ReadyFriendlyMatch : RequestHandler
{
	/// <summary>
	/// Holds the parsed reply, and both of its properties can be set only from Parse.
	/// </summary>
	class Result
	{
		public int waitingNumber { get; private set; }
		public JsonConstants.WaitingStatus status { get; private set; }

		public static ReadyFriendlyMatch.Result Parse(string response) {
			var dict = Json.Deserialize(response) as Dictionary<string, object>;
			if(dict == null) {
				return null;
			}


			int number = 0;
			if(!JsonUtil.GetIntValue(dict, "match_idx", out number)) {
				return null;
			}

			int status = 0;
			if(!JsonUtil.GetIntValue(dict, "match_status", out status)) {
				return null;
			}


			var result = new Result();
			result.waitingNumber = number;
			// The raw status is cast into WaitingStatus without a range check.
			result.status = (JsonConstants.WaitingStatus)status;

			return result;
		}
    }


    const string pageName = "jbn_friendly_match_ready.php";
	static readonly int[] normalCodes = new int[]{
		3300,
		3301
	};


	/// <summary>
	/// The first argument is the match number from match_idx. The second is true only when the
	/// status is Start.
	/// </summary>
	readonly Action<int, bool> onSuccess;
    readonly ErrorResponse onFail;

	public ReadyFriendlyMatch(int userId, IList<int> equipItems, Action<int, bool> onSuccess, ErrorResponse onFail) {
		this.messageBody = CreateMessage(userId, equipItems);


		this.onSuccess = onSuccess;
        this.onFail = onFail;
	}


    public string messageBody { get; private set; }


	static string CreateMessage(int userId, IList<int> equipItems) {
		var body = new Dictionary<string, object>(3);
	    body.Add("user_idx", userId);
	    // The nickname is read from the shared lobby state when the request is built, so the value
	    // current at that moment is the one sent.
	    body.Add("nickname", LocalPlayer.Lobby.nickName);
	    // The equipped item ids are sent as a JSON array under market_item.
	    body.Add("market_item", equipItems);

	    return Json.Serialize(body);
	}


    public void OnResponse(bool isSuccess, string response, int code) {
    	if(!isSuccess) {
			this.onFail(new GameServerError(code));
			return;
		}

		var result = ReadyFriendlyMatch.Result.Parse(response);
		if(result == null) {
			this.onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}


		switch(result.status) {
		case JsonConstants.WaitingStatus.Start: // 듀얼 찾음.
        case JsonConstants.WaitingStatus.Wait:  // 듀얼 찾는 중.
            {
                var isMatched = result.status == JsonConstants.WaitingStatus.Start;
                this.onSuccess(result.waitingNumber, isMatched);
            }
            break;
		case JsonConstants.WaitingStatus.NotEnoughGolds: // 돈이 부족함,
			this.onFail(new GameServerError(GameServerError.Defined.NOT_ENOUGH_GOLDS, code));
			break;
		case JsonConstants.WaitingStatus.Drop: // 듀얼 취소,
			this.onFail(new GameServerError(GameServerError.Defined.FRIENDLY_MATCH_CANCELED, code));
			break;
		}
    }



	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }
}

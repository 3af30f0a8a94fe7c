/*
 * Sends one turn's input for a duel to the game server and reports the outcome through two
 * callbacks. The constructor builds messageBody from the duel, the user and the command. The
 * caller's transport later posts it to pageName and passes the reply to OnResponse. A transport
 * failure, an unparsable reply or any move status other than Confirmed ends in onFailed, and only
 * Confirmed reaches onSuccess.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class PlayMyTurn : RequestHandler
{
	/// <summary>
	/// The values follow declaration order, so move_check 0, 1 and 2 from the server map to Failed,
	/// Confirmed and Dropped.
	/// </summary>
	public enum MoveStatus
	{
		Failed,
		Confirmed,
		Dropped
	}


	static readonly string _pageName = "jbn_duel_input.php";
	readonly System.Action onSuccess;
	readonly ErrorResponse onFailed;

	static readonly int[] _normalCodes = new int[]{
		5000
	};
	public int[] normalCodes { get { return _normalCodes; } }
	public string pageName { get { return _pageName; } }
	public string messageBody { get; set; }

	public PlayMyTurn(int duelId, int userId, UserInputs command,
	                  System.Action onSuccess, ErrorResponse onFailed) {
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
		this.messageBody = CreateMessage(duelId, userId, command);
	}

	public void OnResponse(bool isSuccess, string response, int code) {
		if(!isSuccess) {
			this.onFailed(new GameServerError(code));
			return;
		}

		MoveStatus status;
		if(!ParseResponse(response, out status)) {
			this.onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		switch(status) {
		case MoveStatus.Confirmed:
			this.onSuccess();
			break;
		// Dropped is reported as a server access failure rather than a generic error.
		case MoveStatus.Dropped:
			this.onFailed(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER, code));
			break;
		// This covers Failed and any out-of-range move_check value, which the cast in
		// ParseResponse keeps as an unnamed enum value.
		default:
			this.onFailed(new GameServerError(code));
			break;
		}
	}


	static string CreateMessage(int duelId, int userId, UserInputs command) {
		var parameters = new Dictionary<string, object>();
		// duel_idx is sent as a string, while user_idx stays an int.
		parameters.Add("duel_idx", duelId.ToString());
		parameters.Add("user_idx", userId);

		// The command's fields go into the same dictionary, so they are serialized with the two
		// ids as one flat JSON object.
		UserInputsSerializer.AddToJsonObject(command, parameters);

		return Json.Serialize(parameters);
	}

	static bool ParseResponse(string response, out MoveStatus status) {
		status = MoveStatus.Failed;

		var dict = Json.Deserialize(response) as Dictionary<string, object>;
		if(dict == null) {
			return false;
		}

		int moveStatus;
		if(!JsonUtil.GetIntValue(dict, "move_check", out moveStatus)) {
			return false;
		}

		// The cast is unchecked: move_check 7 gives MoveStatus 7, which OnResponse handles in its
		// default branch.
		status = (MoveStatus)moveStatus;
		return true;
	}
}

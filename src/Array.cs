/*
 * Builds the client's requests to a game server and turns each reply into a callback, plus two
 * result objects made on the client without a server call. Each RequestHandler class serializes
 * its parameters to JSON with MiniJSON once, in its constructor. It exposes that body along with a
 * server page name and a list of normal response codes, and later receives the reply through
 * OnResponse. OnResponse checks the transport flag first, then parses the JSON body and calls
 * either the success callback or the error callback with a GameServerError. FriendlyMatchCancel
 * differs: it only records the reply code and reports it later through its polling members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gem purchase result built on the client: the constructor finds the bundle in
/// StaticData.ShopSaleList.gems by id and adds its amount to the gems the lobby currently holds.
/// </summary>
public class ProxyPurchaseGemResult : PurchaseResult, RawCurrencyInfo
{
	public ProxyPurchaseGemResult(string productId)
	{
		var bundle = StaticData.ShopSaleList.gems.Find(_ => _.id == productId);
		// Worked example: with 120 gems in the lobby and a bundle amount of 50, freeGems becomes
		// 170. The value is computed once here and does not follow later changes to the lobby.
		freeGems = LocalPlayer.Lobby.gems + bundle.amount;
	}

	public int freeGems { get; private set; }
	/// <summary>
	/// The remaining members are fixed values: no cash gems, golds reported as -1, and the purchase
	/// always reported as successful.
	/// </summary>
	public int cashGems { get { return 0; } }
	public int golds { get { return -1; } }
	public bool isSuccess { get { return true; } }
}


/// <summary>
/// Game result for a match settled on the client: every reward field gets its empty value, and only
/// the winner and both players' scores come from the given Scores.
/// </summary>
public class SingleGameResult : GameResult
{
	public SingleGameResult(Scores score)
	{
		canReceiveChest = false;
		chest = ChestType.Silver;
		golds = 0;
		trophyDiff = 0;
		isFriendlyMatch = false;
		// The winner comes from RequestGameResult.FindWinner using the same scores that fill both
		// player entries below.
		winner = RequestGameResult.FindWinner(score);
		hasReward = false;
		// Exactly two entries are built, one for the local side and one for the opponent, so
		// GetPlayerInfo can look up either side.
		playerInfos = new[] {
			CreateInfo(score, Tile.Owner.My),
			CreateInfo(score, Tile.Owner.Opponent)
		};
	}

	public Tile.Owner winner { get; private set; }
	public int trophyDiff { get; private set; }
	public bool isFriendlyMatch { get; private set; }
	public ChestType chest { get; private set; }
	public bool canReceiveChest { get; private set; }

	public int golds { get; private set; }

	public bool hasReward { get; private set; }
	public List<int> chestRange { get; private set; }

	/// <summary>
	/// Searches the two entries built in the constructor for the one whose affiliation equals the
	/// given side.
	/// </summary>
	public PlayerInfoForResult GetPlayerInfo(Tile.Owner affiliation)
	{
		return playerInfos.Find(_ => _.affiliation == affiliation);
	}

	/// <summary>
	/// Per-side entry: the score is copied from Scores at construction, and trophy is fixed at 0 by
	/// CreateInfo.
	/// </summary>
	private class PlayerInfo : PlayerInfoForResult
	{
		public readonly Tile.Owner affiliation;

		public PlayerInfo(Tile.Owner affiliation, int score, int trophy)
		{
			this.affiliation = affiliation;
			this.score = score;
			this.trophy = trophy;
		}

		/// <summary>
		/// Read from the DuelManager singleton on each access rather than stored, so it reflects
		/// whatever that manager holds at the time.
		/// </summary>
		public DuelPlayerInfo info { get { return SingletonWithoutMono<DuelManager>.Instance.GetPlayerInfo(affiliation); } }
		public int score { get; private set; }
		public int trophy { get; private set; }
	}

	private PlayerInfo[] playerInfos;

	private static PlayerInfo CreateInfo(Scores score, Tile.Owner affiliation)
	{
		// Indexes Scores by side, so the entry's score is the value for that affiliation at the
		// moment the result is built.
		return new PlayerInfo(affiliation, score[affiliation], 0);
	}

}
/// <summary>
/// Request that activates a chest by id. A successful reply carries the server time and the chest's
/// open time, and both must parse for the success callback to run.
/// </summary>
public class ActivateChest : RequestHandler
{
	private const string _pageName = "jbn_activate_chest.php";
	private readonly Action<ActivateChestResult> onSuccess;
	private readonly ErrorResponse onFail;

	public ActivateChest(int userId, string chestId, Action<ActivateChestResult> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, chestId);
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	public string pageName { get { return _pageName; } }
	public int[] normalCodes { get { return _normalCodes; } }

	public string messageBody { get; private set; }

	/// <summary>
	/// 1500 is the single response code this request lists as normal.
	/// </summary>
	private static readonly int[] _normalCodes = new[] { 1500 };

	/// <summary>
	/// Produces a JSON object with the user index as a number and the chest id as a string, e.g.
	/// {"user_idx":7,"chest_id":"c1"}.
	/// </summary>
	private static string CreateMessage(int userId, string chestId)
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("user_idx", userId);
		parameter.Add("chest_id", chestId);
		return MiniJSON.Json.Serialize(parameter);
	}

	/// <summary>
	/// Transport failure and parse failure both go to onFail; the parse case is tagged PARSE_ERROR
	/// and keeps the server code.
	/// </summary>
	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFail(new GameServerError(code));
			return;
		}

		Result result;
		if (ParseResponse(response, out result) == false)
		{
			onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		onSuccess(result);
	}

	private bool ParseResponse(string response, out Result result)
	{
		// Assigns a default first so the out parameter is set on every early return; the caller
		// discards it whenever this returns false.
		result = new Result(SingletonWithoutMono<ServerClock>.Instance.now, DateTime.MinValue);

		var source = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		// A reply that is not a JSON object counts as a parse failure.
		if (source == null) return false;
		
		DateTime openAt;
		// Both times are required; missing either one makes the whole reply a parse failure.
		if (MiniJSON.JsonUtil.GetTimeValue(source, "open_time", out openAt) == false)
			return false;

		DateTime serverTime;
		if (MiniJSON.JsonUtil.GetTimeValue(source, "server_time", out serverTime) == false)
			return false;

		// Built only after both values were read, so a true return always pairs the server time
		// with the open time.
		result = new Result(serverTime, openAt);
		return true;
	}

	private class Result : ActivateChestResult
	{
		public Result(DateTime serverTime, DateTime openAt)
		{
			this.serverTime = serverTime;
			this.openAt = openAt;
		}

		public DateTime serverTime { get; private set; }
		public DateTime openAt { get; private set; }
	}
}
/// <summary>
/// Ad reward request for a chest. The reply's integer status is passed to the success callback,
/// which may be null.
/// </summary>
public class AdRewardForChest : RequestHandler
{
	public const string pageName = "jbn_adchest.php";
	public static readonly int[] normalCodes = new[] { 6600 };
	private readonly Action<int> onSuccess;
	private readonly ErrorResponse onError;

	public AdRewardForChest(int userIdx, string chestId, Action<int> onSuccess, ErrorResponse onError)
	{
		messageBody = CreateMessage(userIdx, chestId);
		this.onSuccess = onSuccess;
		this.onError = onError;
	}

	public string messageBody { get; private set; }

	/// <summary>
	/// Explicit implementations map the interface members onto the public constant and the static
	/// array.
	/// </summary>
	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	private string CreateMessage(int userIdx, string chestId)
	{
		var dict = new Dictionary<string, object>(2);
		dict.Add("user_idx", userIdx);
		dict.Add("chest_id", chestId);
		return MiniJSON.Json.Serialize(dict);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onError(new GameServerError(code));
			return;
		}

		// Parse returns 0 both for a reply that is not a JSON object and for a missing status, so
		// the callback cannot tell those cases apart from a real status of 0.
		var status = Parse(response);
		if (onSuccess != null)
			onSuccess(status);
	}

	/// <summary>
	/// Reads the "status" integer: {"status":2} yields 2, while an empty or non-object reply yields
	/// 0.
	/// </summary>
	private int Parse(string response)
	{
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return 0;

		int status;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return 0;

		return status;
	}
}
/// <summary>
/// Ad reward request for the market. It follows the same flow as the chest variant, but the body
/// holds only the user index and the normal code is 6500.
/// </summary>
public class AdRewardForMarket : RequestHandler
{
	public const string pageName = "jbn_admarket.php";
	public static readonly int[] normalCodes = new[] { 6500 };
	private readonly Action<int> onSuccess;
	private readonly ErrorResponse onError;

	public AdRewardForMarket(int userIdx, Action<int> onSuccess, ErrorResponse onError)
	{
		messageBody = CreateMessage(userIdx);
		this.onSuccess = onSuccess;
		this.onError = onError;
	}

	public string messageBody { get; private set; }

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	private string CreateMessage(int userIdx)
	{
		var dict = new Dictionary<string, object>(1);
		dict.Add("user_idx", userIdx);
		return MiniJSON.Json.Serialize(dict);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onError(new GameServerError(code));
			return;
		}

		// As with the chest variant, a zero here covers both an unreadable reply and a status of
		// 0.
		var status = Parse(response);
		if (onSuccess != null)
			onSuccess(status);
	}

	private int Parse(string response)
	{
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return 0;

		int status;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return 0;

		return status;
	}
}
/// <summary>
/// Ad reward request tied to a duel, with the same status handling as the other ad requests and
/// normal code 6700.
/// </summary>
public class AdRewardForTrophy : RequestHandler
{
	public const string pageName = "jbn_adtrophy.php";
	public static readonly int[] normalCodes = new[] { 6700 };
	private readonly Action<int> onSuccess;
	private readonly ErrorResponse onError;

	public AdRewardForTrophy(int userIdx, int duelIdx, bool isAutoMatch, Action<int> onSuccess, ErrorResponse onError)
	{
		messageBody = CreateMessage(userIdx, duelIdx, isAutoMatch);
		this.onSuccess = onSuccess;
		this.onError = onError;
	}

	public string messageBody { get; private set; }

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	private string CreateMessage(int userIdx, int duelIdx, bool isAutoMatch)
	{
		var dict = new Dictionary<string, object>(3);
		dict.Add("user_idx", userIdx);
		dict.Add("duel_idx", duelIdx);
		// The bool is sent as an integer: 1 for auto match, 0 otherwise.
		dict.Add("auto_match", isAutoMatch ? 1 : 0);
		return MiniJSON.Json.Serialize(dict);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onError(new GameServerError(code));
			return;
		}

		var status = Parse(response);
		if (onSuccess != null)
			onSuccess(status);
	}

	private int Parse(string response)
	{
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return 0;

		int status;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return 0;

		return status;
	}
}
/// <summary>
/// Reports use of an item in auto match; any reply that passes the transport check counts as
/// success, and its body is not read.
/// </summary>
public class AutomatchItem : RequestHandler
{
	private const string pageName = "jbn_automatch_item.php";
	private static readonly int[] normalCodes = new[] { 6800 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFail;
	
	public AutomatchItem(int userId, string itemId, Action<bool> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, itemId);
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	public string messageBody { get; private set; }

	private string CreateMessage(int userId, string itemId)
	{
		var parameter = new Dictionary<string, object>(2);
		parameter.Add("user_idx", userId);
		parameter.Add("used_item_id", itemId);
		return MiniJSON.Json.Serialize(parameter);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFail(new GameServerError(code));
			return;
		}

		// Called with true regardless of the reply content.
		onSuccess(true);
	}

	/// <summary>
	/// Reads "duel_idx" from a reply, returning 0 when the reply is not a JSON object or the key is
	/// missing.
	/// </summary>
	public int Parse(string response)
	{
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return 0;

		int duelId;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "duel_idx", out duelId) == false)
			return 0;

		return duelId;
	}
}
/// <summary>
/// Cancels a pending match search identified by the waiting number; two response codes, 2300 and
/// 2310, are listed as normal.
/// </summary>
public class CancelFindOpponent : RequestHandler
{
	private const string pageName = "jbn_match_cancel.php";
	private static readonly int[] normalCodes = new[] { 2300, 2310 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFail;

	public CancelFindOpponent(int userId, int waitingNumber, Action<bool> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, waitingNumber);
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }
	
	public string messageBody { get; private set; }

	private static string CreateMessage(int userId, int waitingNumber)
	{
		var parameter = new Dictionary<string, object>(2);
		parameter.Add("user_idx", userId);
		// The match index is sent as a string (waiting number 42 becomes "42"), unlike the numeric
		// user index.
		parameter.Add("match_idx", waitingNumber.ToString());
		return MiniJSON.Json.Serialize(parameter);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			// Transport failure is reported as CANNOT_ACCESS_TO_SERVER with the raw code attached,
			// unlike the other requests here, which wrap only the code.
			onFail(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER, code));
			return;
		}

		bool cancelResult = false;
		if (Parse(response, out cancelResult) == false)
		{
			onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}
		
		onSuccess(cancelResult);
	}

	/// <summary>
	/// Returns whether the reply could be read; the out value says whether the server's status was
	/// nonzero.
	/// </summary>
	private static bool Parse(string response, out bool isSuccess)
	{
		isSuccess = false;

		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return false;

		int status = 0;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return false;

		// Any nonzero status counts as cancelled, so 1 or -1 give true and 0 gives false.
		isSuccess = status == 0 ? false : true;
		return true;
	}
}
/// <summary>
/// Requests a switch to auto match for a duel; success requires the reply to carry a positive duel
/// index.
/// </summary>
public class ChangeAutoMatch : RequestHandler
{
	private const string pageName = "jbn_change_automatch.php";
	private static readonly int[] normalCodes = new[] { 5900 };
	private readonly Action<int> onSuccess;
	private readonly ErrorResponse onFail;

	public ChangeAutoMatch(int userId, int duelId, Action<int> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, duelId);
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	public string messageBody { get; private set; }

	private string CreateMessage(int userId, int duelId)
	{
		var parameter = new Dictionary<string, object>(2);
		parameter.Add("user_idx", userId);
		parameter.Add("duel_idx", duelId.ToString());
		return MiniJSON.Json.Serialize(parameter);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFail(new GameServerError(code));
			return;
		}
		
		var duelId = Parse(response);
		// A result of zero or below covers both an unreadable reply and a server value that is not
		// positive; both go to onFail with the original code.
		if (duelId > 0)
		{
			onSuccess(duelId);
			return;
		}

		onFail(new GameServerError(code));
	}

	public int Parse(string response)
	{
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return 0;

		int duelId;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "duel_idx", out duelId) == false)
			return 0;

		return duelId;
	}
}
/// <summary>
/// Changes the player's nickname. Code 5810 is listed as normal, so it reaches OnResponse, which
/// then routes it to the failure callback.
/// </summary>
public class ChangeNickname : RequestHandler
{
	private const string pageName = "jbn_nickname.php";
	private static readonly int[] normalCodes = new[] { 5800, 5810 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFail;

	public ChangeNickname(int userId, string nickname, Action<bool> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, nickname);
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }
	
	public string messageBody { get; private set; }

	private string CreateMessage(int userId, string nickname)
	{
		var parameter = new Dictionary<string, object>(2);
		parameter.Add("user_idx", userId);
		parameter.Add("nickname", nickname);
		return MiniJSON.Json.Serialize(parameter);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		// The code is negated before wrapping: 5810 becomes GameServerError(-5810), and a
		// transport failure with code 500 becomes -500.
		if (isSuccess == false || code == 5810)
		{
			onFail(new GameServerError(-code));
			return;
		}

		var isChanged = Parse(response);
		onSuccess(isChanged);
	}

	/// <summary>
	/// Maps a positive status to true. Zero, negative, missing or unreadable all give false, and
	/// the callback receives that value as whether the name changed.
	/// </summary>
	public bool Parse(string response)
	{
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return false;

		int status;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return false;

		return status > 0 ? true : false;
	}
}
/// <summary>
/// Confirms a purchase with the server by purchase id; the success callback receives whether the
/// reply's status was nonzero.
/// </summary>
public class CompletePurchase : RequestHandler
{
	private const string pageName = "jbn_purchaseok.php";
	private static readonly int[] normalCodes = new[] { 3600 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFailed;

	public CompletePurchase(int userId, int purchaseId, Action<bool> onSuccess, ErrorResponse onFailed)
	{
		messageBody = CreateMessage(userId, purchaseId);
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	public string messageBody { get; private set; }

	private static string CreateMessage(int userId, int purchaseId)
	{
		var dict = new Dictionary<string, object>(2);
		dict.Add("user_idx", userId);
		// The purchase id is sent as a string, while the user index stays a number.
		dict.Add("purchase_id", purchaseId.ToString());
		return MiniJSON.Json.Serialize(dict);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFailed(new GameServerError(code));
			return;
		}

		bool result = false;
		if (ParseResponse(response, out result) == false)
		{
			onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		onSuccess(result);
	}

	/// <summary>
	/// Same shape as the other status readers: false means the reply could not be read, and the out
	/// value means a nonzero status.
	/// </summary>
	private static bool ParseResponse(string response, out bool isSuccess)
	{
		isSuccess = false;
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return false;

		int status = 0;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return false;

		isSuccess = status == 0 ? false : true;
		return true;
	}
}
/// <summary>
/// Reports tutorial progress. When scores are given, the reply is parsed into a full game result
/// for those scores.
/// </summary>
public class CompleteTutorial : RequestHandler
{
	private const string pageName = "jbn_complete_tutorial.php";
	private static readonly int[] normalCodes = new[] { 4200 };
	private readonly Scores scores;
	private readonly Action<GameResult> onSuccess;
	private readonly ErrorResponse onFail;

	public CompleteTutorial(int userId, TutorialProgress progress, Scores scores, Action<GameResult> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, progress);
		this.scores = scores;
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }
	public string messageBody { get; private set; }

	private static string CreateMessage(int userId, TutorialProgress progress)
	{
		var dict = new Dictionary<string, object>(2);
		dict.Add("user_idx", userId);
		// The enum is cast to its integer value and sent as a string, so a progress value of 3
		// goes out as "3".
		dict.Add("tutorial_progress", ((int)progress).ToString());
		return MiniJSON.Json.Serialize(dict);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFail(new GameServerError(code));
			return;
		}

		// Without scores the reply body is never read and the success callback receives null, so
		// callers that pass null scores must accept a null result.
		if (scores != null)
		{
			// A null parse result is treated as a malformed reply and reported as PARSE_ERROR.
			var result = RequestGameResult.GameResultImpl.Parse(scores, response, resultForScore: true);
			if (result == null)
			{
				onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
				return;
			}
			onSuccess(result);
		}
		else
		{
			onSuccess(null);
		}
	}
}
/// <summary>
/// Registers this device's unique identifier for the given user; the identifier is read from
/// Unity's SystemInfo at construction.
/// </summary>
public class DeviceIdInsert : RequestHandler
{
	private const string pageName = "jbn_device_id.php";
	private static readonly int[] normalCodes = new[] { 6900 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFail;

	public DeviceIdInsert(int userId, Action<bool> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, SystemInfo.deviceUniqueIdentifier);
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	public string messageBody { get; private set; }

	private string CreateMessage(int userId, string deviceId)
	{
		var parameter = new Dictionary<string, object>(2);
		parameter.Add("user_idx", userId);
		parameter.Add("device_id", deviceId);
		return MiniJSON.Json.Serialize(parameter);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFail(new GameServerError(code));
			return;
		}

		// Runs before the optional success callback, so the callback sees the device id already
		// initialized by GameServerManager.
		GameServerManager.InitDeviceId();

		if (onSuccess != null)
			onSuccess(true);
	}
}
/// <summary>
/// Equips an item at a position. Both values go to the server as strings, and the callback receives
/// whether the reply's status was nonzero.
/// </summary>
public class EquipCard : RequestHandler
{
	private static readonly string _pageName = "jbn_equip_card.php";
	private static readonly int[] _normalCodes = new[] { 1100 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFailed;

	public EquipCard(int userId, int itemType, int equippedPosition, Action<bool> onSuccess, ErrorResponse onFailed)
	{
		this.messageBody = CreateMessage(userId, itemType, equippedPosition);
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
	}

	public string pageName { get { return _pageName; } }
	public int[] normalCodes { get { return _normalCodes; } }

	public string messageBody { get; private set; }

	private static string CreateMessage(int userId, int itemType, int equippedPosition)
	{
		var dict = new Dictionary<string, object>();
		dict.Add("user_idx", userId);
		dict.Add("item_type", itemType.ToString());
		dict.Add("equipped_position", equippedPosition.ToString());
		return MiniJSON.Json.Serialize(dict);

	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFailed(new GameServerError(code));
			return;
		}

		var result = false;
		if (ParseResponse(response, out result) == false)
		{
			onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		onSuccess(result);
	}

	private static bool ParseResponse(string response, out bool isSuccess)
	{
		isSuccess = false;

		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return false;

		int status = 0;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return false;

		isSuccess = (status == 0) ? false : true;
		return true;
	}
}
/// <summary>
/// Reports a failed purchase along with the given error log and charging result text; the reply is
/// handled the same way as in CompletePurchase.
/// </summary>
public class FailPurchase : RequestHandler
{
	private const string pageName = "jbn_purchasefail.php";
	private static readonly int[] normalCodes = new[] { 3500 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFailed;

	public FailPurchase(int userId, int purchaseId, string errorLog, string chargingResult, Action<bool> onSuccess, ErrorResponse onFailed)
	{
		messageBody = CreateMessage(userId, purchaseId, errorLog, chargingResult);
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
	}

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	public string messageBody { get; private set; }

	private static string CreateMessage(int userId, int purchaseId, string errorLog, string chargingResult)
	{
		// Four entries: the numeric user index, the purchase id as a string, and the two texts as
		// given.
		var dict = new Dictionary<string, object>(4);
		dict.Add("user_idx", userId);
		dict.Add("purchase_id", purchaseId.ToString());
		dict.Add("error_log", errorLog);
		dict.Add("charging_result", chargingResult);
		return MiniJSON.Json.Serialize(dict);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFailed(new GameServerError(code));
			return;
		}

		bool result = false;
		if (ParseResponse(response, out result) == false)
		{
			onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		onSuccess(result);
	}

	private static bool ParseResponse(string response, out bool isSuccess)
	{
		isSuccess = false;
		var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
		if (srcDict == null)
			return false;

		int status = 0;
		if (MiniJSON.JsonUtil.GetIntValue(srcDict, "status", out status) == false)
			return false;

		isSuccess = (status == 0 ? false : true);
		return true;
	}
}
/// <summary>
/// Starts a match search with the player's equipped market items. The reply says either that an
/// opponent was found now or that the player is waiting under a match index.
/// </summary>
public class FindOpponent : RequestHandler
{
	private static readonly string _pageName = "jbn_match.php";
	private static readonly int[] _normalCodes = new[] { 1000 };
	private readonly Action<int, bool> onSuccess;
	private readonly ErrorResponse onFailed;

	public FindOpponent(int userId, string nickname, IList<int> equipItems, Action<int, bool> onSuccess, ErrorResponse onFailed)
	{
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;

		this.messageBody = CreateMessage(userId, nickname, equipItems);
	}

	public int[] normalCodes { get { return _normalCodes; } }
	public string pageName { get { return _pageName; } }

	/// <summary>
	/// Unlike the other requests, the body has a public setter, so other code may replace it after
	/// construction.
	/// </summary>
	public string messageBody { get; set; }

	public void OnResponse(bool isSuccess, string response, int code)
	{
		if (isSuccess == false)
		{
			onFailed(new GameServerError(code));
			return;
		}

		var result = new Response(response);
		// Checked first, so a reply with an unknown or unreadable status never reaches the gold
		// check. NotEnoughGolds is excluded from failedToParse, so it does arrive at the next
		// branch.
		if (result.failedToParse == true)
		{
			onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}
		else if (result.status == JsonConstants.WaitingStatus.NotEnoughGolds)
		{
			onFailed(new GameServerError(GameServerError.Defined.NOT_ENOUGH_GOLDS, code));
			return;
		}

		// Example: {"match_status":1,"match_idx":42} yields status Wait, so the callback gets (42,
		// false); a match_status of 0 gives founded true instead.
		onSuccess(result.waitingNumber, result.founded);
	}

	const string NICKNAME_HIDE = "NICKNAME_HIDE";
	private static string CreateMessage(int userId, string nickname, IList<int> equipItems)
	{
		var parameter = new Dictionary<string, object>();
		parameter.Add("user_idx", userId);

		// When LocalPropertyManager reports nickname hiding as available, a fixed literal is sent
		// in place of the given nickname.
		if (!LocalPropertyManager.IsAvailableNicknameHide())
		{
			parameter.Add("nickname", nickname);
		}
		else
		{
			parameter.Add("nickname", "Ahji");
		}

		// The item list is placed in the dictionary as given, and MiniJSON serializes it as a JSON
		// array.
		parameter.Add("market_item", equipItems);
		return MiniJSON.Json.Serialize(parameter);
	}

	/// <summary>
	/// Parses the match reply in its constructor. Fields start at -1 and Drop, so any return before
	/// the status is read leaves the reply marked as failed.
	/// </summary>
	private struct Response
	{
		public readonly int waitingNumber;
		public readonly JsonConstants.WaitingStatus status;

		public Response(string response)
		{
			waitingNumber = -1;
			status = JsonConstants.WaitingStatus.Drop;

			var srcDict = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
			if (srcDict == null)
				return;

			int rawStatus = -1;
			if (MiniJSON.JsonUtil.GetIntValue(srcDict, "match_status", out rawStatus) == false)
				return;

			status = ConvertToStatus(rawStatus);
			// When there is not enough gold, the match index is not read and waitingNumber stays
			// -1.
			if (status == JsonConstants.WaitingStatus.NotEnoughGolds)
				return;

			// Reads the index last. Status is already set by then, so failedToParse depends only
			// on match_status.
			if (MiniJSON.JsonUtil.GetIntValue(srcDict, "match_idx", out waitingNumber) == false)
				return;
		}

		/// <summary>
		/// True only for Drop, which covers an unreadable reply, a missing match_status and any
		/// status other than 0, 1 or 2.
		/// </summary>
		public bool failedToParse { get { return status != JsonConstants.WaitingStatus.Wait && status != JsonConstants.WaitingStatus.Start && status != JsonConstants.WaitingStatus.NotEnoughGolds; } }
		public bool founded { get { return status == JsonConstants.WaitingStatus.Start; } }

		/// <summary>
		/// Server values 0, 1 and 2 map to Start, Wait and NotEnoughGolds; any other number, such
		/// as 5 or -1, maps to Drop.
		/// </summary>
		private static JsonConstants.WaitingStatus ConvertToStatus(int rawValue)
		{
			switch (rawValue)
			{
				case 0: return JsonConstants.WaitingStatus.Start;
				case 1: return JsonConstants.WaitingStatus.Wait;
				case 2: return JsonConstants.WaitingStatus.NotEnoughGolds;
				default: return JsonConstants.WaitingStatus.Drop;
			}
		}
	}
}
/// <summary>
/// Cancels a friendly match request through the polling interface: OnResponse only stores the code,
/// and ReportResult delivers the outcome later.
/// </summary>
public class FriendlyMatchCancel : PollingRequestHandler, RequestHandler
{
	private const string pageName = "jbn_friendly_match_cancel.php";
	private static readonly int[] normalCodes = new[] { 4900 };
	private readonly Action<bool> onSuccess;
	private readonly ErrorResponse onFail;

	/// <summary>
	/// Starts at 0, so waitReceived is true until a reply with code 4900 has been stored.
	/// </summary>
	private int resultCode;

	public FriendlyMatchCancel(int userId, int friendId, Action<bool> onSuccess, ErrorResponse onFail)
	{
		this.messageBody = CreateMessage(userId, friendId);
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}

	public string messageBody { get; private set; }

	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }

	private static string CreateMessage(int userId, int friendId)
	{
		var parameter = new Dictionary<string, object>(2);
		parameter.Add("user_idx", userId);
		parameter.Add("friend_idx", friendId);
		return MiniJSON.Json.Serialize(parameter);
	}

	public void OnResponse(bool isSuccess, string response, int code)
	{
		// The transport flag and the body are ignored; only the code decides the outcome.
		this.resultCode = code;
	}

	/// <summary>
	/// Calls onSuccess with whether the stored code is 4900, and returns true on every call.
	/// </summary>
	public bool ReportResult()
	{
		this.onSuccess(this.resultCode == 4900);
		return true;
	}

	/// <summary>
	/// True while the stored code differs from 4900 (for example 0 before any reply, or 4901), and
	/// false once 4900 has been stored.
	/// </summary>
	public bool waitReceived
	{
		get
		{
			return (this.resultCode == 4900) == false;
		}
	}
}

/*
 * Buys a quantity of one market item type and reports the item and the gold balance from the
 * reply. CreateMessage serializes the request once, in the constructor. OnResponse routes
 * transport failures to onFailed and turns a reply missing any required key into a parse error.
 * Every other parsed Result goes to onSuccess. Result exposes four internal fields, which
 * ParseResponse fills directly, through several read-only interfaces.
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class PurchaseMarketItem : RequestHandler
{
	static readonly string _pageName = "jbn_purchase_market_item.php";
	readonly Action<PurchaseMarketItemResult> onSuccess;
	readonly ErrorResponse onFailed;

	static readonly int[] _normalCodes = new int[]{
		9000
	};
	public int[] normalCodes { get { return _normalCodes; } }
	public string pageName { get { return _pageName; } }
	public string messageBody { get; private set; }

	public PurchaseMarketItem(int userId, int itemType, int amount, bool isTutorial, 
			Action<PurchaseMarketItemResult> onSuccess, ErrorResponse onFailed) {
		this.messageBody = CreateMessage(userId, itemType, amount, isTutorial);

		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
	}

	static string CreateMessage(int userId, int itemType, int amount, bool isTutorial) {
		var parameters = new Dictionary<string, object>();
		parameters.Add("user_idx", userId);
		// item_type and amount are sent as strings, while user_idx stays an int and is_tutorial
		// stays a JSON boolean.
		parameters.Add("item_type", itemType.ToString());
		parameters.Add("amount", amount.ToString());
		parameters.Add("is_tutorial", isTutorial);

		return Json.Serialize(parameters);
	}

	public void OnResponse(bool isSuccess, string response, int code) {
		if(!isSuccess) {
			this.onFailed(new GameServerError(code));
			return;
		}

		var result = ParseResponse(response);
		if(result == null) {
			this.onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		this.onSuccess(result);
	}

	private class Result : PurchaseMarketItemResult, MarketItemInfo, PurchaseResult, RawCurrencyInfo
	{
		/// <summary>
		/// These fields are internal rather than readonly so ParseResponse can pass each one as an
		/// out argument.
		/// </summary>
		internal int status;
		internal int gold;
		internal int type;
		internal int amount;



		bool PurchaseResult.isSuccess { get { return this.status != 0; } }

		int RawCurrencyInfo.golds { get { return this.gold; } }
		/// <summary>
		/// The reply carries only gold, so both gem balances and the price are fixed at -1.
		/// </summary>
		int RawCurrencyInfo.freeGems { get { return -1; } }
		int RawCurrencyInfo.cashGems { get { return -1; } }


		int MarketItemInfo.type { get { return this.type; } }
		int MarketItemInfo.amount { get { return this.amount; } }

		int MarketItemInfo.price { get { return -1; } }
	}

	static PurchaseMarketItemResult ParseResponse(string response) {
		var dict = Json.Deserialize(response) as Dictionary<string, object>;
		if(dict == null) {
			return null;
		}

		// The Result is created before parsing. If any key is missing, the partly filled object is
		// dropped and null is returned.
		var result = new Result();
		if(!JsonUtil.GetIntValue(dict, "status", out result.status)) {
			return null;
		}

		if(!JsonUtil.GetIntValue(dict, "gold", out result.gold)) { 
			return null; 
		}

		if(!JsonUtil.GetIntValue(dict, "item_type", out result.type)) {
			return null;
		}

		if(!JsonUtil.GetIntValue(dict, "amount", out result.amount)) {
			return null;
		}

		return result;
	}
}

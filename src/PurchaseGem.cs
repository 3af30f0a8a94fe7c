/*
 * Buys gems for a store product and reports the new cash gem balance. The constructor builds the
 * JSON body. OnResponse parses status and cash_gem into a Result, which callers see only through
 * PurchaseResult and RawCurrencyInfo. Transport failures and unparsable replies go to onFail, and
 * every parsed reply goes to onSuccess, where the receiver reads isSuccess.
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class PurchaseGem : RequestHandler
{
	const string pageName = "jbn_purchase_gem.php";
	static readonly int[] normalCodes = new int[]{ 1700 };


	readonly Action<PurchaseResult> onSuccess;
	readonly ErrorResponse onFail;


	public PurchaseGem(int userId, string productId,
			Action<PurchaseResult> onSuccess, ErrorResponse onFail) {
		this.messageBody = CreateMessage(userId, productId);

		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}


    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }
    public string messageBody { get; private set; }



	string CreateMessage(int userId, string productId) {
		var body = new Dictionary<string, object>(2);

		body.Add("user_idx", userId);
		body.Add("product_id", productId);
		return Json.Serialize(body);
	}


	public void OnResponse(bool isSuccess, string response, int code) {
		if(!isSuccess) {
			this.onFail(new GameServerError(code));
			return;
		}

		var result = PurchaseGem.Result.Parse(response);
		if(result == null) {
			this.onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		this.onSuccess(result);
	}


	/// <summary>
	/// Only cash gems are read from the reply. The gold and free gem balances return a fixed -1
	/// because this reply does not carry them.
	/// </summary>
	private class Result : PurchaseResult, RawCurrencyInfo
	{
		readonly int status;
		readonly int gems;


		public static PurchaseGem.Result Parse(string response) {
			var dict = Json.Deserialize(response) as Dictionary<string, object>;
			if(dict == null) {
				return null;
			}

			int status;
			// Both keys are required. A missing status or cash_gem makes Parse return null, and
			// OnResponse then reports a parse error.
			if(JsonUtil.GetIntValue(dict, "status", out status) == false) {
				return null;
			}

			int gems;
			if(JsonUtil.GetIntValue(dict, "cash_gem", out gems) == false) {
				return null;
			}

			return new PurchaseGem.Result(status, gems);
		}

		/// <summary>
		/// Any non-zero status means success, so status 2 counts the same as 1.
		/// </summary>
		bool PurchaseResult.isSuccess { get { return this.status != 0; } }

		int RawCurrencyInfo.golds { get { return -1; } }
		int RawCurrencyInfo.freeGems { get { return -1; } }
		int RawCurrencyInfo.cashGems { get { return this.gems; } }

		public Result(int status, int gems) {
			this.status = status;
			this.gems = gems;
		}
	}
}

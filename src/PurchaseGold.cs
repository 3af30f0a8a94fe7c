/*
 * Buys gold for a store product and reports all three currency balances from the reply. The
 * constructor builds the JSON body from the user id and the product id. OnResponse passes
 * transport failures on with their code and turns a null parse result into a parse error.
 * Otherwise it hands the Result to onSuccess as a PurchaseResult. Unlike the gem purchase, gold,
 * cash_gem and free_gem are all required and all exposed.
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class PurchaseGold : RequestHandler
{
	const string pageName = "jbn_purchase_gold.php";
	static readonly int[] normalCodes = new int[]{ 1600 };


	readonly Action<PurchaseResult> onSuccess;
	readonly ErrorResponse onFail;


	public PurchaseGold(int userId, string productId,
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

		var result = PurchaseGold.Result.Parse(response);
		if(result == null) {
			this.onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		this.onSuccess(result);
	}


	private class Result : PurchaseResult, RawCurrencyInfo
	{
		readonly int status;


		/// <summary>
		/// The constructor is private, so Parse is the only way to build a Result. Note that
		/// cashGems comes before freeGems in its parameters.
		/// </summary>
		private Result(int status, int golds, int cashGems, int freeGems) {
			this.status = status;
			this.golds = golds;
			this.cashGems = cashGems;
			this.freeGems = freeGems;
		}



		/// <summary>
		/// A status of 0 is the only failure value.
		/// </summary>
		bool PurchaseResult.isSuccess {
			get { return this.status != 0; }
		}

		public int golds { get; private set; }

		public int freeGems { get; private set; }

		public int cashGems { get; private set; }


		/// <summary>
		/// Reads status, gold, cash_gem and free_gem in that order and returns null at the first
		/// one that is missing, so an incomplete reply never reaches onSuccess.
		/// </summary>
		public static PurchaseGold.Result Parse(string response) {
			var dict = Json.Deserialize(response) as Dictionary<string, object>;
			if(dict == null) {
				return null;
			}


			int status;
			if(!JsonUtil.GetIntValue(dict, "status", out status)) {
				return null;
			}

			int golds;
			if(!JsonUtil.GetIntValue(dict, "gold", out golds)) {
				return null;
			}

			int cashGems;
			if(!JsonUtil.GetIntValue(dict, "cash_gem", out cashGems)) {
				return null;
			}

			int freeGems;
			if(!JsonUtil.GetIntValue(dict, "free_gem", out freeGems)) {
				return null;
			}


			// The arguments follow the constructor's order, with cash gems third and free gems
			// fourth.
			return new PurchaseGold.Result(status, golds, cashGems, freeGems);
		}
	}
}

/*
 * Buys a card or a card slot for a user and hands back the parsed balances. GetTarget picks a page
 * object from cardId.isSlot once, in the constructor. The explicit pageName and normalCodes
 * properties delegate to that object, so slot and card purchases share one message format but go
 * to different pages with different normal codes. OnResponse parses the reply into a Result that
 * carries the original cardId. Transport failures and missing fields go to onFail, and every other
 * reply goes to onSuccess, even when the server status marks the purchase as unsuccessful.
 */
using System;
using System.Collections.Generic;
using MiniJSON;


public class PurchaseCard : RequestHandler
{
	/// <summary>
	/// This is chosen once in the constructor and never changed, and it decides both the page and
	/// the accepted normal codes.
	/// </summary>
	PurchaseCard.ServerPage target;


	readonly CardId cardId;
	readonly Action<CardPurchaseResult> onSuccess;
	readonly ErrorResponse onFail;


	public PurchaseCard(int userId, CardId cardId, int amount,
			Action<CardPurchaseResult> onSuccess, ErrorResponse onFail) {
		this.target = GetTarget(cardId.isSlot);
		// amount is serialized as a string, while user_idx stays an int.
		this.messageBody = CreateMessage(userId, cardId, amount);


		this.cardId = cardId;
		this.onSuccess = onSuccess;
		this.onFail = onFail;
	}



    string RequestHandler.pageName { get { return target.page; } }
    int[] RequestHandler.normalCodes { get { return target.normalCodes; } }
    public string messageBody { get; private set; }


    static PurchaseCard.ServerPage GetTarget(bool isSlot) {
    	if(isSlot) {
    		return new PurchaseCard.PurchaseSlotPage();
    	}
    	return new PurchaseCard.PurchaseCardPage();
    }

    string CreateMessage(int userId, CardId cardId, int amount) {
	    var body = new Dictionary<string, object>(3);
	    body.Add("user_idx", userId);
	    body.Add("card_id", cardId.rawId);
	    body.Add("amount", amount.ToString());

	    return Json.Serialize(body);
    }


    public void OnResponse(bool isSuccess, string response, int code) {
    	if(!isSuccess) {
			this.onFail.Invoke(new GameServerError(code));
			return;
		}

		// The stored cardId is passed in so the result can report which card was bought, because
		// no id is read from the reply.
		var purchaseResult = PurchaseCard.Result.Parse(this.cardId, response);
		if(purchaseResult == null) {
			this.onFail.Invoke(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}

		// The receiver must check PurchaseResult.isSuccess, because a reply with status 0 still
		// arrives here.
		this.onSuccess.Invoke(purchaseResult);
    }



    /// <summary>
    /// Hides the difference between the two purchase pages, so the handler's explicit interface
    /// members need not branch on slot versus card.
    /// </summary>
    private interface ServerPage
	{
		string page { get; }
		int[] normalCodes { get; }
	}

	private class PurchaseCardPage : PurchaseCard.ServerPage
	{
	    public string page { get { return "jbn_purchase_card.php"; } }
	    /// <summary>
	    /// A new array is built on every read.
	    /// </summary>
	    public int[] normalCodes { get { return new int[]{ 1800}; } }
	    public int[] errorCodes { get {
	    	return new int[] { 1801, 1810, 1811, 1813, 1815 };
	    	} }
	}

	// 슬롯 전용 서버연캉
	private class PurchaseSlotPage : PurchaseCard.ServerPage
	{
	    public string page { get { return "jbn_purchase_slot.php"; } }
	    public int[] normalCodes { get { return new int[] { 1900 }; } }
	    public int[] errorCodes { get {
	    	return new int[] { 1901, 1910, 1911, 1913, 1915, 1920 };
	    	} }
	}


	class Result : CardPurchaseResult, PurchaseResult, RawCurrencyInfo
	{
		readonly int status;

		/// <summary>
		/// All five keys must be present as ints. If any one is missing, the whole reply is
		/// rejected with null and no partial result is built.
		/// </summary>
		public static PurchaseCard.Result Parse(CardId cardId, string response) {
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

			int freeGems;
			if(!JsonUtil.GetIntValue(dict, "free_gem", out freeGems)) {
				return null;
			}

			int cashGems;
			if(!JsonUtil.GetIntValue(dict, "cash_gem", out cashGems)) {
				return null;
			}

			int purchased;
			if(!JsonUtil.GetIntValue(dict, "purchased_amount", out purchased)) {
				return null;
			}

			return new PurchaseCard.Result(cardId, status, golds, freeGems, cashGems, purchased);
		}



		/// <summary>
		/// Any non-zero status counts as success, and 0 is the only failure value.
		/// </summary>
		bool PurchaseResult.isSuccess {
			get { return this.status != 0; }
		}


		public Result(CardId id, int status, int golds, int freeGems, int cashGems, int purchasedAmount) {
			this.id = id;

			this.status = status;
			this.golds = golds;
			this.freeGems = freeGems;
			this.cashGems = cashGems;
			this.totalPurchased = purchasedAmount;
		}
		
		public CardId id { get; private set; }

		public int golds { get; private set; }

		public int freeGems { get; private set; }

		public int cashGems { get; private set; }

		public int totalPurchased { get; private set; }
	}
}

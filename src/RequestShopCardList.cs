/*
 * Fetches the shop's card offers and slots for a user and passes them on as SpecialDeals.
 * OnResponse reports failed requests with their code and turns a null from Result.Parse into
 * PARSE_ERROR. Result.Parse needs a reset_time, turns it into a clock time, and converts card_list
 * and slot_list into Product entries.
 */
using MiniJSON;
using System;
using System.Collections.Generic;

public class RequestShopCardList : RequestHandler {
    private const string pageName = "jbn_shop_card_list.php";
    private static readonly int[] normalCodes = new [] {2100};

    private readonly Action<SpecialDeals> onSuccess;
    private readonly ErrorResponse onFail;
    
    public RequestShopCardList(int userId,
                               Action<SpecialDeals> onSuccess, ErrorResponse onFail) {
        this.messageBody = CreateMessage(userId);
        this.onSuccess = onSuccess;
        this.onFail = onFail;
    }

    #region RequestHandler implementation
    string RequestHandler.pageName {
        get { return pageName; }
    }

    int [] RequestHandler.normalCodes {
        get { return normalCodes; }
    }

    public string messageBody { get; private set; }

    private static string CreateMessage(int userId) {
        var node = new Dictionary<string, object>(1);
        node.Add("user_idx", userId);

        return Json.Serialize(node);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(isSuccess == false) {
            onFail(new GameServerError(code));
            return;
        }
        
        Result result = Result.Parse(response);
        if(result == null) {
            onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        
        onSuccess(result);
    }
    #endregion

    private class Result : SpecialDeals {
        private Result(DateTime resetTime, IList<CardOnDisplay> cards, IList<CardOnDisplay> slots) {
            this.resetTime = resetTime;
            this.cards = cards;
            this.slots = slots;
        }

        #region SpecialDeals implementation
        public DateTime resetTime  { get; private set; }
        public IList<CardOnDisplay> cards { get; private set; }
        public IList<CardOnDisplay> slots { get; private set; }
        #endregion

        /// <summary>
        /// Returns null for an empty reply, a non-object reply, or a missing or unreadable
        /// reset_time. Missing lists do not fail but leave cards or slots null.
        /// </summary>
        public new static Result Parse(string response) {
            if(string.IsNullOrEmpty(response)) {
                return null;
            }
            
            Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
            if(node == null) {
                return null;
            }
            
            TimeSpan resetTime;
            if(!JsonUtil.GetTimeSpanValue(node, "reset_time", out resetTime)) {
                return null;
            }
            List<object> cardList = JsonUtil.GetJsonNode<List<object>>(node, "card_list");
            List<object> slotList = JsonUtil.GetJsonNode<List<object>>(node, "slot_list");

            // reset_time is a span from now, so resetTime is the local clock at parse time plus
            // that span; a two-hour span parsed at 10:00 gives 12:00.
            Result result = new Result(DateTime.Now.Add(resetTime), Convert(cardList), Convert(slotList));
            return result;
        }

        private static IList<CardOnDisplay> Convert(List<object> cardList) {
            if(cardList == null) {
                return null;
            }
            
            List<CardOnDisplay> o = new List<CardOnDisplay>(cardList.Count);
            // foreach casts every element to a dictionary, so a non-object element throws. Entries
            // with a null or empty card_id are dropped, so o can be shorter than the input.
            foreach(Dictionary<string, object> i in cardList) {
                Product product = new Product(i);
                if(string.IsNullOrEmpty(product.cardId)) {
                    continue;
                }
                o.Add(product);
            }
            return o;
        }

        /// <summary>
        /// One offered card: its id and how many of it have been purchased.
        /// </summary>
        private class Product : CardOnDisplay {
            public Product(Dictionary<string, object> node) {
                cardId    = JsonUtil.GetStringValue       (node, "card_id");
                purchasedAmount = JsonUtil.GetIntValue       (node, "purchased_amount");
            }

            #region CardOnDisplay implementation
            public string cardId { get; private set; }
            public int purchasedAmount { get; private set; }
            #endregion
        }
    }
}

/*
 * Requests the gift list for a user and passes it on as a GiftResult. messageBody carries only
 * user_idx. OnResponse forwards a failed request's code to onFailed; otherwise Result.Parse turns
 * the reply's gift array into GiftItem objects. Only a reply that is not a JSON object counts as a
 * parse error.
 */
using MiniJSON;
using System;
using System.Collections.Generic;

public class RequestGift : RequestHandler {
    private static readonly int[] normalCodes = new [] {4700};
    private readonly Action<GiftResult> onSuccess;
    private readonly ErrorResponse onFailed;

    private const string pageName = "jbn_gift.php";

    public RequestGift(int userId, Action<GiftResult> onSuccess, ErrorResponse onFailed) {
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
        this.messageBody = CreateMessage(userId);
    }

    #region RequestHandler implementation
    public string messageBody { get; private set; }

    private static string CreateMessage(int userId) {
        Dictionary<string, object> node = new Dictionary<string, object>();
        node.Add("user_idx", userId);

        return Json.Serialize(node);
    }

    /// <summary>
    /// A reply without a gift array still succeeds, with a null giftList.
    /// </summary>
    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }
        
        Result result = Result.Parse(response);
        if(result == null) {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        onSuccess(result);
    }
    
    /// <summary>
    /// Returns false for a non-object reply or a missing status. A status of 0 returns true with
    /// maxAmount 0; any other status reads max_amount with a default of 0.
    /// </summary>
    private static bool Parse(string response, out int maxAmount) {
        maxAmount = 0;
        Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node == null) {
            return false;
        }
        int status = 0;
        if(!JsonUtil.GetIntValue(node, "status", out status)) {
            return false;
        }
        if(status == 0) {
            return true;
        }

        maxAmount = JsonUtil.GetIntValue(node, "max_amount", 0);

        return true;
    }

    int[] RequestHandler.normalCodes {
        get { return normalCodes; }
    }

    string RequestHandler.pageName {
        get { return pageName; }
    }
    #endregion

    /// <summary>
    /// Private GiftResult that holds the converted list and is built only by its static Parse.
    /// </summary>
    private class Result : GiftResult {
        private Result(IList<Gift> giftList) { 
            this.giftList = giftList;
        }

        #region GiftResult implementation
        public IList<Gift> giftList { get; private set; }
        #endregion

        /// <summary>
        /// Returns null only when the reply is not a JSON object; a missing gift key gives a result
        /// whose giftList is null.
        /// </summary>
        public new static Result Parse(string response) {
            Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
            if(node == null) {
                return null;
            }

            List<object> list = JsonUtil.GetJsonNode<List<object>>(node, "gift");

            Result result = new Result(Convert(list));
            return result;
        }

        /// <summary>
        /// The foreach casts every element to a dictionary, so an element that is not a JSON object
        /// throws InvalidCastException instead of being skipped.
        /// </summary>
        private static IList<Gift> Convert(List<object> giftList) {
            if(giftList == null) {
                return null;
            }

            List<Gift> o = new List<Gift>(giftList.Count);
            foreach(Dictionary<string, object> i in giftList) {
                GiftItem product = new GiftItem(i);
                o.Add(product);
            }
            return o;
        }
    }

    /// <summary>
    /// Copies four fields from one gift object, reading each key with JsonUtil's overloads that
    /// take no default.
    /// </summary>
    public class GiftItem : Gift {
        public GiftItem(Dictionary<string, object> node) {
            this.giftIndex    = JsonUtil.GetIntValue  (node, "gift_idx");
            this.giftType     = JsonUtil.GetStringValue (node, "gift_type");
            this.itemCode     = JsonUtil.GetIntValue  (node, "item_code");
            this.giftAmount   = JsonUtil.GetIntValue  (node, "gift_amount");
        }

        public int      giftIndex      { get; private set; }
        public string   giftType       { get; private set; }
        public int      itemCode       { get; private set; }
        public int      giftAmount     { get; private set; }
    }
}

/*
 * Asks the server for a purchase id for a product and passes that number to onSuccess. OnResponse
 * reports failed requests with their code, and a reply without purchase_id as PARSE_ERROR.
 */
using MiniJSON;
using System;
using System.Collections.Generic;

public class RequestPurchaseId : RequestHandler {
    private const string pageName = "jbn_purchase.php";
    private static readonly int[] normalCodes = new [] {3400};

    private readonly Action<int> onSuccess;
    private readonly ErrorResponse onError;

    public RequestPurchaseId(int userId, string productId, Action<int> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(userId, productId);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    #region RequestHandler implementation
    public string messageBody { get; private set; }

    private static string CreateMessage(int userId, string productId) {
        var node = new Dictionary<string, object>(2);
        node.Add("user_idx", userId);
        node.Add("product_id", productId);

        return Json.Serialize(node);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(isSuccess == false) {
            onError(new GameServerError(code));
            return;
        }

        // -1 is never delivered: Parse sets the value to 0 before any check, and only a true
        // return reaches onSuccess.
        int id = -1;
        if(!Parse(response, out id)) {
            onError(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        onSuccess(id);
    }

    /// <summary>
    /// The presence of purchase_id is checked explicitly before the value is read with the overload
    /// that takes no default.
    /// </summary>
    private static bool Parse(string response, out int purchaseId) {
        purchaseId = 0;

        var node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node == null) {
            return false;
        }

        if(node.ContainsKey("purchase_id") == false) {
            return false;
        }

        purchaseId = JsonUtil.GetIntValue(node, "purchase_id");

        return true;
    }

    string RequestHandler.pageName {
        get { return pageName; }
    }

    int [] RequestHandler.normalCodes {
        get { return normalCodes; }
    }
    #endregion
}

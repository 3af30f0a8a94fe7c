/*
 * Sends a store purchase receipt to the server and reports either a parsed purchase result or an
 * error. The request body is built once in the constructor. The handler lists both success codes
 * and receipt-error codes as normal, and OnResponse then separates them. Receipt-error codes fail
 * with PURCHASE_ERROR_INVALID_RECEIPT before the body is read, and all other codes go through
 * Result.Parse. The nested Result exposes only the cash gem balance as currency.
 */
using MiniJSON;
using System.Collections.Generic;

public class SendReceipt : RequestHandler {
    private const string pageName = "norratia_receipt.php";
    private static readonly int[] successCodes = new int[] { 3700, 3740, 3704, 3720, 3741 };
    private static readonly int[] receiptErrorCodes = new int[] { 3702, 3722, 3724, 3708 };

    private readonly System.Action<PurchaseResult> onSuccess;
    private readonly ErrorResponse onFail;

    public SendReceipt(int userId, AppStoreType.Type storeType, int purchaseId, string transactionId, string receiptData, string signature, System.Action<PurchaseResult> onSuccess, ErrorResponse onFail) {
        this.messageBody = CreateMessage(userId, storeType, purchaseId, transactionId, receiptData, signature);
        this.onSuccess = onSuccess;
        this.onFail = onFail;
    }

    public string messageBody {
        get;
        private set;
    }


    private static string CreateMessage(int userId, AppStoreType.Type storeType, int purchaseId, string transactionId, string receiptData, string signature) {
        var data = new Dictionary<string, object>(6);
        data.Add("user_idx", userId);
        // The store type is sent as its enum name and the purchase id as a string, while user_idx
        // stays a number.
        data.Add("store_type", storeType.ToString());
        data.Add("purchase_id", purchaseId.ToString());
        data.Add("transaction_id", transactionId);
        data.Add("receipt_data", receiptData);
        data.Add("signature", signature);

        return Json.Serialize(data);
    }

    string RequestHandler.pageName {
        get { return pageName; }
    }

    /// <summary>
    /// Built fresh on each read: the five success codes first, then the four receipt-error codes,
    /// nine entries in all.
    /// </summary>
    int[] RequestHandler.normalCodes {
        get {
            var buff = new List<int>(receiptErrorCodes.Length + successCodes.Length);
            buff.AddRange(successCodes);
            buff.AddRange(receiptErrorCodes);
            return buff.ToArray();
        }
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            this.onFail(new GameServerError(code));
            return;
        }
        // Checked before parsing, because a receipt error is a failure even though its code is
        // listed as normal.
        if (this.IsReceiptError(code)) {
            this.onFail(new GameServerError(GameServerError.Defined.PURCHASE_ERROR_INVALID_RECEIPT, code));
            return;
        }
        Result result = Result.Parse(response);
        if (result == null) {
            this.onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        this.onSuccess(result);
    }

    /// <summary>
    /// Any non-negative index from FindIndex counts as a match, so 3722 is a receipt error and 3700
    /// is not.
    /// </summary>
    private bool IsReceiptError(int code) {
        int index = IListExtensions.FindIndex(SendReceipt.receiptErrorCodes, delegate (int receiptError) {
            return code == receiptError;
        });
        return 0 <= index;
    }


    private class Result : PurchaseResult, RawCurrencyInfo {
        private readonly int status;

        public Result(int status, int gems) {
            this.status = status;
            this.gems = gems;
        }

        /// <summary>
        /// Returns null unless the body is a JSON object holding both status and cash_gem.
        /// </summary>
        public static Result Parse(string response) {
            Dictionary<string, object> root = Json.Deserialize(response) as Dictionary<string, object>;
            if (root == null) {
                return null;
            }

            int status;
            if (JsonUtil.GetIntValue(root, "status", out status) == false) {
                return null;
            }

            int gems;
            if (JsonUtil.GetIntValue(root, "cash_gem", out gems) == false) {
                return null;
            }
            return new Result(status, gems);
        }

        private readonly int gems;

        bool PurchaseResult.isSuccess {
            get { return (status != 0); }
        }

        /// <summary>
        /// The reply has no gold or free gem values, so both are always reported as -1; cash gems
        /// carry the parsed cash_gem value.
        /// </summary>
        int RawCurrencyInfo.golds {
            get { return -1; }
        }

        int RawCurrencyInfo.freeGems {
            get { return -1; }
        }

        int RawCurrencyInfo.cashGems {
            get { return this.gems; }
        }
    }// class Result
} // class SendReceipt

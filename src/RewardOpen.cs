/*
 * Sends a reward-open request for a duel and turns the server's JSON reply into a result object
 * for the caller. The constructor serializes the request body once from the user, the duel and two
 * flags, and keeps the duel id and both callbacks. OnResponse sends a failed request or an
 * unparseable reply to onFail and everything else to onSuccess. The nested Result reads gem
 * balances from the top level of the reply and the reward gold, gems, slot cards and cards from
 * its content node. It serves as OpenChestResult, PurchaseResult and RawCurrencyInfo at once.
 */
using System.Collections.Generic;
using MiniJSON;


public class RewardOpen : RequestHandler {
    private const string _pageName = "norratia_reward_open.php";
    /// <summary>
    /// Response codes this handler exposes through normalCodes; only 5100 is listed.
    /// </summary>
    private static readonly int[] _normalCodes = { 5100 };

    /// <summary>
    /// Kept only to set the parsed Result's id, because the reply is never read for an id.
    /// </summary>
    private readonly string duelIdx;
    private readonly System.Action<OpenChestResult> onSuccess;
    private readonly ErrorResponse onFail;


    public RewardOpen(int userId, string duelIdx, bool autoMatch, bool useGem, System.Action<OpenChestResult> onSuccess, ErrorResponse onFail) {
        this.duelIdx = duelIdx;
        this.onSuccess = onSuccess;
        this.onFail = onFail;

        this.messageBody = CreateMessage(userId, duelIdx, autoMatch, useGem);
    }
    public string pageName {
        get { return _pageName; }
    }
    public int[] normalCodes {
        get { return _normalCodes; }
    }

    public string messageBody {
        get;
        private set;
    }

    /// <summary>
    /// Flags go out as the strings "1" and "0", while user_idx stays a number; for example,
    /// autoMatch true and useGem false give auto_match "1" and use_gem "0".
    /// </summary>
    private static string CreateMessage(int userId, string duelIdx, bool autoMatch, bool useGem) {
        var data = new Dictionary<string, object>();
        data.Add("user_idx", userId);
        data.Add("duel_idx", duelIdx);
        data.Add("use_gem", useGem ? "1" : "0");
        data.Add("auto_match", autoMatch ? "1" : "0");
        return Json.Serialize(data);
    }

    /// <summary>
    /// A failed request keeps the server code. A successful one whose body Result.Parse rejects
    /// becomes PARSE_ERROR and still carries that code.
    /// </summary>
    public void OnResponse(bool isSuccess, string response, int code) {
        if (isSuccess == false) {
            this.onFail(new GameServerError(code));
            return;
        }
        Result result = Result.Parse(duelIdx, response);
        if (result == null) {
            this.onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        this.onSuccess(result);
    }




    /// <summary>
    /// Gem balances come from the response root and reward fields from its content node.
    /// </summary>
    private class Result : OpenChestResult, PurchaseResult, RawCurrencyInfo {
        private readonly int status;

        private Result(string duelIdx, int status, int freeGems, int cashGems, Dictionary<string, object> contents) {
            this.id = duelIdx;
            this.status = status;
            this.freeGems = freeGems;
            this.cashGems = cashGems;
            // Missing gold or gem entries default to 0 rather than failing the parse.
            this.rewardGolds = MiniJSON.JsonUtil.GetIntValue(contents, "gold", 0);
            this.rewardGems = MiniJSON.JsonUtil.GetIntValue(contents, "gem", 0);
            List<object> slots = MiniJSON.JsonUtil.GetJsonNode<List<object>>(contents, "slot");
            this.rewardSlots = ConvertSlots(slots);
            List<object> cards = MiniJSON.JsonUtil.GetJsonNode<List<object>>(contents, "card");
            this.rewardCards = ConvertCards(cards);
        }

        public string id {
            get;
            private set;
        }
        public int freeGems {
            get;
            private set;
        }
        public int cashGems {
            get;
            private set;
        }
        public int rewardGolds {
            get;
            private set;
        }
        public int rewardGems {
            get;
            private set;
        }
        public IList<KeyValuePair<CardId, int>> rewardSlots {
            get;
            private set;
        }
        public IList<KeyValuePair<CardId, int>> rewardCards {
            get;
            private set;
        }


        /// <summary>
        /// Any nonzero status counts as success; only 0 is a failure.
        /// </summary>
        bool PurchaseResult.isSuccess {
            get {
                return (this.status != 0);
            }
        }

        /// <summary>
        /// Always -1, because the reply carries gem balances but no gold balance.
        /// </summary>
        int RawCurrencyInfo.golds {
            get {
                return -1;
            }
        }



        /// <summary>
        /// Returns null when the body is not a JSON object or lacks any of status, free_gem or
        /// cash_gem. Content is not checked here.
        /// </summary>
        public static RewardOpen.Result Parse(string duelIdx, string response) {
            Dictionary<string, object> root = Json.Deserialize(response) as Dictionary<string, object>;
            if (root == null) {
                return null;
            }

            int status;
            if (JsonUtil.GetIntValue(root, "status", out status) == false) {
                return null;
            }

            int freeGems;
            if (JsonUtil.GetIntValue(root, "free_gem", out freeGems) == false) {
                return null;
            }

            int cashGems;
            if (JsonUtil.GetIntValue(root, "cash_gem", out cashGems) == false) {
                return null;
            }

            var content = JsonUtil.GetJsonNode<Dictionary<string, object>>(root, "content");
            return new RewardOpen.Result(duelIdx, status, freeGems, cashGems, content);
        }

        /// <summary>
        /// Each slot entry is a bare card id string and always counts as one card, so ["a","b"]
        /// yields two pairs of amount 1. A missing slot list gives null, not an empty list.
        /// </summary>
        private static IList<KeyValuePair<CardId, int>> ConvertSlots(List<object> slots) {
            if (slots == null) {
                return null;
            }
            var converted = new KeyValuePair<CardId, int>[slots.Count];
            for (int i = 0; i < converted.Length; i++) {
                string cardId = JsonUtil.GetStringValue(slots, i);
                CardId id = new CardId(cardId, true);
                converted[i] = new KeyValuePair<CardId, int>(id, 1);
            }
            return converted;
        }

        /// <summary>
        /// A missing card list gives null. Otherwise each element is read as an object holding
        /// card_id and amount.
        /// </summary>
        private static IList<KeyValuePair<CardId, int>> ConvertCards(List<object> cards) {
            if (cards == null) {
                return null;
            }
            return cards.ConvertAll((object element) => { return ConvertCard(element as Dictionary<string, object>); });
        }

        private static KeyValuePair<CardId, int> ConvertCard(Dictionary<string, object> node) {
            string cardId = JsonUtil.GetStringValue(node, "card_id");
            // Unlike slot ids, card ids are built with false as the second CardId argument.
            CardId id = new CardId(cardId, false);
            int amount = JsonUtil.GetIntValue(node, "amount");
            return new KeyValuePair<CardId, int>(id, amount);
        }
    } // end of "class Result : PurchaseResult"
}

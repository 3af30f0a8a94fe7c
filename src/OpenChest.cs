/*
 * Opens a chest, optionally paid with gems or as part of the tutorial, and reports the rewards and
 * the new gem balances. OnResponse sends transport failures and unparseable replies to onFail.
 * Result.Parse requires status, free_gem and cash_gem, then passes the optional content object to
 * the private constructor, which reads gold, gem, slot and card rewards from it. The result goes
 * to onSuccess whatever its status; PurchaseResult.isSuccess is false only when status is 0. Slot
 * and card rewards both come back as lists of card-id and amount pairs.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class OpenChest : RequestHandler {
    private const string _pageName = "jbn_open_chest.php";
    private static readonly int[] _normalCodes = new int[] {
        1300 // success
        , 1301   // success but rolling failed
        , 1313 // error(auth)
        , 1321  // buy error(money)
        , 1323  // buy error(card)
        , 1331  // open error
        , 1333  // error(chest already opend)
    };

    readonly string chestId;
    readonly Action<OpenChestResult> onSuccess;
    readonly ErrorResponse onFail;

    public OpenChest(int userId, string chestId, bool useGem, bool isTutorial, Action<OpenChestResult> onSuccess, ErrorResponse onFail) {
        // The chest id is kept because the parse reads no id from the reply; Result stamps this
        // one on the result.
        this.chestId = chestId;
        this.onSuccess = onSuccess;
        this.onFail = onFail;
        messageBody = CreateMessage(userId, chestId, useGem, isTutorial);
    }

    public string pageName { get { return _pageName; } }
    public int[] normalCodes { get { return _normalCodes; } }

    public string messageBody { get; private set; }

    private static string CreateMessage(int userId, string chestId, bool useGem, bool isTutorial) {
        var dic = new Dictionary<string, object>();
        dic.Add("user_idx", userId);
        dic.Add("chest_id", chestId);
        // use_gem is sent as the string "1" or "0", while is_tutorial goes out as a JSON boolean.
        dic.Add("use_gem", useGem ? "1" : "0");
        dic.Add("is_tutorial", isTutorial);
        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFail(new GameServerError(code));
            return;
        }

        var result = Result.Parse(chestId, response);
        if (result == null) {
            onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        onSuccess(result);
    }

    private class Result
        : OpenChestResult
        , PurchaseResult
        , RawCurrencyInfo {

        /// <summary>
        /// Kept private and exposed only through PurchaseResult.isSuccess, where any non-zero value
        /// means success.
        /// </summary>
        private readonly int status;

        private Result(string chestId, int status, int freeGems, int cashGems, Dictionary<string, object> contents) {
            id = chestId;
            this.status = status;
            this.freeGems = freeGems;
            this.cashGems = cashGems;
            // Missing gold or gem rewards default to 0. A missing slot or card list leaves the
            // matching property null rather than empty.
            rewardGolds = JsonUtil.GetIntValue(contents, "gold", 0);
            rewardGems = JsonUtil.GetIntValue(contents, "gem", 0);
            var slots = JsonUtil.GetJsonNode<List<object>>(contents, "slot");
            rewardSlots = ConvertSlots(slots);
            var cards = JsonUtil.GetJsonNode<List<object>>(contents, "card");
            rewardCards = ConvertCards(cards);
        }

        public string id { get; private set; }
        public int freeGems { get; private set; }
        public int cashGems { get; private set; }
        public int rewardGolds { get; private set; }
        public int rewardGems { get; private set; }
        public IList<KeyValuePair<CardId, int>> rewardSlots { get; private set; }
        public IList<KeyValuePair<CardId, int>> rewardCards { get; private set; }

        // PurchaseResult
        bool PurchaseResult.isSuccess { get { return status != 0; } }

        // RawCurrencyInfo
        int RawCurrencyInfo.golds { get { return -1; } }

        public static Result Parse(string chestId, string response) {
            var root = Json.Deserialize(response) as Dictionary<string, object>;
            if (root == null) {
                return null;
            }

            int status;
            if (!JsonUtil.GetIntValue(root, "status", out status)) {
                return null;
            }

            int freeGems;
            if (!JsonUtil.GetIntValue(root, "free_gem", out freeGems)) {
                return null;
            }

            int cashGems;
            if (!JsonUtil.GetIntValue(root, "cash_gem", out cashGems)) {
                return null;
            }

            // content is optional at this level and may be passed to the constructor as null.
            var contents = JsonUtil.GetJsonNode<Dictionary<string, object>>(root, "content");

            return new Result(chestId, status, freeGems, cashGems, contents);
        }

        private static IList<KeyValuePair<CardId, int>> ConvertSlots(List<object> slots) {
            if (slots == null) {
                return null;
            }

            // Each slot entry is a bare id string and always counts as one. For example, ["a","b"]
            // becomes two pairs, each with amount 1.
            var converted = new KeyValuePair<CardId, int>[slots.Count];
            for (int i = 0; i < converted.Length; ++i) {
                var slotId = JsonUtil.GetStringValue(slots, i);
                var cardId = new CardId(slotId, isSlot: true);
                converted[i] = new KeyValuePair<CardId, int>(cardId, 1);
            }
            return converted;
        }

        private static IList<KeyValuePair<CardId, int>> ConvertCards(List<object> cards) {
            if (cards == null) {
                return null;
            }

            // ConvertAll keeps the list's order and length. An element that is not a JSON object
            // reaches ConvertCard as null.
            return cards.ConvertAll(delegate (object element) {
                return ConvertCard(element as Dictionary<string, object>);
            });
        }

        private static KeyValuePair<CardId, int> ConvertCard(Dictionary<string, object> node) {
            var cardLabel = JsonUtil.GetStringValue(node, "card_id");
            var cardId = new CardId(cardLabel, isSlot: false);
            // Unlike slots, each card entry is an object carrying its own amount, so one pair can
            // grant several copies of a card.
            int amount = JsonUtil.GetIntValue(node, "amount");
            return new KeyValuePair<CardId, int>(cardId, amount);
        }
    }
}

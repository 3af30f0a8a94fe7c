/*
 * Requests a card level-up and returns the updated card, the gold and the user's progress as one
 * CardLevelupResult. The reply does not carry the card's type and color, so the constructor keeps
 * them and ParseResponse copies them into the result. Every field read from the reply is required,
 * and any missing one becomes a parse error. After parsing, the exp requirement and gold price are
 * looked up in static card data from the type and the newly parsed level.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class LevelupCard : RequestHandler {

    /// <summary>
    /// pageName and normalCodes below implement RequestHandler as ordinary public properties rather
    /// than explicit members.
    /// </summary>
    private static readonly string _pageName = "jbn_levelup_card.php";
    private static readonly int[] _normalCodes = new int[] {
        1200
        // Success
    };

    readonly int type;
    readonly int color;
    readonly Action<CardLevelupResult> onSuccess;
    readonly ErrorResponse onFailed;

    public LevelupCard(int userId, string cardId, int type, int color, Action<CardLevelupResult> onSuccess, ErrorResponse onFailed) {
        this.type = type;
        this.color = color;
        this.messageBody = CreateMessage(userId, cardId);
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    public string pageName { get { return _pageName; } }
    public int[] normalCodes { get { return _normalCodes; } }

    public string messageBody { get; private set; }

    private static string CreateMessage(int userId, string cardId) {
        var dic = new Dictionary<string, object>();
        dic.Add("user_idx", userId);
        dic.Add("card_id", cardId);
        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFailed(new GameServerError(code));
        }
        else {
            // type and color come from this instance because the reply does not carry them.
            var result = ParseResponse(response, type, color);
            if(result == null) {
                onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
                return;
            }
            onSuccess(result);
        }
    }

    private static CardLevelupResult ParseResponse(string response, int type, int color) {
        var dataNode = Json.Deserialize(response) as Dictionary<string, object>;
        if (dataNode == null) {
            return null;
        }

        // Result is a struct, so its fields can be filled directly through out arguments.
        // Returning it as CardLevelupResult boxes a copy.
        Result result = default(Result);
        if (!JsonUtil.GetIntValue(dataNode, "status", out result.status)) {
            return null;
        }
        if (!JsonUtil.GetStringValue(dataNode, "card_id", out result.id)) {
            return null;
        }
        if (!JsonUtil.GetIntValue(dataNode, "gold", out result.gold)) {
            return null;
        }
        if (!JsonUtil.GetIntValue(dataNode, "item_level", out result.level)) {
            return null;
        }
        if (!JsonUtil.GetIntValue(dataNode, "item_exp", out result.exp)) {
            return null;
        }
        // The user level and exp are read into locals first because they are properties on the
        // struct, which cannot be passed as out arguments.
        int userLevel;
        if (!JsonUtil.GetIntValue(dataNode, "user_level", out userLevel)) {
            return null;
        }
        int userExp;
        if (!JsonUtil.GetIntValue(dataNode, "user_exp", out userExp)) {
            return null;
        }
        result.userLevel = userLevel;
        result.userExp = userExp;
        result.type = type;
        result.color = color;

        // Fills requireExp and levelupGold from static card data for this type at the level just
        // parsed from item_level.
        StaticData.CardItemDataArchive.GetExpAndPrice(type, result.level, out result.requireExp, out result.levelupGold);

        return result;
    }

    /// <summary>
    /// One struct serves four interfaces, so a caller can read the same reply as a level-up result,
    /// card info, purchase result or currency snapshot.
    /// </summary>
    struct Result
        : CardLevelupResult
        , IndividualCardInfo
        , PurchaseResult
        , RawCurrencyInfo {

        /// <summary>
        /// status and the fields below are internal so ParseResponse can pass them as out
        /// arguments; the interfaces expose them read-only.
        /// </summary>
        internal int status;
        internal string id;
        //IndividualCardInfo
        internal int gold;
        internal int level;
        internal int exp;
        internal int requireExp;
        internal int levelupGold;

        // RawUserInfo
        public int userLevel { get; set; }
        public int userExp { get; set; }

        // PurchaseResult
        bool PurchaseResult.isSuccess { get { return status != 0; } }

        // RawCurrencyInfo
        int RawCurrencyInfo.golds { get { return gold; } }
        /// <summary>
        /// Both gem counts return -1, since the parse reads no gem fields from this reply.
        /// </summary>
        int RawCurrencyInfo.freeGems { get { return -1; } }
        int RawCurrencyInfo.cashGems { get { return -1; } }

        // IndividualCardInfo
        string IndividualCardInfo.id { get { return id; } }
        public int type { get; internal set; }
        public int color { get; internal set; }
        /// <summary>
        /// hasSlot is always false for a level-up result.
        /// </summary>
        bool IndividualCardInfo.hasSlot { get { return false; } }
        int IndividualCardInfo.level { get { return level; } }
        int IndividualCardInfo.exp { get { return exp; } }
        int IndividualCardInfo.requireExp { get { return requireExp; } }
        int IndividualCardInfo.levelupGold { get { return levelupGold; } }
    }
}

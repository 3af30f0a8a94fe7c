/*
 * Asks whether a friendly-match challenge is waiting for the user and how long to wait before the
 * next lookup. Result.Parse needs a JSON object with lookup_interval, while the challenge node is
 * optional. Challenge.Parse returns null when that node is empty or lacks idx, and
 * Result.challenge is then null. OnResponse passes whatever Result.Parse returns straight to
 * onSuccess.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class LookupFriendlyMatch : RequestHandler {

    public const string pageName = "jbn_lookup_friendly_match.php";

    public static readonly int[] normalCodes = new int[] {
        3900, // success
        3910  // fail(unknown)
    };

    readonly Action<LookupFriendlyMatchResult> onSuccess;
    readonly ErrorResponse onError;

    public LookupFriendlyMatch(
        int userId,
        Action<LookupFriendlyMatchResult> onSuccess,
        ErrorResponse onError)
    {
        this.messageBody = CreateMessage(userId);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody { get; private set; }

    static string CreateMessage(int userId) {
        var dic = new Dictionary<string, object>(1);
        dic.Add("user_idx", userId);
        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onError(new GameServerError(code));
            // A transport failure is the only case routed to onError.
            return;
        }

        var result = Result.Parse(response);

        onSuccess(result);
    }

    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }

    class Result : LookupFriendlyMatchResult {
        public FriendlyMatchChallenge challenge { get; private set; }
        public int nextWaitingSeconds { get; private set; }

        public static Result Parse(string response) {
            var dataNode = Json.Deserialize(response) as Dictionary<string, object>;
            if(dataNode == null) {
                return null;
            }

            int lookupInterval = 60; // 60초로 Default 지정.
            // lookup_interval is required; without it the whole reply is rejected.
            if(!JsonUtil.GetIntValue(dataNode, "lookup_interval", out lookupInterval)) {
                return null;
            }

            var challengeNode = JsonUtil.GetJsonNode<Dictionary<string, object>>(dataNode, "challenge");
            // A missing or unusable challenge does not fail the lookup; it only leaves challenge
            // null.
            var challenge = Challenge.Parse(challengeNode);

            var result = new Result();
            result.challenge = challenge;
            // The interval is copied unchanged into nextWaitingSeconds; a reply with 30 yields 30.
            result.nextWaitingSeconds = lookupInterval;
            return result;
        }
    }

    class Challenge : FriendlyMatchChallenge {
        public int idx { get; private set; }
        public int bet { get; private set; }

        public static Challenge Parse(Dictionary<string, object> root) {
            // An empty challenge object means no challenge, not an error.
            if (root.IsNullOrEmpty()) {
                return null;
            }

            int idx;
            // idx is the only required challenge field; a challenge without it is dropped to null.
            if(!JsonUtil.GetIntValue (root, "idx", out idx)) {
                return null;
            }

            // bet is optional and defaults to 0.
            int bet = JsonUtil.GetIntValue( root, "bet", 0 );

            var c = new Challenge();
            c.idx = idx;
            c.bet = bet;
            return c;
        }
    }
}

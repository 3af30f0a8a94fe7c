/*
 * Holds two request handlers for friend invitations and the reward result they share. InviteFriend
 * claims an invite reward for a friend and turns the reply into an InviteFriendResult, whose
 * fields fall back to 0 when a key is missing. It never reports a parse error, so its onError is
 * reached only on a transport failure. InviteFriendCount sends the current invite count and
 * reports true only when the reply's status is exactly 1.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class InviteFriend : RequestHandler {
    public const string pageName = "jbn_invite_reward.php";
    public static readonly int[] normalCodes = new int[] {
        4500,  //Success
    };

    readonly Action<InviteFriendResult> onSuccess;
    readonly ErrorResponse onError;

    public InviteFriend(int userId, int friendId, Action<InviteFriendResult> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(userId, friendId);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody { get; private set; }

    private string CreateMessage(int userId, int friendId) {
        var dic = new Dictionary<string, object>(2);
        dic.Add("user_idx", userId);
        dic.Add("friend_id", friendId);
        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onError( new GameServerError( code ) );
            return;
        }
        // There is no null check because the InviteFriendResult constructor always produces an
        // object, with 0 in each field it cannot read.
        var inviteFriendResult = Parse( response );

        onSuccess( inviteFriendResult );
    }

    private static InviteFriendResult Parse(string response) {
        return new InviteFriendResult(response);
    }

    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }
}

public class InviteFriendResult {
    /// <summary>
    /// The parameterless constructor leaves every field at 0; the public setters let callers fill
    /// them in.
    /// </summary>
    public InviteFriendResult() {

    }

    /// <summary>
    /// Reads status, user_exp, gold, gem and jackpot independently, and a missing key zeroes only
    /// its own field. For example, a reply with just "gold": 300 yields gold 300 and 0 everywhere
    /// else.
    /// </summary>
    public InviteFriendResult(string response) {
        var node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node == null) {
            status = 0;
            exp = 0;
            gold = 0;
            gem = 0;
        }
        int intStatus;
        if (!JsonUtil.GetIntValue(node, "status", out intStatus)) {
            intStatus = 0;
        }

        int intExp;
        if (!JsonUtil.GetIntValue(node, "user_exp", out intExp)) {
            intExp = 0;
        }

        int intGold;
        if (!JsonUtil.GetIntValue(node, "gold", out intGold)) {
            intGold = 0;
        }

        int intGem;
        if (!JsonUtil.GetIntValue(node, "gem", out intGem)) {
            intGem = 0;
        }

        int intJackpot;
        if (!JsonUtil.GetIntValue(node, "jackpot", out intJackpot)) {
            intJackpot = 0;
        }

        // user_exp is stored under the shorter property name exp.
        this.status = intStatus;
        this.exp = intExp;
        this.gold = intGold;
        this.gem = intGem;
        this.jackpot = intJackpot;

    }

    public int status {
        get;
        set;
    }
    public int exp {
        get;
        set;
    }
    public int gold {
        get;
        set;
    }
    public int gem {
        get;
        set;
    }
    public int jackpot {
        get;
        set;
    }
}

public class InviteFriendCount : RequestHandler {
    public const string pageName = "jbn_invite_count.php";
    public static readonly int[] normalCodes = new int[]{
        6400,   //Success
    };

    readonly Action<bool> onSuccess;
    readonly ErrorResponse onError;

    public InviteFriendCount(int userIdx, int inviteCount, Action<bool> onSuccess, ErrorResponse onError) {
        this.messageBody = CreateMessage(userIdx, inviteCount);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody { get; private set; }

    private string CreateMessage(int userIdx, int inviteCount) {
        var dic = new Dictionary<string, object>(2);
        dic.Add("user_idx", userIdx);
        dic.Add("invite_count", inviteCount);
        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onError( new GameServerError( code ) );
            return;
        }

        bool inviteResult = Parse(response);
        // onSuccess is checked for null before the call, while onError is called without a check.
        if(onSuccess != null) {
            onSuccess(inviteResult);
        }
    }

    /// <summary>
    /// Every parse problem collapses to false, so the caller cannot tell a malformed reply from a
    /// status other than 1.
    /// </summary>
    bool Parse(string response) {
        var node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node == null) {
            return false;
        }

        int status;
        if(!JsonUtil.GetIntValue(node, "status", out status)) {
            return false;
        }

        // Only status 1 counts as true; 0 or 2 both give false.
        return status == 1;
    }

    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }
}

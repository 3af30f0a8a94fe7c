/*
 * Sends an invitee's reply to a friendly-match invitation and reports either the match's time
 * limit or an error. The constructor builds the JSON body once and pulls the currently equipped
 * market items from the lobby GUI singleton, so that singleton must exist when the request is
 * created. OnResponse sends transport failures, unreadable bodies and a non-zero match_status to
 * onError. Only a zero match_status with a readable limit_time reaches onSuccess, and the nested
 * Result class does the JSON parsing.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class FriendlyMatchContact : RequestHandler {

    const string pageName = "jbn_friendly_match_contact.php";
    /// <summary>
    /// Response codes for this page, exposed to RequestHandler through the explicit interface
    /// members further down.
    /// </summary>
    static readonly int[] normalCodes = new int[] { 2900, 2910 };

    readonly Action<DateTime> onSuccess;
    readonly ErrorResponse onError;

    public FriendlyMatchContact(int userIdx, int friendIdx, FriendlyMatchAcceptStatus acceptStatus, Action<DateTime> onSuccess, ErrorResponse onError) {
        messageBody = CreateMessage(userIdx, friendIdx, acceptStatus);
        this.onSuccess = onSuccess;
        this.onError = onError;
    }

    public string messageBody { get; private set; }

    static string CreateMessage(int snsIdOfInvitee, int gameIdOfInviter, FriendlyMatchAcceptStatus acceptStatus) {
        var dic = new Dictionary<string, object>( 3 );
        dic.Add( "user_idx", snsIdOfInvitee );
        dic.Add( "friend_idx", gameIdOfInviter );
        // The accept status is sent as the string form of its enum value, so an enum member with
        // value 1 goes out as "1", not as a number.
        dic.Add( "accept_status", ( (int)acceptStatus ).ToString() );
        dic.Add( "market_item", GenericSingleton<LobbyGUIManager>.Instance.GetEquipMarketItems() );
        return Json.Serialize( dic );
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            // Code 2905 is singled out and mapped to the not-enough-golds error; every other
            // failure code is wrapped unchanged.
            if (code == 2905) {
                onError( new GameServerError( GameServerError.Defined.NOT_ENOUGH_GOLDS_BUY_ITEM, code ));
            }
            else {
                onError( new GameServerError( code ) );
            }
            return;
        }

        var result = Result.Parse( response );
        if(result == null) {
            onError( new GameServerError( GameServerError.Defined.PARSE_ERROR, code ) );
            return;
        }

        // A body that parses but has a non-zero match_status is reported as a canceled match, not
        // as a parse error.
        if(!result.isSuccess) {
            onError( new GameServerError( GameServerError.Defined.FRIENDLY_MATCH_CANCELED, code ) );
            return;
        }

        onSuccess( result.limitTime );
    }

    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }

    private class Result {
        public bool isSuccess { get; private set; }
        public DateTime limitTime { get; private set; }

        public static Result Parse(string response) {
            var node = Json.Deserialize( response ) as Dictionary<string, object>;
            if(node == null) {
                return null;
            }

            int tempMatchStatus = 0;
            if(!JsonUtil.GetIntValue( node, "match_status", out tempMatchStatus )) {
                return null;
            }

            // Only match_status 0 counts as success; any other value, such as 1 or 3, gives
            // isSuccess false.
            bool isSuccess = ( tempMatchStatus == 0 );

            DateTime tempLimitTime = DateTime.MinValue;
            // limit_time is required only when the status is a success. A failed status keeps
            // DateTime.MinValue and still returns a Result.
            if(isSuccess && !JsonUtil.GetTimeValue( node, "limit_time", out tempLimitTime )) {
                return null;
            }

            var result = new Result();
            result.isSuccess = isSuccess;
            result.limitTime = tempLimitTime;
            return result;
        }
    }
}

/*
 * Polls the server for a friendly-match pairing, sending the user's index, the equipped items and
 * the lobby nickname. Each OnResponse call parses match_status and match_idx into currentStatus
 * and waitingNumber. If parsing fails, or the status is neither Start nor Wait, it stores an
 * error, forces the status to Drop and calls onFail. waitReceived tells the caller whether the
 * last reply was still Wait. ReportResult passes waitingNumber to onSuccess only when no error is
 * stored, so it belongs after OnResponse.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class FriendlyMatchOk : PollingRequestHandler, RequestHandler {

    const string pageName = "jbn_friendly_match_ok.php";
    static readonly int[] normalCodes = new int[] { 4600, 4610 };

    readonly Action<int> onSuccess;
    readonly ErrorResponse onFail;

    GameServerError error;
    int waitingNumber;
    /// <summary>
    /// Starts as Wait, so waitReceived is true before any response arrives.
    /// </summary>
    MatchStatus currentStatus = MatchStatus.Wait;

    public FriendlyMatchOk(int userId, IList<int> equipItems, Action<int> onSuccess, ErrorResponse onFail) {
        messageBody = CreateMessage( userId, equipItems);
        this.onSuccess = onSuccess;
        this.onFail = onFail;
    }

    public string messageBody { get; private set; }

    static string CreateMessage(int userId, IList<int> equipItems) {
        var dic = new Dictionary<string, object>(3);
        dic.Add("user_idx", userId);
        dic.Add("market_item", equipItems);
        dic.Add("nickname", LocalPlayer.Lobby.nickName);
        return Json.Serialize(dic);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFail(new GameServerError(code));
            return;
        }

        var success = ParseResponse(response, out currentStatus, out waitingNumber);
        if(!success) {
            SaveError( new GameServerError( GameServerError.Defined.PARSE_ERROR, code ) );
            onFail( error );
        }
        else {
            switch(currentStatus) {
                case MatchStatus.Start:
                case MatchStatus.Wait:
                    // Clears any error stored by an earlier reply, so ReportResult can succeed
                    // after this one.
                    error = null;
                    break;
                case MatchStatus.Drop:
                default:
                    SaveError( new GameServerError( GameServerError.Defined.CANNOT_FIND_OPPONENT, code ) );
                    onFail( error );
                    break;
            }
        }

        return;
    }

    public bool waitReceived { get { return currentStatus == MatchStatus.Wait; } }

    /// <summary>
    /// Stores the error and forces Drop, so waitReceived becomes false and ReportResult returns
    /// false until a later Start or Wait reply clears it.
    /// </summary>
    void SaveError(GameServerError error) {
        this.error = error;
        currentStatus = MatchStatus.Drop;
    }

    public bool ReportResult() {
        if(error != null) {
            return false;
        }
        onSuccess( waitingNumber );
        return true;

    }

    static bool ParseResponse(string response, out MatchStatus status, out int waitingNumber) {
        // The outputs are preset to Drop and 0, so every early false return leaves a failing
        // status.
        status = MatchStatus.Drop;
        waitingNumber = 0;

        var node = Json.Deserialize( response ) as Dictionary<string, object>;
        if(node == null) {
            return false;
        }

        int tempMatchResult = -1;
        if(!JsonUtil.GetIntValue( node, "match_status", out tempMatchResult )) {
            return false;
        }

        waitingNumber = JsonUtil.GetIntValue( node, "match_idx" );
        // A missing or non-positive match_idx overrides the server status with Wait. For example,
        // match_status 0 with match_idx 0 becomes Wait, not Start; with match_idx 12 it stays
        // Start, and 12 is the number ReportResult passes on.
        if(waitingNumber <= 0) {
            tempMatchResult = (int)MatchStatus.Wait;
        }

        // The int is cast straight to the enum (Start 0, Wait 1, Drop 2). An out-of-range value
        // such as 5 falls into OnResponse's default branch and is handled like Drop.
        status = (MatchStatus)tempMatchResult;
        return true;
    }

    string RequestHandler.pageName { get { return pageName; } }
    int[] RequestHandler.normalCodes { get { return normalCodes; } }

    enum MatchStatus {
        Start,
        Wait,
        Drop,
    }
}

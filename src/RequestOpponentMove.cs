/*
 * Polls the server for the opponent's next move in a duel. Each reply goes through OnResponse,
 * which stores parsed UserInputs in result, records an error, or clears both to keep waiting.
 * waitReceived stays true while neither is set, and ReportResult hands a stored move to onSuccess.
 * Every failure first passes through ProcessFail, which is combined ahead of the caller's
 * delegate, so error is recorded before the caller hears of it.
 */
using MiniJSON;
using System;
using System.Collections.Generic;

public class RequestOpponentMove : PollingRequestHandler, RequestHandler {
    private static readonly string _pageName = "jbn_duel_output.php";
    private static readonly int[] _normalCodes = new [] {6000, 6010, 6020, 6030, 6040};
    private readonly Action<UserInputs> onSuccess;
    private readonly ErrorResponse onFailed;
    /// <summary>
    /// result and error are the polling state read by waitReceived and ReportResult.
    /// </summary>
    private UserInputs result;
    private GameServerError error;

    public RequestOpponentMove(int duelId, int userId, Action<UserInputs> onSuccess, ErrorResponse onFailed) {
        this.onSuccess = onSuccess;
        // Delegate.Combine invokes ProcessFail first and the caller's delegate second; if the
        // caller passes null, the combination is just ProcessFail.
        this.onFailed = (ErrorResponse)Delegate.Combine(new ErrorResponse(ProcessFail), onFailed);
        this.messageBody = CreateMessage(duelId, userId);

        this.result = null;
    }
    
    #region RequestHandler implementation
    public int[] normalCodes {
        get { return _normalCodes; }
    }

    public string pageName {
        get { return _pageName; }
    }

    public string messageBody { get; set; }
    
    private static string CreateMessage(int duelId, int userId) {
        Dictionary<string, object> node = new Dictionary<string, object>();
        node.Add("duel_idx", duelId.ToString());
        node.Add("user_idx", userId);
        
        return Json.Serialize(node);
    }
    #endregion

    public bool waitReceived {
        get { return result == null && error == null;}
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }
        
        WaitStatus waitStatus;
        // These codes skip body parsing and go straight to the disconnected path.
        if(code == 6020 || code == 6040) { // opponent disconnect or server issues
            waitStatus = WaitStatus.OpponentDisconnected;
            result = null;

        } else if(!ParseCommand(response, out waitStatus, out result)) {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        // Disconnected and dropped games report different errors. Through ProcessFail, both clear
        // result even if the body carried inputs.
        switch(waitStatus) {

        case WaitStatus.OpponentDisconnected:
            onFailed(new GameServerError(GameServerError.Defined.OPPONENT_DISCONNECTED, code));
            break;
        
        case WaitStatus.GameDropped:
            onFailed(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER, code));
            break;

        // result keeps the inputs just parsed, so waitReceived turns false and ReportResult can
        // deliver them.
        case WaitStatus.Moved:
            this.error = null;
            break;

        // Unknown status numbers also land here, so they are treated as still waiting.
        case WaitStatus.Wait:
        default:
            this.result = null;
            this.error = null;
            break;
        }
    }

    /// <summary>
    /// Returns false only for a non-object reply, or one with neither status nor block_move. A
    /// reply with block_move but no status is treated as status 1, Moved. Inputs are built from the
    /// whole object for any status, including waiting ones.
    /// </summary>
    private static bool ParseCommand(string response, out WaitStatus status, out UserInputs inputs) {
        inputs = null;
        status = WaitStatus.Wait;
        
        Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
        if(node == null) {
            return false;
        }

        int statusCode = 0;
        if(!JsonUtil.GetIntValue(node, "status", out statusCode)) {
            if(node.ContainsKey("block_move")) {
                statusCode = 1;
            } else {
                return false;
            }
        }
        status = (WaitStatus) statusCode;
        inputs = UserInputsSerializer.FromJsonObject(node);
        return true;
    }

    private void ProcessFail(GameServerError occurred) {
        this.error = occurred;
        this.result = null;
    }

    /// <summary>
    /// Returns false while no move is stored. It does not clear result, so calling it twice
    /// delivers the same inputs twice.
    /// </summary>
    public bool ReportResult() {
        if(this.result == null) {
            return false;
        }

        onSuccess(result);
        return true;
    }

    private enum WaitStatus {
        Wait				= 0,
        Moved				= 1,
        OpponentDisconnected= 2,
        GameDropped         = 3
    }
}

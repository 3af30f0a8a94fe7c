/*
 * Polls the server to validate the local duel state, sending a board hash, both scores, the next
 * player and a packet index. It turns the block_check reply into either a success callback or a
 * specific error. OnResponse stores the parsed Response and notifies DuelManager, and waitReceived
 * and ReportResult then read that stored status. Every failure first passes through ProcessFail,
 * which clears the stored result so that ReportResult returns false afterward. The message body is
 * rewritten on each read, so every send carries DuelManager's current validation index.
 */
using System.Collections.Generic;
using MiniJSON;

public class ValidateGameStatus : PollingRequestHandler, RequestHandler {
    private static readonly string _pageName = "norratia_duel_validation.php";
    private static readonly int[] _normalCodes = {
        4000,
        4010,
        4020,
        4030,
        4040,
        4050,
        4060,
        4070,
        4080,
        4090,
        4100,
        4110,
        4120,
        4130,
        4140,
        4150,
        4190
    };

    private readonly System.Action<bool> onSuccess;
    private readonly ErrorResponse onFailed;
    private string _messageBody;


    private ValidateGameStatus.Response result;

    public ValidateGameStatus(int duelId, int userId, string boardHash, string nextPlayerId, Scores scores, System.Action<bool> onSuccess, ErrorResponse onFailed) {
        this.onSuccess = onSuccess;
        // The combined delegate runs ProcessFail before the caller's handler on every failure, so
        // result is already cleared when the caller is notified.
        this.onFailed = this.ProcessFail + onFailed;

        this.messageBody = CreateMessage(duelId, userId, boardHash, nextPlayerId, scores);
        // Starts in Wait, so waitReceived is true before any reply arrives.
        this.result = new ValidateGameStatus.Response();
    }

    public int[] normalCodes {
        get { return _normalCodes; }
    }

    public string pageName {
        get { return _pageName; }
    }

    /// <summary>
    /// Each read parses the stored body, replaces packet_index with a fresh value from DuelManager
    /// and stores the re-serialized text. A resend therefore does not reuse the index from
    /// construction.
    /// </summary>
    public string messageBody {
        get {
            if (_messageBody.Equals(string.Empty) == false) {
                var node = Json.Deserialize(_messageBody) as Dictionary<string, object>;
                node["packet_index"] = SingletonWithoutMono<DuelManager>.Instance.GetValidationIndex();
                _messageBody = Json.Serialize(node);
            }

            return _messageBody;
        }
        set {
            _messageBody = value;
        }
    }

    /// <summary>
    /// Server code of the last successful reply, attached to the errors that ReportResult raises.
    /// </summary>
    private int code;

    public void OnResponse(bool isSuccess, string response, int code) {
        if (isSuccess == false) {
            this.onFailed(new GameServerError(code));
            return;
        }

        // A reply without a readable block_check gives hasError with status SyncDenied. The
        // failure callback then clears result through ProcessFail.
        this.result = new ValidateGameStatus.Response(response);
        if (this.result.hasError) {
            this.onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
        }
        this.code = code;
        SingletonWithoutMono<DuelManager>.Instance.SuccessValidation();
    }

    public bool waitReceived {
        get {
            if (this.result == null) {
                return false;
            }
            return (this.result.status == ValidateGameStatus.Response.Status.Wait);
        }
    }

    /// <summary>
    /// Maps the stored status to a callback. The three error statuses fail and return false;
    /// GameFinished and ValidationConfirmed succeed with false and true respectively and return
    /// true. Wait has no case and throws, so this must not be called while waitReceived is true.
    /// Once a failure has cleared result, it returns false without any callback.
    /// </summary>
    public bool ReportResult() {
        if (this.result == null) {
            return false;
        }

        switch (this.result.status) {
            case ValidateGameStatus.Response.Status.OpponentDisconnected:
                this.onFailed(new GameServerError(GameServerError.Defined.OPPONENT_DISCONNECTED, code));
                return false;
            case ValidateGameStatus.Response.Status.SyncDenied:
                this.onFailed(new GameServerError(GameServerError.Defined.GAME_SYNC_DENIED, code));
                return false;
            case ValidateGameStatus.Response.Status.GameDropped:
                this.onFailed(new GameServerError(GameServerError.Defined.CANNOT_ACCESS_TO_SERVER, code));
                return false;
            case ValidateGameStatus.Response.Status.GameFinished:
                this.onSuccess(false);
                return true;
            case ValidateGameStatus.Response.Status.ValidationConfirmed:
                this.onSuccess(true);
                return true;
            default:
                throw new System.Exception("Invalid validation status '" + this.result.status + "' received.");
        }
    }



    /// <summary>duel 상태를 보고합니다.</summary>
    private static string CreateMessage(int duelId, int userId, string boardHash, string nextPlayerId, Scores scores) {
        var data = new Dictionary<string, object>();
        data.Add("duel_idx", duelId.ToString());
        data.Add("user_idx", userId);
        data.Add("next_user", nextPlayerId ?? string.Empty);
        data.Add("block_hash", boardHash);
        data.Add("my_score", scores[Tile.Owner.My].ToString());
        data.Add("opponent_score", scores[Tile.Owner.Opponent].ToString());
        // Also set here, though the messageBody getter overwrites it on each read.
        data.Add("packet_index", SingletonWithoutMono<DuelManager>.Instance.GetValidationIndex());

        return Json.Serialize(data);
    }

    #region fail
    private void ProcessFail(GameServerError error) {
        this.result = null;
    }
                #endregion

    #region response
    private class Response {
        public readonly bool hasError;
        public readonly Status status;

        public Response() {
            this.status = Status.Wait;
        }

        /// <summary>
        /// Starts as an error with SyncDenied, so every early return leaves that state; only a
        /// readable block_check clears hasError.
        /// </summary>
        public Response(string response) {
            this.hasError = true;
            this.status = Status.SyncDenied;

            var root = Json.Deserialize(response) as Dictionary<string, object>;
            if (root == null) {
                return;
            }

            int value;
            if (JsonUtil.GetIntValue(root, "block_check", out value) == false) {
                return;
            }
            // The integer is cast straight to Status: 0 is ValidationConfirmed and 4 is
            // GameFinished. A value outside 0 to 5 is kept as it is and later hits the exception
            // in ReportResult.
            this.status = (Status)value;
            this.hasError = false;
        }

        public enum Status {
            ValidationConfirmed,
            Wait,
            OpponentDisconnected,
            SyncDenied,
            GameFinished,
            GameDropped
        }
    }

                #endregion

}

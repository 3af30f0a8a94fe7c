/*
 * Requests a duel's result from the server and turns the JSON reply into a GameResult. The
 * constructor serializes the user and duel ids into messageBody and keeps the caller's Scores.
 * OnResponse either forwards a server error or parses the reply through GameResultImpl.Parse,
 * which combines the local scores with the trophies, winner, trophy change and reward fields from
 * the reply. A parse failure becomes PARSE_ERROR. On success the stored duel_idx preference is
 * cleared and the result goes to onSuccess. FindWinner decides a winner from the scores alone.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestGameResult : RequestHandler {
    /// <summary>
    /// Kept from construction so Parse can put each side's score into the result, since the reply
    /// supplies trophies and rewards but not these scores.
    /// </summary>
    readonly Scores scores;

    private const string pageName = "jbn_duel_result.php";
    private static readonly int[] normalCodes = new [] {2200};

    private readonly Action<GameResult> onSuccess;
    private readonly ErrorResponse onFail;

    /// <summary>
    /// The message body is fixed here from the two ids; scores are stored for use when the reply
    /// arrives.
    /// </summary>
    public RequestGameResult(int userId, int duelId, Scores scores, Action<GameResult> onSuccess, ErrorResponse onFail) {
        this.messageBody = CreateMessage(userId, duelId);
        this.scores = scores;
        this.onSuccess = onSuccess;
        this.onFail = onFail;
    }

    #region RequestHandler implementation
    /// <summary>
    /// Explicit interface implementations, so pageName and normalCodes are reachable only through a
    /// RequestHandler reference, not as public members of this class.
    /// </summary>
    string RequestHandler.pageName {
        get { return pageName; }
    }

    int [] RequestHandler.normalCodes {
        get { return normalCodes; }
    }

    public string messageBody { get; private set; }

    private string CreateMessage(int userId, int duelId) {
        var node = new Dictionary<string, object>(2);
        node.Add("user_idx", userId);
        // duel_idx is sent as its string form, while user_idx stays a number.
        node.Add("duel_idx", duelId.ToString());

        return Json.Serialize(node);
    }

    /// <summary>
    /// A failed request is reported with its raw code. A successful reply that Parse rejects by
    /// returning null becomes PARSE_ERROR with the same code. In both cases onSuccess is not
    /// called.
    /// </summary>
    public void OnResponse(bool isSuccess, string response, int code) {
        if(isSuccess == false) {
            onFail(new GameServerError(code));
            return;
        }

        GameResultImpl info = GameResultImpl.Parse(scores, response);
        if(info == null) {
            onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        // The stored duel id is removed only after a reply parses, so a failed or unparsable reply
        // leaves it in PlayerPrefs.
        PlayerPrefs.DeleteKey("duel_idx");
        
        onSuccess(info);
    }
    #endregion

    /// <summary>
    /// Compares only the two scores: equal scores give Neutral, otherwise the higher side wins. For
    /// example My 5 and Opponent 3 returns My, and 3 and 5 returns Opponent.
    /// </summary>
    public static Tile.Owner FindWinner(Scores scores) {
        int scoreMe = scores[Tile.Owner.My];
        int scoreOpp = scores[Tile.Owner.Opponent];
        
        if (scoreMe == scoreOpp) {
            return Tile.Owner.Neutral;
        }

        return scoreMe < scoreOpp ? Tile.Owner.Opponent : Tile.Owner.My;
    }

    /// <summary>
    /// Immutable result that is built only by Parse, through the private constructor.
    /// </summary>
    public class GameResultImpl : GameResult {
        private readonly PlayerInfoForResult myInfo;
        private readonly PlayerInfoForResult opponentInfo;

        private GameResultImpl(Tile.Owner winner, int trophyDiff, bool isFriendlyMatch, 
                               PlayerInfoForResult myInfo, PlayerInfoForResult opponentInfo,
                               int golds, ChestType chest, bool canReceiveChest, bool hasReward,
                               List<object> chestRange) {
            this.winner = winner;
            this.trophyDiff = trophyDiff;
            this.isFriendlyMatch = isFriendlyMatch;

            this.myInfo = myInfo;
            this.opponentInfo = opponentInfo;

            this.golds = golds;
            this.chest = chest;
            this.canReceiveChest = canReceiveChest;
            this.hasReward = hasReward;

            // chestRange is never null. A null argument leaves it empty; otherwise each element's
            // string form is parsed with int.Parse, which throws on a non-numeric element.
            this.chestRange = new List<int>();
            if(chestRange == null) {
                return;
            }
            foreach(object i in chestRange) {
                this.chestRange.Add(int.Parse(i.ToString()));
            }
        }

        #region GameResult implementation
        public Tile.Owner winner { get; private set; }
        public int trophyDiff { get; private set; }
        public bool isFriendlyMatch { get; private set; }

        public bool canReceiveChest { get; private set; }
        public ChestType chest { get; private set; }
        public int golds { get; private set; }
        public bool hasReward { get; private set; }
        public List<int> chestRange { get; private set; }
        
        /// <summary>
        /// Only My and Opponent map to a player's info; any other owner, such as Neutral, returns
        /// null.
        /// </summary>
        public PlayerInfoForResult GetPlayerInfo(Tile.Owner affiliation) {
            switch(affiliation) {

            case Tile.Owner.My:
                return myInfo;
            
            case Tile.Owner.Opponent:
                return opponentInfo;
            }
            
            return null;
        }
        #endregion
        
        
        /// <summary>
        /// Returns null if the reply is not a JSON object or lacks my_trophy or opponent_trophy;
        /// every other field falls back to a default. With resultForScore set, the winner comes
        /// from the local scores the same way as in FindWinner; otherwise it is the duel_winner
        /// value cast to Tile.Owner, defaulting to 0.
        /// </summary>
        public static GameResultImpl Parse(Scores scores, string response, bool resultForScore = false) {
            Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;
            if(node == null) {
                return null;
            }
            
            int myTrophy = 0;
            if(!JsonUtil.GetIntValue(node, "my_trophy", out myTrophy)) { 
                return null;
            }
            int oppTrophy = 0;
            if(!JsonUtil.GetIntValue(node, "opponent_trophy", out oppTrophy)) {
                return null;
            }

            // A missing is_friendly_match counts as 0, not friendly.
            int isFriendlyMatch = JsonUtil.GetIntValue(node, "is_friendly_match", 0);
            
            // Scores come from the caller's Scores object and trophies from the reply.
            ResultPlayerInfo myInfo = new ResultPlayerInfo(Tile.Owner.My, scores[Tile.Owner.My], myTrophy);
            ResultPlayerInfo oppInfo = new ResultPlayerInfo(Tile.Owner.Opponent, scores[Tile.Owner.Opponent], oppTrophy);
            
            Tile.Owner winner = Tile.Owner.None;
            if(resultForScore) {

                winner = scores[Tile.Owner.My] == scores[Tile.Owner.Opponent] ? Tile.Owner.Neutral :
                    (scores[Tile.Owner.My] > scores[Tile.Owner.Opponent] ? Tile.Owner.My : Tile.Owner.Opponent);

            } else {
                winner = (Tile.Owner) JsonUtil.GetIntValue(node, "duel_winner", 0);
            }

            // A friendly match (a value above 0) always gets a trophy change of 0, so
            // is_friendly_match 1 with trophy_diff 25 gives 0. A negative value still sets the
            // friendly flag, which tests for nonzero, but it keeps its trophy_diff here.
            int diffPoint = isFriendlyMatch > 0 ? 0 : JsonUtil.GetIntValue(node, "trophy_diff", 0);
            
            ChestType chest;
            int gold = 0;
            bool canReceive = false;
            // hasReward is true only when both chest_type and is_chest_slot_full are present; gold
            // is read inside ParseRewards either way.
            bool hasReward = ParseRewards(winner, node, out chest, out gold, out canReceive);

            // In a non-friendly match, or a friendly match the local player won, the gold from
            // ParseRewards stands. A friendly match that was lost or drawn reads gold again, with
            // a default of 0.
            gold = isFriendlyMatch <= 0 || winner == Tile.Owner.My ?
                gold : JsonUtil.GetIntValue(node, "gold", 0);

            // Without rewards the range stays empty. With rewards, if chest_range yields null, the
            // constructor turns it into an empty list.
            List<object> chestRange = new List<object>();
            if(hasReward) {
                chestRange = JsonUtil.GetJsonNode<List<object>>(node, "chest_range");
            }

            GameResultImpl result = new GameResultImpl(winner, diffPoint, isFriendlyMatch != 0, myInfo, oppInfo,
                                                       gold, chest, canReceive, hasReward, chestRange);
            return result;
        }

        /// <summary>
        /// Fills in the chest, gold and slot state from the reply. chest stays Wood and
        /// canReceiveChest stays false whenever a needed key is missing.
        /// </summary>
        private static bool ParseRewards(Tile.Owner winner, Dictionary<string, object> node,
                                         out ChestType chest, out int golds, out bool canReceiveChest) {

            chest = ChestType.Wood;
            golds = 0;
            canReceiveChest = false;
            
            // The success flag is ignored here, so a missing gold key does not stop the reward
            // read.
            JsonUtil.GetIntValue(node, "gold", out golds);
            
            int chestType;
            if(!JsonUtil.GetIntValue(node, "chest_type", out chestType)) {
                return false;
            }
            chest = (ChestType) chestType;

            // canReceiveChest is true only when is_chest_slot_full is exactly 0; 1 or any other
            // value gives false. A missing key fails the whole reward read.
            int isFull = 1;
            if(!JsonUtil.GetIntValue(node, "is_chest_slot_full", out isFull)) {
                return false;
            }
            canReceiveChest = isFull == 0;

            return true;
        }
    }

    /// <summary>
    /// Pairs one side's score and trophies with that side's DuelPlayerInfo from DuelManager.
    /// </summary>
    private class ResultPlayerInfo : PlayerInfoForResult {
        public ResultPlayerInfo(Tile.Owner affiliation, int score, int trophy) {
            this.score = score;
            this.trophy = trophy;
            
            // Outside play mode the DuelManager singleton is not touched and info is null.
            if (Application.isPlaying) {
                this.info = SingletonWithoutMono<DuelManager>.Instance.GetPlayerInfo(affiliation);
            } else {
                this.info = null;
            }
        }

        public DuelPlayerInfo info    { get; private set; }

        public int score    { get; private set; }
        public int trophy   { get; private set; }
    }
}

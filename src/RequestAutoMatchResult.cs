/*
 * Reports the end of an automatic or friend match to the server and turns the reply into a
 * GameResult. The constructor builds the JSON body right away. That body includes the duel_idx
 * that RequestDuelInfos stored in PlayerPrefs, and the constructor also keeps the Scores so
 * OnResponse can hand them to GameResultImpl.Parse. After a parsed reply, the stored duel_idx is
 * deleted before onSuccess runs. A failed call or an unparseable reply leaves it in place and goes
 * to onFail. The winner comes from the server's duel_winner field, and a reward is reported only
 * for a win by My that carries the chest fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// 자동 매칭, 친구전 결과 요청.
/// 서버에서 처리 후 보상을 획득할 수 있기 때문에 입장 시 결과 요청을 해서는 안됨.
/// </summary>
public class RequestAutoMatchResult : RequestHandler {
	/// <summary>
	/// This is the only code listed as normal for this page. The request layer reads it through
	/// RequestHandler.normalCodes below.
	/// </summary>
	private static readonly int[] normalCodes = new int[] {
        4400
	};
	
	private const string pageName = "jbn_automatch_result.php";
    private readonly Scores scores;
    private readonly Action<GameResult> onSuccess;
    private readonly ErrorResponse onFail;
	
	public RequestAutoMatchResult(int userId, Scores scores, List<string> usedItem, 
	                              Action<GameResult> onSuccess, ErrorResponse onFail) {
        // The body is fixed here, so the duel_idx, scores and items sent are the ones present when
        // the object is created, not when it is sent.
        this.messageBody = CreateMessage(userId, scores, usedItem);
        // The scores are kept so Parse can fill each side's ResultPlayerInfo. The server reply
        // does not carry them back.
        this.scores = scores;
        this.onSuccess = onSuccess;
        this.onFail = onFail;
    }

    /// <summary>
    /// This is an explicit interface implementation, so it is reachable only through a
    /// RequestHandler reference. The private const of the same name supplies the value.
    /// </summary>
    string RequestHandler.pageName {
        get { return RequestAutoMatchResult.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return RequestAutoMatchResult.normalCodes; }
    }

    public string messageBody { get; private set; }
	
    private string CreateMessage(int userId, Scores score, List<string> usedItem) {
        Dictionary<string, object> node = new Dictionary<string, object>(2);
        // This falls back to 0 when no duel_idx is stored in PlayerPrefs.
        node.Add("duel_idx", PlayerPrefs.GetInt("duel_idx", 0));
        node.Add("user_idx", userId);
        // Both scores are sent as decimal strings rather than JSON numbers.
        node.Add("my_score", score[Tile.Owner.My].ToString());
        node.Add("opponent_score", score[Tile.Owner.Opponent].ToString());
        // The used item ids are serialized as a JSON array of strings.
        node.Add("market_item", usedItem);
        return Json.Serialize(node);
    }
	
    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            onFail(new GameServerError(code));
            return;
        }

        GameResultImpl result = GameResultImpl.Parse(scores, response);
        if (result == null) {
            onFail(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        // The key is removed only after a parsed reply. After a failure, the next
        // RequestAutoMatchResult built still picks up the same duel id.
        PlayerPrefs.DeleteKey("duel_idx");
        onSuccess(result);
    }

    /// <summary>
    /// This compares the two local scores, and a tie gives Neutral. For example, My 3 against
    /// Opponent 5 returns Opponent, and 5 against 5 returns Neutral.
    /// </summary>
    public static Tile.Owner FindWinner(Scores scores) {
        int myScore = scores[Tile.Owner.My];
        int oppoScore = scores[Tile.Owner.Opponent];
        if (myScore == oppoScore) {
            return Tile.Owner.Neutral;
        } 
        if (myScore < oppoScore) {
            return Tile.Owner.Opponent;
        } else {
            return Tile.Owner.My;
        }
    }

    /// <summary>
    /// All values are set once by the private constructor, and each property has a private setter.
    /// Instances therefore come only from Parse and do not change afterwards.
    /// </summary>
    public class GameResultImpl : GameResult {
        private readonly PlayerInfoForResult myInfo;
        private readonly PlayerInfoForResult opponentInfo;

        private GameResultImpl(Tile.Owner winner, int trophyDiff, bool isFriendlyMatch, PlayerInfoForResult myInfo, PlayerInfoForResult opponentInfo,
                               int golds, ChestType chest, bool canReceiveChest, bool hasReward, List<object> chestRange) {
            this.winner = winner;
            this.trophyDiff = trophyDiff;
            this.isFriendlyMatch = isFriendlyMatch;
            this.myInfo = myInfo;
            this.opponentInfo = opponentInfo;
            this.golds = golds;
            this.chest = chest;
            this.canReceiveChest = canReceiveChest;
            this.hasReward = hasReward;
            this.chestRange = new List<int>();
            // Each entry goes through ToString and int.Parse, so both a JSON number and a numeric
            // string become an int. A fractional or non-numeric entry throws FormatException out
            // of Parse.
            foreach (var value in chestRange) {
                this.chestRange.Add(int.Parse(value.ToString()));
            }
        }

        public Tile.Owner winner { get; private set; }
        public int trophyDiff { get; private set; }
        public bool isFriendlyMatch { get; private set; }
        public bool canReceiveChest { get; private set; }
        public ChestType chest { get; private set; }
        /// <summary>
        /// 획득한 골드.
        /// </summary>
        public int golds { get; private set; }
        public bool hasReward { get; private set; }
        public List<int> chestRange { get; private set; }

        /// <summary>
        /// Neutral, or any other owner value, returns null.
        /// </summary>
        public PlayerInfoForResult GetPlayerInfo(Tile.Owner affiliation) {
            switch (affiliation) {
                case Tile.Owner.My: return myInfo;
                case Tile.Owner.Opponent: return opponentInfo;
                default: return null;
            }
        }
		
        /// <summary>
        /// The reply is rejected (null, which becomes PARSE_ERROR) if it is not a JSON object or
        /// lacks my_trophy or opponent_trophy. The remaining integer fields are read without a
        /// presence check.
        /// </summary>
        public static GameResultImpl Parse(Scores scores, string response) {
			var node = Json.Deserialize(response) as Dictionary<string, object>;
            if (node == null) {
                return null;
            }
			
            int myTrophy = 0;
            if (!JsonUtil.GetIntValue(node, "my_trophy", out myTrophy)) {
                return null;
            }

            int opponentTrophy = 0;
            if (!JsonUtil.GetIntValue(node, "opponent_trophy", out opponentTrophy)) {
                return null;
            }

            int isFriendlyMatch = JsonUtil.GetIntValue(node, "is_friendly_match");
            ResultPlayerInfo myInfo = new ResultPlayerInfo(Tile.Owner.My, scores[Tile.Owner.My], myTrophy);
            ResultPlayerInfo oppoInfo = new ResultPlayerInfo(Tile.Owner.Opponent, scores[Tile.Owner.Opponent], opponentTrophy);
            // The server's integer is cast straight to Tile.Owner. Its value is used as the winner
            // whatever the local scores say.
            Tile.Owner winner = (Tile.Owner)JsonUtil.GetIntValue(node, "duel_winner");
            int trophyDiff = JsonUtil.GetIntValue(node, "trophy_diff");

            int golds = 0;
            ChestType chest = ChestType.Wood;
            bool canReceiveChest = false;
            
            // The initial values above only satisfy definite assignment, because ParseRewards
            // always overwrites all three out parameters.
            bool hasReward = ParseRewards(winner, node, out chest, out golds, out canReceiveChest);
            
            var chestRange = new List<object>();
            // chest_range is read only when a reward was parsed. Otherwise an empty list reaches
            // the constructor.
            if (hasReward) {
                chestRange = JsonUtil.GetJsonNode<List<object>>(node, "chest_range");
            }
            
			return new GameResultImpl(winner, trophyDiff, isFriendlyMatch != 0, myInfo, oppoInfo, 
                                       golds, chest, canReceiveChest, hasReward, chestRange);
		}

        /// <summary>
        /// Gold is read before the winner check, so a loss or draw still reports any gold sent. The
        /// method returns true only when the winner is My and both chest_type and
        /// is_chest_slot_full are present. If either is missing, it returns false, and the chest
        /// value assigned so far is still passed on.
        /// </summary>
        private static bool ParseRewards(Tile.Owner winner, Dictionary<string, object> node,
                                          out ChestType chest, out int golds, out bool canReceiveChest) {
            chest = ChestType.Wood;
            golds = 0;
            canReceiveChest = false;
			JsonUtil.GetIntValue(node, "gold", out golds);

			if (winner != Tile.Owner.My) {
				return false;
			}
			
			int chestType = 0;
			if (!JsonUtil.GetIntValue(node, "chest_type", out chestType)) {
                return false;
            }  
			chest = (ChestType)chestType;
			
			int chestSlotFull = 1;
			if (!JsonUtil.GetIntValue(node, "is_chest_slot_full", out chestSlotFull)) {
			    return false;
			}
            // Only 0 means a free slot. For example, is_chest_slot_full 1 gives canReceiveChest
            // false while the method still returns true.
            canReceiveChest = chestSlotFull == 0;

            return true;
        }
    }

    /// <summary>
    /// This holds one side's score and trophy count. It also holds the DuelManager player info,
    /// which is fetched only while the application is playing.
    /// </summary>
    private class ResultPlayerInfo : PlayerInfoForResult {
		public ResultPlayerInfo(Tile.Owner affiliation, int score, int trophy) {
            this.score = score;
            this.trophy = trophy;
			// PlayMode나 PlayManager 같은 싱글톤은 Editor에서 RequestAutoMatchResult를 테스트하기 위해 
			// 생성자에서 Instance를 변수에 저장하면 안됨.
			if (Application.isPlaying) {
                this.info = SingletonWithoutMono<DuelManager>.Instance.GetPlayerInfo(affiliation);
			} else {
                this.info = null;
			}
		}

        public DuelPlayerInfo info { get; private set; }
        public int score { get; private set; }
        public int trophy { get; private set; }
    }
}

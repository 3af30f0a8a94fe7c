/*
 * Fetches the ranking list and reward table for a user and builds a RankResult. OnResponse reports
 * failed requests with their code; a null from Parse for an unusable reply becomes PARSE_ERROR.
 * RankResult and RankData are plain holders with public setters, filled from the reply.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class RequestRankList : RequestHandler {
    private static readonly string pageName = "jbn_ranking.php";
    private static readonly int[] normalCodes = new [] {5200};

    private readonly Action<RankResult> onSuccess;
    private readonly ErrorResponse onFailed;

    public RequestRankList(int userId, Action<RankResult> onSuccess, ErrorResponse onFailed) {
        this.messageBody = CreateMessage(userId);
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    #region RequestHandler implementation
    public string messageBody { get; private set; }

    private static string CreateMessage(int userId) {
        Dictionary<string, object> node = new Dictionary<string, object>();
        node.Add("user_idx", userId);
        
        return Json.Serialize(node);
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if(!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }
        
        RankResult result = Parse(response);
        if(result == null) {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }

        onSuccess(result);
    }

    string RequestHandler.pageName {
        get { return pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return normalCodes; }
    }
    #endregion

    /// <summary>
    /// The user's own trophy, reward and rank are read before the null checks, each with a default
    /// of 0. The reply must hold both the ranking_list and ranking_reward keys. A null ranking_list
    /// becomes an empty list, while a null ranking_reward fails.
    /// </summary>
    private RankResult Parse(string response) {
        RankResult res = new RankResult();

        Dictionary<string, object> node = Json.Deserialize(response) as Dictionary<string, object>;

        res.my_trophy = JsonUtil.GetIntValue(node, "my_trophy", 0);
        res.my_reward = JsonUtil.GetIntValue(node, "my_reward", 0);
        res.my_rank   = JsonUtil.GetIntValue(node, "my_rank", 0);

        if(node == null) {
            return null;
        }
        if(node.ContainsKey("ranking_list") == false) {
            return null;
        }
        if(node.ContainsKey("ranking_reward") == false) {
            return null;
        }
        List<object> ranking_list   = JsonUtil.GetJsonNode<List<object>>(node, "ranking_list");
        List<object> ranking_reward = JsonUtil.GetJsonNode<List<object>>(node, "ranking_reward");

        if(ranking_list == null) {
            ranking_list = new List<object>();
        }
        if(ranking_reward == null) {
            return null;
        }

        List<RankData> rank_list = new List<RankData>();
        // Each entry is cast with as, so an entry that is not an object is passed to RankData as
        // null.
        for(var i = 0; i < ranking_list.Count; i++) {
            var listNode = ranking_list[i] as Dictionary<string, object>;
            rank_list.Add(new RankData(listNode));
        }

        List<int> ward_list = new List<int>();
        for(var i = 0; i < ranking_reward.Count; i++) {
            // Each reward is parsed from its string form, so element 300 gives 300; a non-numeric
            // element makes int.Parse throw.
            ward_list.Add(int.Parse(ranking_reward[i].ToString()));
        }

        res.rank_list = rank_list;
        res.ranking_reward = ward_list;
        
        return res;
    }
}

public class RankResult {
    public List<RankData> rank_list { get; set; }
    public int my_trophy { get; set; }
    public int my_reward { get; set; }
    public int my_rank   { get; set; }
    public List<int> ranking_reward { get; set; }
}
/// <summary>
/// Reads one ranking entry; each missing field falls back to 0, or to an empty nickname.
/// </summary>
public class RankData {
    public RankData(Dictionary<string, object> json) {
        user_id         = JsonUtil.GetIntValue     (json, "user_idx", 0);
        nickname        = JsonUtil.GetStringValue  (json, "nickname", string.Empty);
        user_trophy     = JsonUtil.GetIntValue     (json, "user_trophy", 0);
        user_reward     = JsonUtil.GetIntValue     (json, "user_reward", 0);
        ranking         = JsonUtil.GetIntValue     (json, "ranking", 0);
    }

    public int      user_id         { get; set; }
    public string   nickname        { get; set; }
    public int      user_trophy     { get; set; }
    public int      user_reward     { get; set; }
    public int      ranking         { get; set; }
}

/*
 * Requests a user's ranking reward and returns the final standing fields from the reply.
 * OnResponse sends transport failures to onFailed. A reply that is not a JSON object, or that
 * lacks user_idx or reward_yn, becomes a parse error. Otherwise a filled RankingRewardResult goes
 * to onSuccess.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class RankingReward : RequestHandler
{
	private static readonly string pageName = "jbn_ranking_reward.php";
	private static readonly int[] normalCodes = new int[]{ 5300 };
	
	readonly Action<RankingRewardResult> onSuccess;
	readonly ErrorResponse onFailed;
	
	public RankingReward(int userId, System.Action<RankingRewardResult> onSuccess, ErrorResponse onFailed)
	{
		this.messageBody = CreateMessage(userId);
		this.onSuccess = onSuccess;
		this.onFailed = onFailed;
	}
	
	public string messageBody { get; private set; }
	
	static string CreateMessage(int userId) {
		var body = new Dictionary<string, object>();
		body.Add("user_idx", userId);
		return Json.Serialize(body);
	}
	
	public void OnResponse(bool isSuccess, string response, int code) {
		if(!isSuccess) {
			this.onFailed.Invoke(new GameServerError(code));
			return;
		}
		
		RankingRewardResult result = Parse(response);
		if(result == null) {
			this.onFailed.Invoke(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
			return;
		}
		
		this.onSuccess.Invoke(result);
	}
	
	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }
	
	private RankingRewardResult Parse(string response) {
		// The result is allocated before the reply is checked, but it is returned only once both
		// required keys are found.
		RankingRewardResult result = new RankingRewardResult();
		var body = Json.Deserialize(response) as Dictionary<string, object>;
		if(body == null) { 	return null; }
		// Only these two keys are required. The three final_ values fall back to 0 when they are
		// absent.
		if (body.ContainsKey("user_idx") == false || body.ContainsKey("reward_yn") == false) { return null; }

		// user_idx is read back as a string, even though the request sends it as an int.
		result.user_id = JsonUtil.GetStringValue(body, "user_idx");
		result.final_trophy = JsonUtil.GetIntValue(body, "final_trophy", 0);
		result.final_ranking = JsonUtil.GetIntValue(body, "final_ranking", 0);
		result.final_reward = JsonUtil.GetIntValue(body, "final_reward", 0);
		result.reward_yn = JsonUtil.GetIntValue(body, "reward_yn");
		return result;
	}
}

/// <summary>
/// A plain mutable holder that RankingReward.Parse fills one field at a time.
/// </summary>
public class RankingRewardResult
{
	public string user_id { get; set; }
	public int  final_trophy { get; set; }
	public int final_ranking { get; set; }
	public int final_reward { get; set; }
	public int reward_yn { get; set; }
	
	public RankingRewardResult()
	{
	}
}

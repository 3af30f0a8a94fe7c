/*
 * Asks whether a user has a ranking reward waiting and hands the reward_yn value to onSuccess.
 * Transport failures go to onFailed with the server code.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

public class RankingRewardCheck : RequestHandler {
	
	private static readonly string pageName = "jbn_ranking_reward_check.php";
	private static readonly int[] normalCodes = new int[]{ 5700 };
	
	/// <summary>
	/// Receives the raw reward_yn integer rather than a bool, so the receiver decides what each
	/// value means.
	/// </summary>
	readonly Action<int> onSuccess;
	readonly ErrorResponse onFailed;
	
	public RankingRewardCheck(int userId, System.Action<int> onSuccess, ErrorResponse onFailed)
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
		
		
		
		int result = 0;
		var body = Json.Deserialize(response) as Dictionary<string, object>;
		if(body == null) { return; }
		// A missing reward_yn is passed on as 0.
		result = JsonUtil.GetIntValue(body, "reward_yn", 0);
		
		this.onSuccess.Invoke(result);
	}
	
	string RequestHandler.pageName { get { return pageName; } }
	int[] RequestHandler.normalCodes { get { return normalCodes; } }
}

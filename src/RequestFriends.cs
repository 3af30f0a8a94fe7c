/*
 * Sends the device's social friend ids to the server and merges the reply with those profiles into
 * a friend list. The IList given to the constructor is used twice: for the request body, and again
 * in OnResponse to match each server entry back to a local profile. Result.Parse reads the give
 * count and the friends array, and ParseFriends filters the entries. FriendInfo then combines each
 * matched profile with the server's level, trophy and flag fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class RequestFriends : RequestHandler {
    private static readonly string pageName = "jbn_friends.php";
	private static readonly int[] normalCodes = new int[] {
        2500 // 성공.
	};
	
    /// <summary>
    /// The profile list is kept for matching in OnResponse. Changes to it after construction affect
    /// matching but not the body already built.
    /// </summary>
    private readonly IList<SnsFriend> friends;
    private readonly Action<FriendListResult> onSuccess;
    private readonly ErrorResponse onFailed;
	
	public RequestFriends(int userId, IList<SnsFriend> friends, 
	                          Action<FriendListResult> onSuccess, ErrorResponse onFailed) {
		this.messageBody = CreateMessage(userId, friends);
        this.friends = friends;
        this.onSuccess = onSuccess;
        this.onFailed = onFailed;
    }

    public string messageBody { get; private set; }

	private static string CreateMessage(int userId, IList<SnsFriend> friends) {
        Dictionary<string, object> node = new Dictionary<string, object>();
		node.Add("user_idx", userId);
        List<object> ids = new List<object>(ExtractId(friends));
        node.Add("friend_ids", ids);
		return Json.Serialize(node);
	}

    /// <summary>
    /// This lazily yields each friend's snsId as an object, so the caller's List&lt;object&gt;
    /// serializes as a JSON array.
    /// </summary>
    private static IEnumerable<object> ExtractId(IEnumerable<SnsFriend> friends) {
        foreach (SnsFriend friend in friends) {
            yield return friend.snsId;
        }
    }

    public void OnResponse(bool isSuccess, string response, int code) {
        if (!isSuccess) {
            onFailed(new GameServerError(code));
            return;
        }

        Result result = Result.Parse(response, friends);
        if (result == null) {
            onFailed(new GameServerError(GameServerError.Defined.PARSE_ERROR, code));
            return;
        }
        onSuccess(result);
    }

    string RequestHandler.pageName {
        get { return RequestFriends.pageName; }
    }

    int[] RequestHandler.normalCodes {
        get { return RequestFriends.normalCodes; }
    }

    private class Result : FriendListResult {
        public Result() { }
        public int availableGiveCount { get; private set; }
        public List<GameFriend> friends { get; private set; }

        /// <summary>
        /// available_give_count defaults to 0 when absent. A reply without a friends key returns
        /// null, which becomes PARSE_ERROR. A friends value that comes back null yields an empty
        /// list instead.
        /// </summary>
        public static Result Parse(string response, IList<SnsFriend> friendProfiles) {
			var node = Json.Deserialize(response) as Dictionary<string, object>;
            if (node == null) {
                return null;
            }
			
            int availableGiveCount = JsonUtil.GetIntValue(node, "available_give_count", 0);
            if (!node.ContainsKey("friends")) {
                return null;
            }
            List<object> friendDatas = JsonUtil.GetJsonNode<List<object>>(node, "friends");
            
            List<GameFriend> friends = ParseFriends(friendDatas, friendProfiles);
            if (friends == null) {
                return null;
            }
            
            Result result = new Result();
            result.availableGiveCount = availableGiveCount;
            result.friends = friends;
            return result;
        }

        /// <summary>
        /// A non-object entry or an entry whose id has no digits aborts the whole parse with null.
        /// Entries with idx 0 or below, and entries with no matching local profile, are skipped.
        /// The rest keep the server's order.
        /// </summary>
        private static List<GameFriend> ParseFriends(List<object> friendDatas, IList<SnsFriend> friendProfiles) {
            if (friendDatas == null) {
                return new List<GameFriend>(0);
            }
            List<GameFriend> friends = new List<GameFriend>();
            foreach (object friendValue in friendDatas) {
                var friendData = friendValue as Dictionary<string, object>;
                if (friendData == null) {
                    return null;
                }
                int userIdx = JsonUtil.GetIntValue(friendData, "idx", 0);
                if (userIdx <= 0) {
                    // 서버에 등록되지 않은 친구는 idx 대신 0이 내려옴. 클라는 해당 정보로 스킵해야 함.
                    continue;
                }
                // Only digits are kept, so "id_1029" becomes "1029". The result must equal a local
                // snsId exactly to match.
                string friendSnsid = System.Text.RegularExpressions.Regex.Replace(JsonUtil.GetStringValue(friendData, "id"), "[^0-9]", string.Empty);
                if (string.Empty.Equals(friendSnsid)) {
                    // 아이디가 포함되지 않았을 수 있음.
                    return null;
                }
                // The first local profile whose snsId equals the stripped id is used.
                SnsFriend profile = friendProfiles.Find((SnsFriend friend) => {
                    return friend.snsId.Equals(friendSnsid);
                });
                if (profile == null) {
                    // protocol 규약에는 없으나 디바이스에 존재하는 데이터인 경우에는 버림.
                    continue;
                }
                friends.Add(new FriendInfo(profile, friendData));
            }
            return friends;
        }
    }

    /// <summary>
    /// This wraps the local profile together with the server's idx. As a result, userIdx comes from
    /// the server, while snsId, nickname and image come from the local profile.
    /// </summary>
    private class FriendInfo : GameFriend, SnsFriend {
        private readonly SnsFriend profile;
        public FriendInfo(SnsFriend profile, Dictionary<string, object> data) {
            this.profile = new SocialPlatformService.FacebookFriendInfo(profile,
                JsonUtil.GetIntValue(data, "idx", 0));
            this.level = JsonUtil.GetIntValue(data, "level", 0);
            this.trophies = JsonUtil.GetIntValue(data, "trophy", 0);
            // Each flag is true for any nonzero value. A missing field reads as 0 and so as false.
            this.goldDonation = JsonUtil.GetIntValue(data, "gold_donation", 0) != 0;
            this.giveGold = JsonUtil.GetIntValue(data, "give_gold", 0) != 0;
            this.giveYet = JsonUtil.GetIntValue(data, "give_yet", 0) != 0;
            this.isNew = JsonUtil.GetIntValue(data, "is_new", 0) != 0;
            this.isOnline = JsonUtil.GetIntValue(data, "is_online", 0) != 0;
        }

        public int level { get; private set; }
        public int trophies { get; private set; }

        /// <summary>
        /// These three flags have public setters, unlike the other fields, so they can be changed
        /// after parsing.
        /// </summary>
        public bool goldDonation { get; set; }
        public bool giveGold { get; set; }
        public bool giveYet { get; set; }
        public bool isNew { get; private set; }
        public bool isOnline { get; private set; }

        public string snsId { get { return profile.snsId; } }
        public int userIdx { get { return profile.userIdx; } }
        public string nickname { get { return profile.nickname; } }
        public string profileImageUrl { get { return profile.profileImageUrl; } }
    }
}

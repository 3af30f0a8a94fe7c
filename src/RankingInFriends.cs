/*
 * Tracks the local player's place among game friends ordered by trophies and reports the friend
 * just passed when that place improves. The first successful call only records the place, because
 * the stored value starts at -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankingInFriends {

	private int current = -1;

	public IEnumerable<GameFriend> Update(IList<SnsFriend> orderedFriends) {
		var gameFriends = new List<GameFriend>(ExtractGameFriends(orderedFriends));

		return Update(gameFriends);
	}

	private static IEnumerable<GameFriend> ExtractGameFriends(IList<SnsFriend> friends) {

		if(friends.IsNullOrEmpty()) { yield break; }

		foreach(var friend in friends) {
			var gameFriend = friend as GameFriend;
			if(gameFriend == null) {
				continue;
			}

			yield return gameFriend;
		}
	}

	public IEnumerable<GameFriend> Update(IList<GameFriend> orderedFriends) {

		var myTrophies = GetMyTrophies();
		if(myTrophies < 0) {
			// Without a player or combat data the stored ranking is left unchanged.
			return emptyResult;
		}

		var newRanking  = CalculateMyRanking(myTrophies, orderedFriends);

		var oldRanking = current;
		current = newRanking;
		
		// Example: 4th before and 2nd now returns orderedFriends[1], the first friend with no more
		// trophies than the player.
		var overtook = oldRanking > 0 && newRanking > 0 && oldRanking > newRanking;
		if(!overtook) {
			return emptyResult;
		}

		return new [] {
			orderedFriends[newRanking - 1]
		};
	}

	private static int GetMyTrophies() {
		if(!LocalPlayerController.hasInstance) {
			return -1;
		}

		var combat = LocalPlayer.Lobby.combat;
		if(combat == null) {
			return -1;
		}

		return combat.trophies;
	}

	private static int CalculateMyRanking(int myTrophies, IEnumerable<GameFriend> friends) {

		if(friends == null) {
			return -1;
		}

		// Counts friends ahead until a null entry or one with no more trophies than the player,
		// e.g. 500, 400, 300 against 350 gives 3; ties place the player ahead.
		var num = 1;
		foreach(var friend in friends) {
			var abort = friend == null || friend.trophies <= myTrophies;

			if(abort) {
				return num;
			}

			num += 1;
		}

		return num;
	}

	private static IEnumerable<GameFriend> GetOvertookFriends(IList<GameFriend> friends, int oldRanking, int newRanking) {
		for(var i = oldRanking - 1; i >= newRanking; --i) {
			yield return friends[i - 1];
		}
	}

	private static readonly IEnumerable<GameFriend> emptyResult = new GameFriend[0];
}

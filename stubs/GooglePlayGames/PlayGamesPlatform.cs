// Stands in for Google Play Games for Unity (GooglePlayGames.PlayGamesPlatform and its local user).
// Activate makes it the engine's social platform. Sign-in succeeds with the account the host names
// (PlayGamesPlatform.standInUserId; its name is the id) and fails when none is named; while signed
// in, achievement progress is accepted and leaderboard scores are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		/// <summary>Stand-in setting: the signed-in player's id; none makes sign-in fail.</summary>
		public static string standInUserId;

		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user;

		/// <summary>Best score by leaderboard id.</summary>
		public readonly Dictionary<string, long> leaderboardScores = new Dictionary<string, long>();
		public int achievementsUIShown { get; private set; }
		public int leaderboardUIShown { get; private set; }

		PlayGamesPlatform()
		{
			user = new PlayGamesLocalUser(this);
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform();
				}
				return instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		internal void Authenticate(Action<bool, string> callback)
		{
			string error = null;
			if (string.IsNullOrEmpty(standInUserId))
			{
				error = "No Google account signed in on this device";
				user.SignIn(null, null);
			}
			else
			{
				user.SignIn(standInUserId, standInUserId);
			}
			if (callback != null)
			{
				callback(error == null, error);
			}
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null)
			{
				callback(user.authenticated);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool accepted = user.authenticated;
			if (accepted)
			{
				long previous;
				if (!leaderboardScores.TryGetValue(board, out previous) || previous < score)
				{
					leaderboardScores[board] = score;
				}
			}
			if (callback != null)
			{
				callback(accepted);
			}
		}

		public void ShowAchievementsUI()
		{
			achievementsUIShown++;
		}

		public void ShowLeaderboardUI()
		{
			leaderboardUIShown++;
		}
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		readonly PlayGamesPlatform platform;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		public bool authenticated { get; private set; }
		public string id { get; private set; }
		public string userName { get; private set; }

		internal void SignIn(string id, string userName)
		{
			this.id = id ?? string.Empty;
			this.userName = userName ?? string.Empty;
			authenticated = id != null;
		}

		public void Authenticate(Action<bool, string> callback)
		{
			platform.Authenticate(callback);
		}
	}
}

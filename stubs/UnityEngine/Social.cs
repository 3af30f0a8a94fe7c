// Stand-in for the Unity engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the interfaces
// a platform implements (GooglePlayGames' stand-in does) and a local default platform that signs in as the device.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
		void Authenticate(Action<bool, string> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	/// <summary>The default platform: the local user signs in as the device; reports succeed and are kept nowhere.</summary>
	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string id => authenticated ? SystemInfo.deviceUniqueIdentifier : "0";
			public string userName => authenticated ? SystemInfo.deviceName : "Lerpz";
			public void Authenticate(Action<bool, string> callback) { authenticated = true; callback?.Invoke(true, null); }
		}
		readonly User m_User = new User();
		public ILocalUser localUser => m_User;
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(m_User.authenticated);
		public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(m_User.authenticated);
		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_Active;
		public static ISocialPlatform Active { get => s_Active ?? (s_Active = new Local()); set => s_Active = value; }
		public static ILocalUser localUser => Active.localUser;
		internal static void Reset() => s_Active = null;
	}
}

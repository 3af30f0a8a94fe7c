// The host's options for the sign-in stand-ins (stubs/GooglePlayGames, stubs/Facebook).
namespace Host
{
	static class StandIns
	{
		public static void SignIn(Options o)
		{
			GooglePlayGames.PlayGamesPlatform.standInUserId = o.googleAccount;
			Facebook.Unity.FB.standInUserId = o.facebookAccount;
			Facebook.Unity.FB.standInFriendIds.Clear();
			Facebook.Unity.FB.standInFriendIds.AddRange(o.friends);
		}
	}
}

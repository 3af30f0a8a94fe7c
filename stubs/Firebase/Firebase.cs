// Stands in for Firebase for Unity (Firebase.FirebaseApp, DependencyStatus and Firebase.Messaging).
// Dependencies are always available; messaging delivers no message. A registration token is
// delivered only when the host names one (FirebaseMessaging.standInToken).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
		UnavailableOther
	}

	public class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}

namespace Firebase.Messaging
{
	public class FirebaseNotification
	{
	}

	public class FirebaseMessage
	{
		public string From { get; }
		public Uri Link { get; }
		public IDictionary<string, string> Data { get; }
		public FirebaseNotification Notification { get; }
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; }
	}

	public sealed class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}

		public string Token { get; private set; }
	}

	public static class FirebaseMessaging
	{
		/// <summary>
		/// Stand-in setting: the device's registration token, handed to each TokenReceived handler as it
		/// is added; none (the default) means no token ever arrives.
		/// </summary>
		public static string standInToken;

		public static bool TokenRegistrationOnInitEnabled { get; set; }

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				if (!string.IsNullOrEmpty(standInToken) && value != null)
				{
					value(null, new TokenReceivedEventArgs(standInToken));
				}
			}
			remove
			{
			}
		}
	}
}

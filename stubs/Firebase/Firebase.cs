// Stands in for Firebase for Unity (Firebase.FirebaseApp, DependencyStatus and Firebase.Messaging).
// Dependencies are always available; messaging keeps its handlers and delivers no message. A
// registration token is delivered only when the host names one (FirebaseMessaging.standInToken).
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
		public string From { get; set; }
		public Uri Link { get; set; }
		public IDictionary<string, string> Data { get; set; }
		public FirebaseNotification Notification { get; set; }
	}

	public sealed class MessageReceivedEventArgs : EventArgs
	{
		public MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}

		public FirebaseMessage Message { get; private set; }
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

		static readonly List<EventHandler<MessageReceivedEventArgs>> messageHandlers = new List<EventHandler<MessageReceivedEventArgs>>();
		static readonly List<EventHandler<TokenReceivedEventArgs>> tokenHandlers = new List<EventHandler<TokenReceivedEventArgs>>();

		public static bool TokenRegistrationOnInitEnabled { get; set; }

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add { lock (messageHandlers) { messageHandlers.Add(value); } }
			remove { lock (messageHandlers) { messageHandlers.Remove(value); } }
		}

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				lock (tokenHandlers) { tokenHandlers.Add(value); }
				if (!string.IsNullOrEmpty(standInToken) && value != null)
				{
					value(null, new TokenReceivedEventArgs(standInToken));
				}
			}
			remove { lock (tokenHandlers) { tokenHandlers.Remove(value); } }
		}
	}
}

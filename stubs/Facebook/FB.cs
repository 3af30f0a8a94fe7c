// Stands in for the Facebook SDK for Unity (Facebook.Unity: FB, AccessToken, HttpMethod and the
// result interfaces). A plain sign-in service: the host names the account and its friends through
// the static stand-in settings; callbacks are called at once.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	public class AccessToken
	{
		internal AccessToken(string userId)
		{
			UserId = userId;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }
	}

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public Result(string error, Dictionary<string, object> answer)
		{
			Error = error;
			ResultDictionary = answer;
			RawResult = (answer != null) ? global::MiniJSON.Json.Serialize(answer) : null;
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public Texture2D Texture { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	public static class FB
	{
		/// <summary>Stand-in setting: the account a login signs in with; none makes a login fail.</summary>
		public static string standInUserId;
		/// <summary>Stand-in setting: the friend ids "me/friends" answers (and app requests go to).</summary>
		public static List<string> standInFriendIds = new List<string>();

		static int requestCount;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			// onHideUnity is ignored here; the SDK calls it when a Facebook dialog hides or shows
			// the game.
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		/// <summary>
		/// The body is empty here; the SDK logs an app activation event for Facebook's app
		/// analytics.
		/// </summary>
		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			Result result;
			// No login dialog is shown, unlike the SDK: the account in standInUserId signs in at
			// once and each requested permission is reported granted.
			if (string.IsNullOrEmpty(standInUserId))
			{
				AccessToken.CurrentAccessToken = null;
				result = new Result("No Facebook account on this device", null);
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken(standInUserId);
				var answer = new Dictionary<string, object>();
				answer["user_id"] = standInUserId;
				answer["granted_permissions"] = string.Join(",", permissions ?? new string[0]);
				result = new Result(null, answer);
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// Answers "me", "me/friends" and "me/picture" for the signed-in account.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// No request leaves the device, unlike the SDK, which sends the query to the Graph
			// API; method and formData are ignored.
			var result = Graph(query ?? string.Empty);
			if (callback != null)
			{
				callback(result);
			}
		}

		static Result Graph(string query)
		{
			if (!IsLoggedIn)
			{
				return new Result("Not logged in", null);
			}
			string[] parts = query.Split('?');
			string path = parts[0].Trim('/');
			var parameters = new Dictionary<string, string>();
			if (parts.Length > 1)
			{
				foreach (string pair in parts[1].Split('&'))
				{
					string[] keyValue = pair.Split('=');
					parameters[keyValue[0]] = (keyValue.Length > 1) ? keyValue[1] : string.Empty;
				}
			}
			switch (path)
			{
			case "me":
				return new Result(null, Person(AccessToken.CurrentAccessToken.UserId));
			case "me/friends":
				var data = new List<object>();
				foreach (string id in standInFriendIds)
				{
					data.Add(Person(id));
				}
				var friends = new Dictionary<string, object>();
				friends["data"] = data;
				return new Result(null, friends);
			case "me/picture":
				int width, height;
				string value;
				width = (parameters.TryGetValue("width", out value) && int.TryParse(value, out width)) ? width : 50;
				height = (parameters.TryGetValue("height", out value) && int.TryParse(value, out height)) ? height : 50;
				var picture = new Result(null, new Dictionary<string, object>());
				// A blank texture of the asked size, where the SDK gives the downloaded profile
				// picture.
				picture.Texture = new Texture2D(width, height);
				return picture;
			default:
				return new Result("Unsupported graph path: " + query, null);
			}
		}

		static Dictionary<string, object> Person(string id)
		{
			var person = new Dictionary<string, object>();
			person["id"] = id;
			person["name"] = id;
			return person;
		}

		/// <summary>
		/// Sends to the stand-in friends, less excludeIds, at most maxRecipients; the answer names the
		/// request and its recipients. Fails when nobody is signed in.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
			int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result result;
			if (!IsLoggedIn)
			{
				result = new Result("Not logged in", null);
			}
			else
			{
				var excluded = new HashSet<string>(excludeIds ?? new string[0]);
				var to = new List<string>();
				foreach (string id in standInFriendIds)
				{
					if (!excluded.Contains(id) && (maxRecipients == null || to.Count < maxRecipients.Value))
					{
						to.Add(id);
					}
				}
				var answer = new Dictionary<string, object>();
				answer["request"] = (++requestCount).ToString();
				answer["to"] = string.Join(",", to);
				result = new Result(null, answer);
				result.To = to;
			}
			if (callback != null)
			{
				callback(result);
			}
		}
	}
}

// The host's options for the sign-in stand-ins (stubs/GooglePlayGames, stubs/Facebook) and the push
// token (stubs/Firebase), and a fresh start of the game's own statics: a session is a new start of
// the app, also when tests run several sessions in one process.
using System;
using System.Linq;
using System.Reflection;

namespace Host
{
	static class StandIns
	{
		public static void SignIn(Options o)
		{
			GooglePlayGames.PlayGamesPlatform.standInUserId = null;
			GooglePlayGames.PlayGamesPlatform.Instance.localUser.Authenticate(null);   // signs out an earlier session's player
			GooglePlayGames.PlayGamesPlatform.standInUserId = o.googleAccount;
			Facebook.Unity.FB.LogOut();
			Facebook.Unity.FB.standInUserId = o.facebookAccount;
			Facebook.Unity.FB.standInFriendIds.Clear();
			Facebook.Unity.FB.standInFriendIds.AddRange(o.friends);
			Firebase.Messaging.FirebaseMessaging.standInToken = o.pushToken;
		}
	}

	/// <summary>
	/// The statics of src/ and of the SDK stand-ins that live as long as the program and would carry an
	/// earlier session's objects (destroyed with its scenes) into the next one.
	/// </summary>
	public static class GameStatics
	{
		const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
		static bool sessionRan;
		static bool serversStale;

		/// <summary>Called as a session starts: the singletons and server choices go back to none.</summary>
		public static void Reset()
		{
			serversStale = sessionRan;
			if (!sessionRan)
			{
				sessionRan = true;
				return;
			}
			foreach (var t in typeof(AuthenticateManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && !t.IsValueType))
				foreach (var singleton in new[] { typeof(SingletonWithoutMono<>), typeof(PassiveSingleton<>) })
				{
					Type closed;
					try { closed = singleton.MakeGenericType(t); }
					catch (ArgumentException) { continue; }   // outside the constraint
					closed.GetField("instance", Static).SetValue(null, null);
				}
			// What the game's own static fields hold from its start, or set up on their first use.
			typeof(LoadServerSideStaticDatas).GetProperty("loadStatus").SetValue(null, LoadServerSideStaticDatas.LoadStatus.Empty);
			typeof(SwapHighlighter).GetField("activeCount", Static).SetValue(null, 0);
			Clear(typeof(InGameEvents), null);
			InGameEvents.Reset();
			var soundPool = typeof(SnsButton).Assembly.GetType("SoundPool");
			((System.Collections.IDictionary)soundPool.GetField("pool", Static).GetValue(null)).Clear();
			var soundRoot = new UnityEngine.GameObject("SoundPoolObject");
			UnityEngine.Object.DontDestroyOnLoad(soundRoot);
			soundPool.GetField("rootPool", Static).SetValue(null, soundRoot);
			Clear(typeof(Localization), null);   // NGUI's texts: loaded again by LanguageSelector.Init
			typeof(Localization).GetField("mFailedFrame", Static).SetValue(null, -1);
			typeof(Localization).GetField("mKnownFailedFrame", Static).SetValue(null, -1);
			foreach (var sdk in new[] { typeof(TapjoyUnity.Tapjoy), typeof(UnityEngine.Advertisements.Advertisement), typeof(GoogleMobileAds.Api.MobileAds),
				typeof(IgaworksUnityAOS.IgaworksUnityPluginAOS), typeof(IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix),
				typeof(LocalNotification.Android.Manager), typeof(Facebook.Unity.FB), typeof(Firebase.Messaging.FirebaseMessaging) })
				Clear(sdk, null);
			Clear(typeof(GoogleMobileAds.Api.RewardBasedVideoAd), GoogleMobileAds.Api.RewardBasedVideoAd.Instance);
		}

		/// <summary>A type's state as at a fresh start (the host's standIn* settings stay): lists emptied, flags, texts and handlers none.</summary>
		static void Clear(Type type, object target)
		{
			var flags = (target == null ? BindingFlags.Static : BindingFlags.Instance) | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
			foreach (var f in type.GetFields(flags).Where(f => !f.IsLiteral && !f.Name.StartsWith("standIn")))
			{
				var value = f.GetValue(target);
				if (value is System.Collections.IList list)
					list.Clear();
				else if (value is System.Collections.IDictionary dictionary)
					dictionary.Clear();
				else if (!f.IsInitOnly && (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Delegate).IsAssignableFrom(f.FieldType)))
					f.SetValue(target, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			}
		}

		/// <summary>
		/// GameServerManager takes the server object once, on its first use (when the bundles are in); a
		/// later session sets it back there, with that session's server object.
		/// </summary>
		public static void ServerUp(IXVONOServer server)
		{
			if (!serversStale)
				return;
			serversStale = false;
			foreach (var f in typeof(GameServerManager).GetFields(Static).Where(f => !f.IsInitOnly && !f.IsLiteral))
				f.SetValue(null, f.Name.StartsWith("default") ? server : f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			typeof(SnsButton).GetField("_sns", Static).SetValue(null, null);   // SnsButton's own copy of snsServer
		}
	}
}

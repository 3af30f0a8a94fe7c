using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 1-8: the splash, the boot checks, the bundle download, the logins and quit (IntroScene).</summary>
	public class IntroTests
	{
		const string LoginButtons = "LoginButtons/GuestLoginButton";

		/// <summary>The app started again on the same device (its PlayerPrefs) against the same server, after the player quit.</summary>
		static Session Restart(Play first, params string[] args)
		{
			first.Do("quit");
			var options = Options.Parse(args);
			options.server = first.server.Address;
			options.data = first.session.options.data;
			var again = new Session(options, virtualClock: true);
			again.Start();
			return again;
		}

		static bool InLobby(Play play) => play.Until(() => play.scene == "LobbyScene", 40f);

		/// <summary>Job 4: the next start on this device logs the same account in again by the saved login type, without the login buttons.</summary>
		static void LogsInAgainAtTheNextStart(Play play, params string[] args)
		{
			var id = PassiveSingleton<LocalPlayerController>.Instance.id;
			var accounts = play.server.players.Count;
			play.server.log = new StringWriter();
			var again = Restart(play, args);
			Assert.True(EngineHost.RunUntil(() => EngineHost.activeScene == "LobbyScene", 40f));
			Assert.Single(play.server.log.ToString().Split('\n'), line => line.Contains(" jbn_request_id.php "));
			Assert.DoesNotContain("GuestLoginButton", again.Show());
			Assert.Equal(id, PassiveSingleton<LocalPlayerController>.Instance.id);
			Assert.Equal(accounts, play.server.players.Count);
		}

		[Fact]
		public void SplashShowsTheLogoThenIntro()
		{
			using var play = new Play();
			play.Do("wait 1");
			Assert.Contains("label Splash/SplashManager/CompanyLogo: CompanyLogo", play.Do("show"));
			Assert.Equal("SplashScene", play.scene);
			play.Do("wait 3.5");
			Assert.Equal("IntroScene", play.scene);
		}

		[Fact]
		public void BootDownloadsTheBundlesThenShowsVersionTermsAndLoginButtons()
		{
			using var play = new Play();
			Assert.True(play.Until(() => play.Do("show").Contains("label UI Root/DownloadProgress: Downloading ")));
			Assert.True(play.Until(() => play.Do("show").Contains(LoginButtons)));
			play.Do("wait 1");
			var show = play.Do("show");
			Assert.Contains("versionLabel: v1.0.0", show);
			Assert.Contains("label UI Root/Terms/textArea: Terms of Service", show);
			Assert.Contains("AuthenticateManager.OnSocialLogin(false)", show);
			Assert.DoesNotContain("DownloadProgress", show);
			Assert.True(SingletonWithoutMono<AssetBundleManager>.Instance.isInitialized);
			Assert.Empty(play.server.players);
		}

		[Fact]
		public void ServerUnderMaintenancePopsServerCheckAndQuits()
		{
			using var play = new Play();
			play.server.serverCondition = false;
			Assert.True(play.Until(() => play.Do("show").Contains("The server is under maintenance")));
			Assert.DoesNotContain(LoginButtons, play.Do("show"));
			play.Do("tap OkButton");
			Assert.True(play.session.quit);
		}

		[Theory]
		[InlineData("1.0.1", "1.0.0", true)]    // a newer build counts as current
		[InlineData("1.0.0", "1.1.0", false)]
		[InlineData("1.2.10", "1.3.0", false)]  // each part counts as a number
		public void AnOlderAppPopsNewApplicationAndOpensTheStore(string app, string server, bool current)
		{
			using var play = new Play("--version", app);
			play.server.version = server;
			Assert.True(play.Until(() => play.Do("show").Contains(current ? LoginButtons : "A new version is available")));
			if (current)
				return;
			Assert.DoesNotContain(LoginButtons, play.Do("show"));
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try { play.Do("tap OkButton"); }
			finally { Console.SetOut(console); }
			Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", output.ToString());
			Assert.False(play.session.quit);
		}

		[Fact]
		public void ADownloadThatTheServerRefusesShowsTheError()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			using var play = new Play("--server", "http://127.0.0.1:" + port + "/");
			Assert.True(play.Until(() => play.Do("show").Contains("label UI Root/DownloadProgress: SERVER_CONNECTION_ERROR")));
			play.Do("wait 5");
			Assert.DoesNotContain(LoginButtons, play.Do("show"));
			Assert.Equal("IntroScene", play.scene);
			Assert.False(SingletonWithoutMono<AssetBundleManager>.Instance.isInitialized);
		}

		/// <summary>Jobs 5 and 4: a guest login, then the next start logs the guest in again and cancels the challenge it left waiting.</summary>
		[Fact]
		public void GuestLoginEndsInTheLobbyWithANewAccount()
		{
			using var play = new Play();
			play.Do("wait 6");
			play.Do("tap GuestLoginButton");
			Assert.Contains("Play as a guest?", play.Do("show"));
			play.Do("tap CancelButton");
			play.Do("wait 2");
			Assert.Equal("IntroScene", play.scene);
			Assert.Empty(play.server.players);
			play.Do("tap GuestLoginButton");
			play.Do("tap OkButton");
			Assert.True(InLobby(play));
			var player = Assert.Single(play.server.players.Values);
			Assert.Equal("host-device", player.deviceId);
			Assert.Equal(LOGIN_TYPE.GUEST, LocalPropertyManager.GetLoginType());
			Assert.True(play.Until(() => player.pushToken == "host-push-token"));

			// A challenge saved as waiting when the app went down is cancelled at the next start.
			var friend = play.server.NewPlayer();
			play.server.challenges.Add(new GameServer.Challenge { from = player.idx, to = friend.idx, state = 1 });
			PlayerPrefs.SetInt("FRIENDLY_MATCH_WAIT", friend.idx);
			LogsInAgainAtTheNextStart(play);
			Assert.Equal(2, play.server.challenges.Single().state);
			Assert.False(PlayerPrefs.HasKey("FRIENDLY_MATCH_WAIT"));
		}

		/// <summary>Jobs 6 and 4: a Google Play login, then the next start signs in to Google Play and logs in again.</summary>
		[Fact]
		public void GooglePlayLoginEndsInTheLobbyWithTheLinkedAccount()
		{
			using var play = new Play("--google", "g-100");
			play.Do("wait 6");
			play.Do("tap AuthenticateManager.OnSocialLogin(false)");
			Assert.True(InLobby(play));
			var player = Assert.Single(play.server.players.Values);
			Assert.Equal("g-100", player.linkedId);
			Assert.Equal(LOGIN_TYPE.GOOGLE_PLAY, LocalPropertyManager.GetLoginType());
			LogsInAgainAtTheNextStart(play, "--google", "g-100");
		}

		/// <summary>Jobs 7 and 4: Facebook through Google Play or the Facebook button alone; with both accounts, the next start signs in to both and logs in again.</summary>
		[Theory]
		[InlineData("AuthenticateManager.OnSocialLogin(true)", "--google", "g-5", "--facebook", "f-5", "g-5")]
		[InlineData("AuthenticateManager.OnLoginButtonClick", "--facebook", "f-5", "", "", "")]
		public void FacebookLoginEndsInTheLobbyWithTheSocialAccount(string button, string o1, string v1, string o2, string v2, string linked)
		{
			var args = new[] { o1, v1, o2, v2 }.Where(a => a != "").ToArray();
			using var play = new Play(args);
			play.Do("wait 6");
			play.Do("tap " + button);
			Assert.True(InLobby(play));
			var player = Assert.Single(play.server.players.Values);
			Assert.Equal("f-5", player.socialId);
			Assert.Equal(linked, player.linkedId ?? "");
			Assert.Equal(LOGIN_TYPE.FACEBOOK, LocalPropertyManager.GetLoginType());
			if (linked != "")
				LogsInAgainAtTheNextStart(play, args);
		}

		/// <summary>Jobs 6 and 7: the Google Play sign-in fails (OnSocialLogin(true) fails the same way), or the Facebook one.</summary>
		[Theory]
		[InlineData("AuthenticateManager.OnSocialLogin(false)", "No Google account")]
		[InlineData("AuthenticateManager.OnLoginButtonClick", "No Facebook account")]
		public void ALoginWithoutAnAccountShowsTheErrorAndKeepsTheButtons(string button, string error)
		{
			using var play = new Play();
			play.Do("wait 6");
			play.Do("tap " + button);
			var show = play.Do("show");
			Assert.Contains("message: Login failed.[" + error, show);
			play.Do("tap OkButton");
			play.Do("wait 2");
			Assert.Contains(LoginButtons, play.Do("show"));
			Assert.Equal("IntroScene", play.scene);
			Assert.Empty(play.server.players);
			Assert.Equal(LOGIN_TYPE.NONE, LocalPropertyManager.GetLoginType());
		}

		[Fact]
		public void QuitEndsTheProgram()
		{
			using var play = new Play();
			play.Do("wait 6");
			Assert.StartsWith("tapped", play.Do("tap AuthenticateManager.Quit"));
			Assert.True(play.session.quit);
		}
	}
}

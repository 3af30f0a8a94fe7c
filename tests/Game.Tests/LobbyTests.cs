/*
 * Drives the lobby through a scripted Play session. Each test starts from a fresh Play: a new one
 * at the intro, Play.Lobby, or FacebookLobby. It sends typed commands such as tap, type, wait,
 * show and back, then checks the printed screen, the server's players and the server's page log.
 * Tests that check requests attach a StringWriter to play.server.log first, so only later pages
 * are seen. Refreshes are forced with EngineHost.SendApplicationPause(false), usually after
 * editing the server's player directly, and each session ends with its using declaration.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 9-21: the lobby's start, account and settings.</summary>
	public class LobbyTests
	{
		/// <summary>A new player signed in with Facebook (and Google Play, which the device always has) in the lobby.</summary>
		static Play FacebookLobby() => Play.LoggedIn("AuthenticateManager.OnSocialLogin(true)", "Fox", "--facebook", "fb1", "--google", "g1");

		/// <summary>
		/// True when the session can find an element of that name; the tests use it for popups and
		/// buttons alike, so false means no such element is on screen.
		/// </summary>
		static bool Shown(Play play, string name) => play.session.Find(name, out _) != null;

		[Fact]
		public void LobbyStartShowsTheTopBarAsksANicknameAndLoadsGifts()
		{
			using var play = new Play();
			// Set before any login so it is in place when the guest account is created.
			play.server.startTutorialProgress = 4;
			// Attached before the login so the login, user, nickname and gift pages are all
			// recorded for the order checks at the end.
			var log = new StringWriter();
			play.server.log = log;
			// Six seconds let the intro reach its login buttons before the guest button is tapped.
			play.Do("wait 6");
			play.Do("tap GuestLoginButton");
			play.Do("tap OkButton");
			Assert.True(play.Until(() => Shown(play, "NicknameInput")));
			var shown = play.Do("show");
			Assert.Contains("popups: UI Root/LobbyGUIManager/NicknamePopup", shown);
			Assert.Contains("FrameTop/Golds: 1000", shown);
			Assert.Contains("FrameTop/Gems: 100", shown);
			Assert.Contains("FrameTop/Exp: 0/20", shown);
			Assert.Contains("NicknamePopup/Title: Create Nickname", shown);
			Assert.False(Shown(play, "NicknamePopup.Close"));   // a first nickname cannot be skipped
			// No gifts are requested while the first nickname is still missing.
			Assert.DoesNotContain("jbn_gift.php", log.ToString());

			play.Do("type NicknameInput Lucy");
			play.Do("tap NicknamePopup.NicknameChange");
			play.Do("wait 3");
			Assert.Contains("FrameTop/Nickname: Lucy", play.Do("show"));
			Assert.Equal("Lucy", play.player.nickname);
			var pages = log.ToString();
			// Compares where each page first appears: login before user data, and the nickname
			// save before the gift list.
			Assert.True(pages.IndexOf("jbn_login.php") < pages.IndexOf("jbn_user.php"));
			Assert.True(pages.IndexOf("jbn_nickname.php") < pages.IndexOf("jbn_gift.php"));
		}

		[Theory]
		[InlineData(350, true)]    // 300 trophies open the second arena
		[InlineData(100, false)]
		public void ARefreshAfterTrophiesChangedShowsTheArenaChange(int trophies, bool arenaPopup)
		{
			using var play = Play.Lobby();
			LocalPlayerController.Instance.DataBackup();   // as a match or purchase does before its request
			play.player.trophy = trophies;
			// Returning from pause makes the lobby refresh and read the changed trophy count.
			EngineHost.SendApplicationPause(false);
			// Waits up to three for the arena popup; with 100 trophies the wait runs out and
			// returns false, matching the expected value.
			Assert.Equal(arenaPopup, play.Until(() => Shown(play, "ArenaChangePopup"), 3));
			play.Do("wait 3");
			var shown = play.Do("show");
			Assert.Contains("FrameTop/Trophies: " + trophies, shown);
			// After three more seconds no popup is left open in either case.
			Assert.Contains("popups: -", shown);
		}

		/// <summary>Job 10: refused by the game's own check (signs dropped, then too short) or by the server.</summary>
		[Theory]
		[InlineData("a!", "A nickname must be 2 to 12 letters or digits.")]
		[InlineData("Taken", "This nickname cannot be used.")]
		public void ANicknameOutsideTheRulesIsRefused(string name, string message)
		{
			using var play = new Play();
			play.server.startTutorialProgress = 4;
			// A second account already holds "Taken", so only the server can refuse that name; the
			// guest account is created after it.
			play.server.NewPlayer().nickname = "Taken";
			play.Do("wait 6");
			play.Do("tap GuestLoginButton");
			play.Do("tap OkButton");
			Assert.True(play.Until(() => Shown(play, "NicknameInput")));
			play.Do("type NicknameInput " + name);
			play.Do("tap NicknamePopup.NicknameChange");
			play.Do("wait 1");
			var shown = play.Do("show");
			Assert.Contains("message: " + message, shown);
			// The second line of the show output must still list the nickname popup, so the
			// refusal does not close it.
			Assert.Contains("LobbyGUIManager/NicknamePopup", shown.Split('\n')[1]);
			// The guest, taken as the last player, keeps an empty nickname whichever check refused
			// it.
			Assert.Equal("", play.server.players.Values.Last().nickname);
		}

		[Fact]
		public void ANicknameIsChangedFromTheTopBarWithoutItsSigns()
		{
			using var play = Play.Lobby("Lucy");
			play.Do("tap NicknamePopup.Open");
			var shown = play.Do("show");
			Assert.Contains("NicknamePopup/Title: Change Nickname", shown);
			Assert.Contains("NicknamePopup/NicknameInput: Lucy", shown);
			// Spaces, the underscore and "!" are dropped while letters and digits stay, so "Lu
			// cy_7!" becomes "Lucy7".
			play.Do("type NicknameInput Lu cy_7!");
			play.Do("tap NicknamePopup.NicknameChange");
			play.Do("wait 1");
			shown = play.Do("show");
			Assert.Contains("message: Your nickname has been changed.", shown);
			Assert.Contains("FrameTop/Nickname: Lucy7", shown);
			Assert.Equal("Lucy7", play.player.nickname);
		}

		[Fact]
		public void ANewLanguageReloadsTheLobbyAndRegistersThePushToken()
		{
			using var play = Play.Lobby();
			var log = new StringWriter();
			play.server.log = log;
			play.Do("tap SettingPopup.Open");
			play.Do("tap LanguageList");
			play.Do("tap LANGUAGE_ENGLISH");   // the language already used: nothing reloads
			play.Do("wait 1");
			// The settings popup is still open, so the lobby did not reload.
			Assert.True(Shown(play, "SettingPopup.Close"));
			Assert.DoesNotContain("jbn_push_gcm.php", log.ToString());

			play.Do("tap LanguageList");
			play.Do("tap LANGUAGE_KOREAN");
			play.Do("wait 3");
			// Picking Korean reloads the lobby, which closes the settings popup; reopening it
			// shows the translated texts.
			Assert.False(Shown(play, "SettingPopup.Close"));
			play.Do("tap SettingPopup.Open");
			var shown = play.Do("show");
			Assert.Contains("SettingPopup/ServiceId: 플레이어 ID:", shown);
			Assert.Contains("LanguageList/Selected: 한국어", shown);
			Assert.Equal("Korean", Localization.language);
			// The reload also sends the push token page.
			Assert.Contains("jbn_push_gcm.php", log.ToString());

			play.Do("tap LanguageList");
			play.Do("tap LANGUAGE_THAI");
			play.Do("wait 3");
			// The third switch is checked on stored data: the server's language type, the host's
			// push token and the device's saved language all follow Thai.
			Assert.Equal(2, play.player.langType);
			Assert.Equal("host-push-token", play.player.pushToken);
			Assert.Equal(SystemLanguage.Thai, LocalPropertyManager.GetCurrentLanguage());
		}

		[Fact]
		public void MusicEffectsAndPushTogglesMuteAndCancel()
		{
			using var play = Play.Lobby();
			// A free chest still filling: its reminder is scheduled on the next refresh.
			play.player.freeChests[0].openAt = DateTime.Now.AddHours(1);
			EngineHost.SendApplicationPause(false);
			play.Do("wait 2");
			Assert.Single(LocalNotification.Android.Manager.scheduled);

			play.Do("tap SettingPopup.Open");
			play.Do("tap BgmToggle");
			play.Do("tap EffectsToggle");
			play.Do("tap PushToggle");
			var shown = play.Do("show");
			Assert.Contains("BgmToggle: off", shown);
			Assert.Contains("EffectsToggle: off", shown);
			Assert.Contains("PushToggle: off", shown);
			// The background music sources are those under a parent named after SoundType.BGM,
			// inactive ones included.
			var bgm = GenericSingleton<SoundManager>.Instance.GetComponentsInChildren<AudioSource>(true)
				.Where(a => a.transform.parent.name == SoundType.BGM.ToString()).ToList();
			// Without this check, Assert.All below would pass on an empty list.
			Assert.NotEmpty(bgm);
			Assert.All(bgm, a => Assert.True(a.mute));
			Assert.True(LocalPropertyManager.IsMuteEffectSound());
			// Turning push off also cancels the chest reminder that was already scheduled.
			Assert.Empty(LocalNotification.Android.Manager.scheduled);

			// Only music and push are switched back; effects stay muted, music unmutes and the
			// reminder is scheduled again.
			play.Do("tap BgmToggle");
			play.Do("tap PushToggle");
			Assert.All(bgm, a => Assert.False(a.mute));
			Assert.Single(LocalNotification.Android.Manager.scheduled);
		}

		[Fact]
		public void SupportOpensTheHelpAddressAndTermsShowTheirTexts()
		{
			using var play = Play.Lobby("Lucy");
			play.Do("tap SettingPopup.Open");
			var output = new StringWriter();
			var console = Console.Out;
			// OpenURL is printed to the console, so output is captured here; the finally block
			// restores the console even if the tap throws.
			Console.SetOut(output);
			try { play.Do("tap SettingPopup.Inquire"); }
			finally { Console.SetOut(console); }
			// The support link carries the player's index and nickname.
			Assert.Contains("OpenURL: https://helpdesk.example/?n=zoozooarena&user_app_id=" + play.player.idx + "&user_nickname=Lucy&device_info=", output.ToString());
			Assert.Contains("&game_ver=1.0.0&", output.ToString());

			play.Do("tap SettingPopup.ShowTerms");
			var shown = play.Do("show");
			Assert.Contains("TermsPopup/Title: Terms of Service", shown);
			// The doubled backslash matches a literal \n in the show output.
			Assert.Contains("TermText/Text: Terms of Service\\n\\n1.", shown);
			Assert.Contains("TermTextList/TextList/Text: Terms of the partner login service", shown);
			// Back closes only the top popup: the terms popup goes and the settings popup stays.
			play.Do("back");
			Assert.False(Shown(play, "TermsPopup.Close"));
			Assert.True(Shown(play, "SettingPopup.Close"));
		}

		[Fact]
		public void ResetAccountForgetsTheDeviceLoginAndStartsOver()
		{
			using var play = Play.Lobby();
			play.Do("tap SettingPopup.Open");
			play.Do("tap SettingPopup.ResetAccount");
			// Resetting the account leaves the lobby for the intro scene.
			Assert.True(play.Until(() => play.scene == "IntroScene"));
			play.Do("wait 6");
			Assert.True(Shown(play, "GuestLoginButton"));
			// With no login saved, the login type reads as -1.
			Assert.Equal((LOGIN_TYPE)(-1), LocalPropertyManager.GetLoginType());
			play.Do("tap GuestLoginButton");
			play.Do("tap OkButton");
			Assert.True(play.Until(() => Shown(play, "NicknameInput")));
			Assert.Equal(2, play.server.players.Count);   // the old account stays on the server
		}

		[Fact]
		public void LinkingAGuestToFacebookKeepsTheAccount()
		{
			// The device offers Facebook account fb1 and Google account g1; the player starts as a
			// guest.
			using var play = Play.Lobby("Lucy", "--facebook", "fb1", "--google", "g1");
			play.Do("tap SettingPopup.Open");
			play.Do("tap SnsLoginButton.OnButtonClickForLink");
			Assert.Contains("message: Link this guest account to Facebook?", play.Do("show"));
			play.Do("tap CancelButton");   // cancelled: nothing linked
			play.Do("wait 1");
			Assert.Null(play.player.socialId);

			play.Do("tap SnsLoginButton.OnButtonClickForLink");
			play.Do("tap OkButton");
			play.Do("wait 1");
			Assert.Contains("message: Your account has been linked.", play.Do("show"));
			play.Do("tap OkButton");
			// Linking restarts the game through the intro and back into the lobby under the same
			// account.
			Assert.True(play.Until(() => play.scene == "IntroScene"));
			Assert.True(play.Until(() => play.scene == "LobbyScene"));
			play.Do("wait 3");
			Assert.Contains("FrameTop/Nickname: Lucy", play.Do("show"));
			Assert.Equal("fb1", play.player.socialId);
			Assert.Equal(LOGIN_TYPE.FACEBOOK, LocalPropertyManager.GetLoginType());
		}

		[Theory]
		[InlineData("SelectIdPopup.SelectCurrent", "Lucy", 1000)]
		[InlineData("SelectIdPopup.SelectBefore", "Old", 7000)]
		public void LinkingToAnAccountThatExistsLetsThePlayerChoose(string choice, string nickname, int golds)
		{
			using var play = Play.Lobby("Lucy", "--google", "g1");
			// An existing server account is already linked to g1 and has other gold and trophies,
			// so signing in with g1 asks which account to keep.
			var old = play.server.NewPlayer();
			old.linkedId = "g1";
			old.nickname = "Old";
			old.gold = 7000;
			old.trophy = 250;
			play.Do("tap SettingPopup.Open");
			play.Do("tap SnsLoginButton.DefaultSocialLogin");
			play.Do("wait 1");
			var shown = play.Do("show");
			Assert.Contains("SelectIdPopup/beforeTrophyValue: 250", shown);
			Assert.Contains("SelectIdPopup/beforeGoldValue: 7000", shown);
			Assert.Contains("SelectIdPopup/currentGoldValue: 1000", shown);

			// SelectCurrent keeps Lucy with 1000 gold; SelectBefore switches to Old with 7000.
			play.Do("tap " + choice);
			play.Do("wait 1");
			Assert.Contains("message: Your account has been linked.", play.Do("show"));
			play.Do("tap OkButton");
			Assert.True(play.Until(() => play.scene == "IntroScene"));
			Assert.True(play.Until(() => play.scene == "LobbyScene"));
			play.Do("wait 3");
			shown = play.Do("show");
			Assert.Contains("FrameTop/Nickname: " + nickname, shown);
			Assert.Contains("FrameTop/Golds: " + golds, shown);
			// Exactly one server player remains linked to g1, and it carries the chosen nickname.
			Assert.Equal(nickname, play.server.players.Values.Single(p => p.linkedId == "g1").nickname);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AccountButtonsFollowTheSignIn(bool facebook)
		{
			using var play = facebook ? FacebookLobby() : Play.Lobby();
			play.Do("tap SettingPopup.Open");
			// A guest sees only the link button; a Facebook player sees logout, delete, message
			// blocking and the Play Games buttons instead.
			Assert.Equal(!facebook, Shown(play, "SnsLoginButton.OnButtonClickForLink"));
			Assert.Equal(facebook, Shown(play, "SnsLogoutButton"));
			Assert.Equal(facebook, Shown(play, "SnsLogoutButton(unlink)"));
			Assert.Equal(facebook, Shown(play, "BlockMessageButton"));
			Assert.Equal(facebook, Shown(play, "GPGSContentsBtn.ShowAchievement"));
			Assert.Equal(facebook, Shown(play, "GPGSContentsBtn.ShowLeaderBoard"));
		}

		[Fact]
		public void AchievementsAndLeaderboardOpenAndProgressIsReported()
		{
			using var play = FacebookLobby();
			var gpgs = PlayGamesPlatform.Instance;
			// The counters are read first so that only the opens made by this test are counted.
			int achievements = gpgs.achievementsUIShown, boards = gpgs.leaderboardUIShown;
			play.Do("tap GPGSContentsBtn.ShowAchievement");
			play.Do("tap GPGSContentsBtn.ShowLeaderBoard");
			Assert.Equal(achievements + 1, gpgs.achievementsUIShown);
			Assert.Equal(boards + 1, gpgs.leaderboardUIShown);
			// Checked before the score is read by key below.
			Assert.True(gpgs.leaderboardScores.ContainsKey("LEADERBOARD_ID_TROPHY"));

			// The leaderboard keeps a player's best: a new best is reported on the next refresh.
			var best = (int)gpgs.leaderboardScores["LEADERBOARD_ID_TROPHY"] + 120;
			play.player.trophy = best;
			EngineHost.SendApplicationPause(false);
			play.Do("wait 2");
			Assert.Equal(best, gpgs.leaderboardScores["LEADERBOARD_ID_TROPHY"]);
		}

		/// <summary>Jobs 20 and 17: blocking social messages, then logging out.</summary>
		[Fact]
		public void LogOutSignsOutOfFacebookAndGoesBackToTheStart()
		{
			using var play = FacebookLobby();
			play.Do("tap SettingPopup.Open");
			play.Do("tap BlockMessageButton");
			// The trailing newline shows the settings popup is the only one open after blocking.
			Assert.Contains("popups: UI Root/LobbyGUIManager/SettingPopup\n", play.Do("show"));
			Assert.False(LocalPropertyManager.IsAvailableKakaoMsg());
			var exceptions = 0;
			// Counts exception logs from here on, so only the logout and the return to the intro
			// are measured.
			Application.logMessageReceived += (message, stack, type) => exceptions += type == LogType.Exception ? 1 : 0;
			play.Do("tap SnsLogoutButton");
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			Assert.False(GenericSingleton<SocialPlatformService>.Instance.IsAuthenticated());
			// Logging out forgets the saved login and goes back to the start, where the login buttons wait.
			Assert.True(play.Until(() => play.scene == "IntroScene" && play.Do("show").Contains("GuestLoginButton")));
			// The saved login type is removed from PlayerPrefs.
			Assert.False(PlayerPrefs.HasKey("LoginType"));
			Assert.Equal("fb1", play.player.socialId);   // the account itself stays linked
			Assert.Equal(0, exceptions);   // the lobby's presenters outlive the player they showed
		}

		[Fact]
		public void DeleteAccountAsksFirstThenRemovesItAndQuits()
		{
			using var play = FacebookLobby();
			play.Do("tap SettingPopup.Open");
			play.Do("tap SnsLogoutButton(unlink)");
			Assert.Contains("message: Delete your account?", play.Do("show"));
			play.Do("tap CancelButton");
			play.Do("wait 1");
			// Cancelling the question leaves the one server account in place.
			Assert.Single(play.server.players);

			play.Do("tap SnsLogoutButton(unlink)");
			play.Do("tap OkButton");
			Assert.True(play.Until(() => play.Do("show").Contains("message: Your account has been deleted.")));
			Assert.Empty(play.server.players);
			// The saved login is forgotten along with the account.
			Assert.Equal((LOGIN_TYPE)(-1), LocalPropertyManager.GetLoginType());
			play.Do("tap OkButton");
			// Confirming the deletion message quits the game.
			Assert.True(play.session.quit);
		}

		[Fact]
		public void DeleteAccountTheServerRefusesKeepsThePlayerIn()
		{
			using var play = FacebookLobby();
			play.server.players.Clear();   // already gone on the server: QuitUser answers status 0
			play.Do("tap SettingPopup.Open");
			play.Do("tap SnsLogoutButton(unlink)");
			play.Do("tap OkButton");
			play.Do("wait 1");
			Assert.Contains("message: Could not delete your account.", play.Do("show"));
			// A refused deletion keeps the Facebook login saved.
			Assert.Equal(LOGIN_TYPE.FACEBOOK, LocalPropertyManager.GetLoginType());
			play.Do("tap OkButton");
			Assert.False(play.session.quit);
		}

		/// <summary>
		/// Keeps only the server log lines that start with "crash report".
		/// </summary>
		static string[] CrashReports(StringWriter log) => log.ToString().Split('\n').Where(l => l.StartsWith("crash report")).ToArray();

		/// <summary>Job 63: an exception in the lobby goes to the server once, also after logging out and in again.</summary>
		[Fact]
		public void AnExceptionInTheLobbyIsReportedToTheServerOnce()
		{
			using var play = FacebookLobby();
			var log = new StringWriter();
			play.server.log = log;
			play.Do("tap SettingPopup.Open");
			play.Do("tap SnsLogoutButton");
			// After logging out, waits for the social login button to come back and signs in
			// again, so the report is checked after a second lobby entry.
			Assert.True(play.Until(() => play.Do("show").Contains("AuthenticateManager.OnSocialLogin(true)")));
			play.Do("tap AuthenticateManager.OnSocialLogin(true)");
			Assert.True(play.Until(() => play.scene == "LobbyScene"));
			play.Do("wait 3");
			// Runs the throwing coroutine on the lobby's manager, so the exception is raised
			// inside the lobby.
			LobbyGUIManager.Instance.StartCoroutine(Throw());
			play.Do("wait 2");
			// Exactly one report arrives, naming the signed-in player and the exception.
			Assert.Equal(new[] { "crash report from user " + play.player.idx + ": InvalidOperationException: lobby fault" }, CrashReports(log));
		}

		static System.Collections.IEnumerator Throw()
		{
			// Yielding first makes the throw happen on a later frame instead of inside the
			// StartCoroutine call.
			yield return null;
			throw new InvalidOperationException("lobby fault");
		}

		/// <summary>Job 63: a lobby request that the server answers with its own error code is reported once.</summary>
		[Fact]
		public void AServerSideErrorOfALobbyRequestIsReportedOnce()
		{
			using var play = Play.Lobby();
			var log = new StringWriter();
			play.server.log = log;
			play.server.players.Clear();   // the account is gone: the card shop's list is answered with -9999
			play.Do("tap CardShelf.OnShow");
			play.Do("wait 2");
			// The error code and its message are reported once for the lobby player.
			Assert.Equal(new[] { "crash report from user 1000: -9999: A communication error occurred." }, CrashReports(log));
		}

		[Fact]
		public void BackInTheLobbyAsksToQuit()
		{
			using var play = Play.Lobby();
			play.Do("back");
			// Back with no popup open opens the quit question.
			Assert.Contains("popups: UI Root/LobbyGUIManager/QuitPopup", play.Do("show"));
			play.Do("back");   // Back again closes the question
			Assert.Contains("popups: -", play.Do("show"));
			// A third Back opens the question again, and Quit ends the session.
			play.Do("back");
			play.Do("tap QuitPopup.Quit");
			Assert.True(play.session.quit);
		}
	}
}

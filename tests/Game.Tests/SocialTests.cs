using System.Linq;
using GameServer;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
	/// <summary>Jobs 43-54: friends, ranking, gifts, notices, arena list and help, lobby tutorial, survey.</summary>
	public class SocialTests
	{
		/// <summary>
		/// A game signed in with Facebook account 111 (friends 222, 333, 444) whose server already knows
		/// that account (named, tutorial done unless tutorial is given) and the friends in players.
		/// </summary>
		static Play Lobby(out Player me, int tutorial = 4, params string[] players) => Start(out me, tutorial, null, players);

		/// <summary>As Lobby; noMoreNotice: the NoMoreOpenNotice value this device already holds.</summary>
		static Play Start(out Player me, int tutorial, string noMoreNotice, params string[] players)
		{
			// The account ids given here are the ones Account registers below. Only friends passed
			// in players exist on the server, so the others appear only in the social friend list.
			var play = new Play("--google", "g111", "--facebook", "111", "--friends", "222,333,444");
			me = play.Account("111", "Me", tutorial);
			foreach (var id in players)
				play.Account(id, "Friend" + id);
			// The value is written before the start wait, so the lobby reads it as already stored
			// on this device.
			if (noMoreNotice != null)
				UnityEngine.PlayerPrefs.SetString("NoMoreOpenNotice", noMoreNotice);
			play.Do("wait 6");
			play.Do("tap AuthenticateManager.OnSocialLogin(true)");
			// On failure the filtered dump is the message, which shows which popup is blocking the
			// lobby.
			Assert.True(play.Until(() => play.scene == "LobbyScene"), Show(play));
			play.Do("wait 3");
			return play;
		}

		const string List = "LobbyGUIManager/FriendsList/";

		/// <summary>
		/// A dump line is kept if it contains any of these parts; "buttons:" lines are dropped even
		/// when they match.
		/// </summary>
		static readonly string[] social = { "popups:", "FriendsList", "NewFriend", "ProfilePopup", "Rank", "Gift", "Notice", "ArenaInfo", "Help", "Survey", "Tutorial", "Notification Popup", "FriendInvite", "OpenText" };

		/// <summary>The lines of show that concern these jobs.</summary>
		static string Show(Play play) => string.Join("\n", play.Do("show").Split('\n').Where(l => !l.StartsWith("buttons:") && social.Any(l.Contains)));

		/// <summary>
		/// Writes a gift record keyed "giverIdx:receiverIdx". It holds today's date from the server
		/// clock as a yyyyMMdd number and 0, which the take tests expect to become 1 once the gold
		/// is taken.
		/// </summary>
		static void GaveGold(Play play, Player giver, Player receiver)
		{
			lock (play.server)
				play.server.friendGold[giver.idx + ":" + receiver.idx] = new[] { int.Parse(play.server.Now.ToString("yyyyMMdd")), 0 };
		}

		[Fact]
		public void FriendsWhoPlayAreListedAndNewOnesNoticed()
		{
			using var play = Lobby(out var me, 4, "222", "333");
			var show = Show(play);
			// Friends who play are announced by social id, in the order they were registered.
			Has("popups: UI Root/LobbyGUIManager/NewFriendNotificationPopup", show);
			Has("NewFriendNotificationPopup/childRoot/000.item/name: 222", show);
			Has("NewFriendNotificationPopup/childRoot/001.item/name: 333", show);
			play.Do("tap NewFriendNotificationPopup.Close");
			play.Do("tap FriendsListPresenter.OnShow");
			play.Do("wait 1");
			show = Show(play);
			Has(List + "grid/000.item/nickname: 222", show);
			Has(List + "grid/001.item/nickname: 333", show);
			// Two of two friends are listed, and the new-friend list is gone once closed.
			Has(List + "numFriends: 2/2", show);
			HasNot("NewFriendNotificationPopup/childRoot", show);

			// Facebook friend 444 starts playing: the next friend load lists and notices only him.
			play.Account("444", "Friend444");
			// Six seconds of game time let the lobby load friends again.
			play.Do("wait 6");
			show = Show(play);
			Has("NewFriendNotificationPopup/childRoot/000.item/name: 444", show);
			// Only 444 is new; 222 and 333 are not announced again.
			HasNot("NewFriendNotificationPopup/childRoot/001.item", show);
			Has(List + "numFriends: 3/3", show);
		}

		[Fact]
		public void FriendsLoadOnlyOnceTheTutorialIsDone()
		{
			using var play = Lobby(out var me, 3, "222");
			play.Do("wait 5");
			// At tutorial step 3 the lobby never asks for friends, so the server's friendsListed
			// stays empty.
			Has(List + "numFriends: 0/0", Show(play));
			Assert.Empty(play.server.friendsListed);
		}

		[Fact]
		public void GoldIsGivenOncePerFriendAndDay()
		{
			using var play = Lobby(out var me, 4, "222", "333");
			play.Do("tap NewFriendNotificationPopup.Close");
			var friend = play.server.players.Values.Single(p => p.socialId == "222");
			play.Do("tap " + List + "grid/000.item/FriendPresenter.GiveGold");
			play.Do("wait 6");
			// One give uses one of the day's ten.
			Has(List + "giveGoldCount: 9/10", Show(play));
			Assert.Contains(me.idx + ":" + friend.idx, play.server.friendGold.Keys);

			// A second give to the same friend is refused: nothing more is sent.
			play.Do("tap " + List + "grid/000.item/FriendPresenter.GiveGold");
			play.Do("wait 1");
			// The server still holds only the first record, so the second give was refused before
			// it was sent.
			Assert.Single(play.server.friendGold);
			Has(List + "giveGoldCount: 9/10", Show(play));

		}

		[Fact]
		public void NoGoldIsGivenWhenTheDaysGivesAreUsedUp()
		{
			using var play = Lobby(out var me, 4, "222");
			for (int i = 0; i < 10; i++)
				GaveGold(play, me, play.server.NewPlayer());
			play.Do("tap NewFriendNotificationPopup.Close");
			play.Do("wait 6");
			Has(List + "giveGoldCount: 0/10", Show(play));
			play.Do("tap " + List + "grid/000.item/FriendPresenter.GiveGold");
			play.Do("wait 1");
			// The give is refused and no eleventh record appears.
			Assert.Equal(10, play.server.friendGold.Count);
		}

		[Fact]
		public void GoldFromFriendsIsTakenOneByOneOrAll()
		{
			using var play = Lobby(out var me, 4, "222", "333", "444");
			foreach (var friend in play.server.players.Values.Where(p => p != me).ToList())
				GaveGold(play, friend, me);
			play.Do("tap NewFriendNotificationPopup.Close");
			play.Do("wait 6");
			var gold = me.gold;
			play.Do("tap " + List + "grid/000.item/FriendPresenter.TakeGold");
			play.Do("wait 3");
			// Taking one gift adds 50 gold.
			Assert.Equal(gold + 50, me.gold);
			Has("LobbyGUIManager/FrameTop/Golds: " + (gold + 50), play.Do("show"));

			// The one already taken is not sent again with the rest.
			play.Do("tap FriendsListPresenter.TakeGoldAll");
			play.Do("wait 1");
			// The remaining two add 100, for 150 in all, and every record is marked taken.
			Assert.Equal(gold + 150, me.gold);
			Assert.All(play.server.friendGold.Values, rec => Assert.Equal(1, rec[1]));
			play.Do("wait 6");
			play.Do("tap FriendsListPresenter.TakeGoldAll");
			play.Do("wait 1");
			// After a reload, taking all again adds nothing because every record is already taken.
			Assert.Equal(gold + 150, me.gold);
		}

		/// <summary>Job 46: the request goes to every Facebook friend (222, 333, 444), and the game reports how many.</summary>
		[Fact]
		public void InvitingSendsARequestToEveryFacebookFriendAndCountsThem()
		{
			using var play = Lobby(out var me, 4, "222");
			play.Do("tap FriendInvite.Invite");
			play.Do("wait 1");
			// Three are counted, matching the friends given with --friends, although only 222
			// plays.
			Assert.Equal(3, me.inviteCount);
		}

		/// <summary>Job 46: without Facebook the invite button is off, and nothing is counted.</summary>
		[Fact]
		public void AGuestCannotInvite()
		{
			using var play = Play.Lobby();
			// A guest has no social account, so the button is disabled and the tap changes
			// nothing.
			Assert.False(play.session.Find("FriendInvite.Invite", out _).GetComponent<UIButton>().isEnabled);
			play.Do("tap FriendInvite.Invite");
			play.Do("wait 1");
			Assert.Equal(0, play.server.players.Values.Single().inviteCount);
		}

		[Fact]
		public void AFriendsAndARankedPlayersProfileShowTheirRecord()
		{
			using var play = Lobby(out var me, 4, "222", "333");
			var friend = play.server.players.Values.Single(p => p.socialId == "333");
			// Sets the friend's record under the server lock so the profile request reads
			// consistent values.
			lock (play.server) { friend.level = 4; friend.SetTrophy(120); friend.win = 7; friend.record = 12; }
			play.Do("tap NewFriendNotificationPopup.Close");
			play.Do("tap NoticePopup.Close");
			play.Do("wait 6");
			play.Do("tap " + List + "grid/000.item/FriendPresenter.ShowProfile");
			play.Do("wait 1");
			var show = Show(play);
			Has("popups: UI Root/LobbyGUIManager/ProfilePopup", show);
			Has("ProfilePopup/nickname: Friend333", show);
			Has("ProfilePopup/level: 4", show);
			Has("ProfilePopup/trophies: 120", show);
			Has("ProfilePopup/victories: 7", show);
			Has("ProfilePopup/record: 12", show);
			play.Do("tap ProfilePopup.Close");

			play.Do("tap RankListPresenter.OnShow");
			play.Do("wait 1");
			// Row 002 of the ranking is Friend222, so a ranked player's profile opens the same
			// popup as a friend's.
			play.Do("tap RankList/grid/002.item/RankPresenter.ShowProfile");
			play.Do("wait 1");
			Has("ProfilePopup/nickname: Friend222", Show(play));
		}

		[Fact]
		public void TheProfileOfAPlayerWhoLeftIsAnError()
		{
			using var play = Lobby(out var me, 4, "222");
			play.Do("tap NewFriendNotificationPopup.Close");
			play.Do("tap NoticePopup.Close");
			play.Do("tap RankListPresenter.OnShow");
			play.Do("wait 1");
			// The player is removed after the ranking was loaded, so the list still shows him but
			// the profile request fails.
			lock (play.server) play.server.players.Remove(play.server.players.Values.Single(p => p.socialId == "222").idx);
			play.Do("tap RankList/grid/001.item/RankPresenter.ShowProfile");
			play.Do("wait 1");
			var show = Show(play);
			HasNot("popups: UI Root/LobbyGUIManager/ProfilePopup", show);
			Has("Notification Popup/message", show);
		}

		[Fact]
		public void TheRankingListsPlayersByTrophies()
		{
			using var play = Lobby(out var me, 4, "222", "333");
			lock (play.server)
			{
				// 300, 100 and 50 trophies order the ranking as Friend222, Me, Friend333.
				me.SetTrophy(100);
				play.server.players.Values.Single(p => p.socialId == "222").SetTrophy(300);
				play.server.players.Values.Single(p => p.socialId == "333").SetTrophy(50);
			}
			play.Do("tap RankListPresenter.OnShow");
			play.Do("wait 1");
			var show = Show(play);
			Has("RankList/grid/000.item/nickname: Friend222", show);
			Has("RankList/grid/000.item/trophy: 300", show);
			Has("RankList/grid/001.item/nickname: Me", show);
			Has("RankList/grid/002.item/nickname: Friend333", show);
			// Rank 3 earns 200, rank 2 earns 300 and rank 1 earns 500 in the info popup.
			Has("RankList/grid/002.item/reward: 200", show);
			Has("RankUserInfo/myRank: 2", show);
			Has("RankUserInfo/myReward: 300", show);
			HasNot("RankList/calculate", show);
			play.Do("tap RankInfoPopup.Open");
			Has("RankInfoPopup/reward1: 500", Show(play));
		}

		[Fact]
		public void TheSeasonsRankingRewardIsCollectedOnce()
		{
			using var play = Lobby(out var me, 4, "222");
			lock (play.server) play.server.players.Values.Single(p => p.socialId == "222").SetTrophy(300);
			// A season length of zero seconds makes the season end now, so the reward can be
			// collected.
			play.server.seasonSeconds = 0;   // the season ends now
			play.Do("tap NewFriendNotificationPopup.Close");
			play.Do("tap NoticePopup.Close");
			var gems = me.gems;
			play.Do("tap RankUserInfoPresenter.RankReward");
			play.Do("wait 1");
			var show = Show(play);
			Has("popups: UI Root/LobbyGUIManager/RankRewardPopup", show);
			Has("RankRewardPopup/ranking: 2", show);
			Has("RankRewardPopup/rewardGem: 300", show);
			// The server adds the 300 gems on the request, before Receive is tapped; the tap only
			// closes the popup and reloads.
			Assert.Equal(gems + 300, me.gems);
			play.Do("tap RankRewardPopup.Receive");
			play.Do("wait 3");
			Has("LobbyGUIManager/FrameTop/Gems: " + (gems + 300), play.Do("show"));

			play.Do("tap RankUserInfoPresenter.RankReward");
			play.Do("wait 1");
			// A second request is refused and gems stay the same.
			Has("You have already collected this reward.", Show(play));
			Assert.Equal(gems + 300, me.gems);
		}

		[Fact]
		public void NoRankingRewardWithoutASeason()
		{
			using var play = Lobby(out var me, 4);
			play.Do("tap NoticePopup.Close");
			play.Do("tap RankUserInfoPresenter.RankReward");
			play.Do("wait 1");
			var show = Show(play);
			// Without other players or a finished season there is nothing to collect.
			Has("You did not take part in the last ranking season.", show);
			HasNot("popups: UI Root/LobbyGUIManager/RankRewardPopup", show);
		}

		[Fact]
		public void GiftsAreReceivedOneByOne()
		{
			using var play = new Play("--google", "g111", "--facebook", "111");
			// The gifts are queued before NewPlayer, so this account gets them after its welcome
			// gold.
			play.server.newAccountGifts.AddRange(new[] { new GameServer.Gift { type = "gem", amount = 20 },
				new GameServer.Gift { type = "market_item", code = 1100011, amount = 2 }, new GameServer.Gift { type = "card", code = 11000032, amount = 3 } });
			var me = play.server.NewPlayer();   // a new account: the welcome gold, then the gifts above
			lock (play.server) { me.socialId = "111"; me.nickname = "Me"; me.tutorial = 4; }
			// Baseline values taken before login, so each gift can be checked as a difference.
			int gold = me.gold, gems = me.gems, erasers = me.market[1100011], cards = me.Card(1100003).colors[2].exp;
			play.Do("wait 6");
			play.Do("tap AuthenticateManager.OnSocialLogin(true)");
			play.Do("wait 4");
			var show = Show(play);
			Has("GiftReceivePopup/gold/amount: 500", show);
			Has("GiftReceivePopup/GiftReceivePopup.GiftReveive: Receive Gold x500", show);
			play.Do("tap GiftReceivePopup.GiftReveive");
			play.Do("wait 1");
			Assert.Equal(gold + 500, me.gold);
			// The gold gift is removed and three remain; the popup then moves to the next gift.
			Assert.Equal(3, me.gifts.Count);
			show = Show(play);
			Has("GiftReceivePopup/gem/amount: 20", show);
			HasNot("GiftReceivePopup/gold/amount", show);
			play.Do("tap GiftReceivePopup.GiftReveive");
			play.Do("wait 1");
			Has("GiftReceivePopup/GiftReceivePopup.GiftReveive: Receive Eraser x2", Show(play));
			play.Do("tap GiftReceivePopup.GiftReveive");
			play.Do("wait 1");
			Has("GiftReceivePopup/card/amount: 3", Show(play));
			play.Do("tap GiftReceivePopup.GiftReveive");
			play.Do("wait 1");
			// Card gift code 11000032 landed on card 1100003, color 2.
			Assert.Equal(cards + 3, me.Card(1100003).colors[2].exp);
			Assert.Equal(gems + 20, me.gems);
			Assert.Equal(erasers + 2, me.market[1100011]);
			Assert.Empty(me.gifts);
			// After the last gift the popup closes.
			HasNot("popups: UI Root/LobbyGUIManager/GiftReceivePopup", Show(play));
		}

		[Fact]
		public void NoticesShowTheBannersAndOpenOnlyValidLinks()
		{
			var output = new System.IO.StringWriter();
			var console = System.Console.Out;
			// Console output is captured so the OpenURL lines can be read. The finally block
			// restores it even if an assert fails.
			System.Console.SetOut(output);
			try
			{
				using var play = Lobby(out var me, 4);
				var show = Show(play);
				Has("popups: UI Root/LobbyGUIManager/NoticePopup", show);
				Assert.NotNull(play.session.Find("NoticePopup/list/childRoot/002.item", out _));
				foreach (var banner in new[] { "000", "001", "002" })
					play.Do("tap NoticePopup/list/childRoot/" + banner + ".item/NoticeBanner.ClickEvent");
				var opened = output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).ToList();
				// Three banners are tapped but only one address is opened. TrimEnd handles "\r\n"
				// line endings.
				Assert.Equal(new[] { "OpenURL: https://example.com/events/arena" }, opened.Select(l => l.TrimEnd('\r')));
			}
			finally
			{
				System.Console.SetOut(console);
			}
		}

		[Fact]
		public void NoMoreNoticesTodayHoldsForTheDayOnly()
		{
			string stored;
			using (var play = Lobby(out var me, 4))
			{
				play.Do("tap NoticePopup.NoMoreOpen");
				HasNot("NoticePopup", Show(play));
				// The stored value is passed to the next Start, which writes it back before the
				// game reads it.
				stored = UnityEngine.PlayerPrefs.GetString("NoMoreOpenNotice");
			}
			// The next start on this device, the same day and the next day.
			using (var play = Start(out var me, 4, stored))
				HasNot("popups: UI Root/LobbyGUIManager/NoticePopup", Show(play));
			// A value for yesterday, in the same format, must not hide the notices.
			var yesterday = Converter.ConvertDateTimeToDouble(System.DateTime.Now.AddDays(-1)).ToString();
			using (var play = Start(out var me, 4, yesterday))
				Has("popups: UI Root/LobbyGUIManager/NoticePopup", Show(play));
		}

		[Fact]
		public void ArenaListShowsEveryArenaFromTheHighest()
		{
			using var play = Lobby(out var me, 4);
			play.Do("tap NoticePopup.Close");
			play.Do("tap ArenaInfoPopup.Open");
			var show = Show(play);
			Has("popups: UI Root/LobbyGUIManager/ArenaInfoPopup", show);
			// Row 000 is the coming-soon arena, so the list runs from the highest arena down to
			// row 006 at 0 trophies.
			Has("ArenaInfoPopup/childRoot/000.item/comingSoon: coming soon", show);
			Has("ArenaInfoPopup/childRoot/001.item/trophy: 2000", show);
			Has("ArenaInfoPopup/childRoot/006.item/trophy: 0", show);
			HasNot("ArenaInfoPopup/childRoot/001.item/comingSoon", show);
		}

		[Fact]
		public void HelpShowsATabsEntriesAndOpensOneAtATime()
		{
			using var play = Lobby(out var me, 4);
			play.Do("tap NoticePopup.Close");
			play.Do("tap OpenTextPopupWithParams");
			play.Do("wait 1");
			var show = Show(play);
			Has("HelpPopup/tabs/childRoot/000.item/title: Basics", show);
			Has("HelpPopup/entries/childRoot/000.item/title: How to play", show);
			// Switching tab replaces the entries with those of tab 001.
			play.Do("tap HelpPopup/tabs/childRoot/001.item");
			play.Do("wait 1");
			show = Show(play);
			Has("HelpPopup/entries/childRoot/000.item/title: Cards", show);
			play.Do("tap HelpPopup/entries/childRoot/000.item");
			play.Do("wait 1");
			Has("HelpPopup/entries/childRoot/000.item/text: Cards are special attacks", Show(play));
			play.Do("tap HelpPopup/entries/childRoot/001.item");
			play.Do("wait 1");
			show = Show(play);
			Has("HelpPopup/entries/childRoot/001.item/text: Collect copies", show);
			// Opening entry 001 closed entry 000's text, so only one entry is open at a time.
			HasNot("HelpPopup/entries/childRoot/000.item/text", show);
		}

		/// <summary>Job 54: the lobby's start opens the survey once its other popups are closed, until the survey is sent.</summary>
		[Fact]
		public void TheSurveyOpensAtTheLobbyStartUntilItIsSent()
		{
			using var play = Lobby(out var me, 4);
			// The survey waits while the notice popup is open.
			HasNot("SurveyPopup", Show(play));
			play.Do("tap NoticePopup.Close");
			play.Do("wait 1");
			Has("popups: UI Root/LobbyGUIManager/SurveyPopup", Show(play));
			play.Do("tap SurveyPopup/female");
			play.Do("tap SurveyPopup/age");
			play.Do("tap AGE_TYPE_3");
			// Not yet complete: refused without asking the server.
			play.Do("tap SurveyPopup.Submit");
			play.Do("wait 1");
			// The server still has no answers, so the incomplete form was not sent.
			Assert.Null(me.surveyAnswers);
			play.Do("tap SurveyPopup/frequency");
			play.Do("tap FREQUENCY_TYPE_2");
			play.Do("tap SurveyPopup.Submit");
			play.Do("wait 1");
			// The server holds the three answers as an array of numbers.
			Assert.Equal(new[] { 2, 3, 2 }, me.surveyAnswers);
			HasNot("SurveyPopup", Show(play));

			// Reloading LobbyScene runs the lobby's start again; the survey must not reopen once
			// sent.
			UnityEngine.SceneManagement.SceneManager.LoadScene("LobbyScene");
			play.Do("wait 5");
			play.Do("tap NoticePopup.Close");
			play.Do("wait 1");
			HasNot("SurveyPopup", Show(play));
		}

		/// <summary>
		/// The step number of the lobby tutorial is appended to this path.
		/// </summary>
		const string Tutorial = "LobbyGUIManager/LobbyTutorial";

		/// <summary>Job 53: the first lobby step (steps 2 and 3 take the same path) leads into its tutorial match.</summary>
		[Fact]
		public void ALobbyTutorialStepLeadsIntoItsTutorialMatch()
		{
			using var play = Lobby(out var me, 0);
			// At tutorial step 0 the duel server is the tutorial one.
			Assert.IsType<TutorialServer>(GameServerManager.duelServer);
			var step = Tutorial + "1/";
			var show = Show(play);
			Has(step + "Step1/message: Welcome to the arena!", show);
			HasNot("NoticePopup", show);   // the lobby's notices wait for the tutorial
			// The skip button is shown during the early steps.
			Assert.NotNull(play.session.Find("LobbyGUIManager/TutorialSkip", out _));
			play.Do("tap TutorialGuide.Next");
			Has(step + "Step2/message: Tap Battle to start the duel.", Show(play));
			play.Do("tap TutorialGuide.Battle");
			Assert.True(play.Until(() => play.scene == "GameScene"), Show(play));
			Assert.Empty(play.server.waiting);   // no search on the server: the scenario's replay is the opponent
			// The match runs in the first tutorial mode.
			Assert.Equal(TutorialProgress.Tutorial_Step1, TutorialManager.Instance.GetGameMode().progress);
		}

		[Fact]
		public void TheLastLobbyStepFinishesTheTutorial()
		{
			using var play = Lobby(out var me, 3, "222");
			// Step 3 leads to lobby tutorial 4, which has no skip button.
			Has(Tutorial + "4/Step1/message: Here you find your friends", Show(play));
			Assert.Null(play.session.Find("LobbyGUIManager/TutorialSkip", out _));
			play.Do("tap TutorialGuide.Next");
			play.Do("tap LobbyTutorialPopup.TutorialFinish");
			play.Do("wait 3");
			// Finishing stores the Finish step on the server.
			Assert.Equal((int)TutorialProgress.Finish, me.tutorial);
			var show = Show(play);
			HasNot(Tutorial, show);
			// Once the tutorial ends, the lobby opens the popups it held back: the new-friend
			// notice first, then the notices.
			Has("popups: UI Root/LobbyGUIManager/NewFriendNotificationPopup, UI Root/LobbyGUIManager/NoticePopup", show);
			// No tutorial game mode is left.
			Assert.Null(TutorialManager.Instance.GetGameMode());
		}

		[Fact]
		public void CancellingTheTutorialSkipKeepsTheTutorial()
		{
			using var play = Lobby(out var me, 0);
			play.Do("tap LobbyGUIManager/TutorialSkip");
			Has("Skip the tutorial?", Show(play));
			play.Do("tap CancelButton");
			play.Do("wait 1");
			// The cancel sends nothing, so the server's step stays 0 and the tutorial stays at
			// step 1.
			Assert.Equal(0, me.tutorial);
			Has(Tutorial + "1/Step1", Show(play));
			Assert.NotNull(play.session.Find("LobbyGUIManager/TutorialSkip", out _));
		}

		[Fact]
		public void AConfirmedSkipEndsTheTutorial()
		{
			using var play = Lobby(out var me, 0);
			play.Do("tap LobbyGUIManager/TutorialSkip");
			play.Do("tap OkButton");
			play.Do("wait 3");
			// The skip stores Tutorial_Skip on the server.
			Assert.Equal((int)TutorialProgress.Tutorial_Skip, me.tutorial);
			var show = Show(play);
			HasNot(Tutorial, show);
			Assert.Null(play.session.Find("LobbyGUIManager/TutorialSkip", out _));
			Has("popups: UI Root/LobbyGUIManager/NoticePopup", show);
			// After the skip, matches go through the IXVONOServer duel server instead of the
			// tutorial one.
			Assert.IsType<IXVONOServer>(GameServerManager.duelServer);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using GameServer;
using UnityEngine;
using Xunit;
using static Game.Tests.Play;

namespace Game.Tests
{
	/// <summary>Jobs 22, 23, 26-28 and 59: auto-matched and friendly duels between two players.</summary>
	public class MatchTests
	{
		// ---- helpers ----

		/// <summary>A game signed in with Facebook account 111 (friends 222 and 333, who play too; 333 listed first), in the lobby.</summary>
		static Play FriendsLobby(out Player me, out Player friend, Action<Player> setup = null)
		{
			var play = new Play("--google", "g111", "--facebook", "111", "--friends", "222,333");
			me = play.Account("111", "Me");
			friend = play.Account("222", "Friend");
			play.Account("333", "Other").trophy = 100;
			setup?.Invoke(me);
			play.Do("wait 6");
			play.Do("tap AuthenticateManager.OnSocialLogin(true)");
			Assert.True(play.Until(() => play.scene == "LobbyScene"), play.Do("show"));
			play.Do("wait 3");
			for (int i = 0; i < 5 && !play.Do("show").Contains("popups: -"); i++)
				play.Do("back");
			return play;
		}

		/// <summary>The other player's client, scripted: one page of the server with these fields (its reply is the other client's business).</summary>
		static void Page(Play play, string page, params object[] fields)
		{
			var request = new Dictionary<string, object>();
			for (int i = 0; i + 1 < fields.Length; i += 2)
				request[(string)fields[i]] = fields[i + 1];
			var json = MiniJSON.Json.Serialize(request);
			play.server.HandlePage(page, json + "&" + json.Length);
		}

		const string Search = "SearchingOpponentPopup";

		/// <summary>Runs test with the first arena's duels two turns long.</summary>
		static void TwoTurns(Action test)
		{
			var arena = Tables.arenas[0];
			int turns = arena.turnLimit;
			arena.turnLimit = 2;
			try
			{
				test();
			}
			finally
			{
				arena.turnLimit = turns;
			}
		}

		/// <summary>
		/// The second player: another host process (the README's start command) against the test's
		/// server, driven through its standard input; this test's game keeps running while it waits.
		/// </summary>
		sealed class SecondHost : IDisposable
		{
			readonly Process process;
			readonly StringBuilder output = new StringBuilder();
			int marks;

			public SecondHost(string server)
			{
				var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
				foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--server", server, "--data", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")) })
					start.ArgumentList.Add(arg);
				process = Process.Start(start);
				process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
				process.ErrorDataReceived += (_, e) => { };
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
			}

			/// <summary>One typed command and its answer.</summary>
			public string Do(string command)
			{
				string mark = "'mark" + ++marks + "'", text;
				int from;
				lock (output) from = output.Length;
				process.StandardInput.WriteLine(command);
				process.StandardInput.WriteLine(mark.Trim('\''));
				var until = DateTime.Now.AddSeconds(60);
				while (true)
				{
					lock (output) text = output.ToString(from, output.Length - from);
					if (text.Contains(mark) || process.HasExited || DateTime.Now > until)
						break;
					EngineHost.RunFrame();   // this game goes on at the other's (real) pace
					System.Threading.Thread.Sleep(30);
				}
				int end = text.IndexOf("> " + mark.Trim('\'')), begin = text.IndexOf('\n') + 1;
				return end < begin ? text : text.Substring(begin, end - begin);   // without the echoed command
			}

			/// <summary>Shows until the screen holds text (a second of play between looks); the last show.</summary>
			public string Until(string text, int seconds = 40)
			{
				string show = Do("show");
				for (int i = 0; i < seconds && !show.Contains(text); i++)
				{
					Do("wait 1");
					show = Do("show");
				}
				return show;
			}

			/// <summary>Both games run (in real time) until condition holds in this one; false after seconds.</summary>
			public bool Together(Func<bool> condition, int seconds = 30)
			{
				for (int i = 0; i < 2 * seconds && !condition(); i++)
					Do("wait 0.5");
				return condition();
			}

			public void Dispose()
			{
				try { process.StandardInput.WriteLine("quit"); process.WaitForExit(5000); } catch (Exception) { }
				if (!process.HasExited)
					process.Kill();
				process.Dispose();
			}
		}

		/// <summary>A move the game's own hint finds on this process's board (both players' boards are the same).</summary>
		static string HintedSwipe()
		{
			var hint = UnityEngine.Object.FindObjectOfType<GamePlayManager>().GiveHint(false);
			var from = hint.GetSelectPosition();
			var to = from + hint.GetMoveDirection();
			return "swipe " + from.x + " " + from.y + " " + to.x + " " + to.y;
		}


		// ---- job 22: auto match ----

		[Fact]
		public void APlayerAloneIsAnsweredByTheAI()
		{
			using var play = Play.Lobby();
			play.server.aiWaitSeconds = 0;
			play.Do("tap MatchManager.StartOnlineGame");
			Has("label UI Root/" + Search + "/Title: Looking for an opponent...", play.Do("show"));
			Assert.True(play.Until(() => play.scene == "GameScene"));
			Assert.True(GameServerManager.singlePlayMode);
			Assert.IsType<SingleGameServer>(GameServerManager.duelServer);
			var waiting = Assert.Single(play.server.waiting);
			// The AI's name and duel number come from WaitOpponent's answer.
			Assert.Equal(waiting.duel.idx, PlayerPrefs.GetInt("duel_idx"));
			Assert.True(play.Until(() => play.Do("show").Contains("turn:")));
			Has("ScoreBoard/right/nameLabel: " + waiting.duel.nicknames[1], play.Do("show"));
		}

		/// <summary>Two players, this game and a second host process, are paired and play each other to the result (two turns).</summary>
		[Fact]
		public void TwoPlayersArePairedAndPlayADuelToItsResult() => TwoTurns(() =>
		{
			using var play = Play.Lobby("Alice");
			play.server.aiWaitSeconds = 600;
			using var bob = new SecondHost(play.server.Address);
			bob.Until("GuestLoginButton");
			bob.Do("tap GuestLoginButton");
			bob.Do("tap OkButton");
			bob.Until("NicknameInput");
			bob.Do("type NicknameInput Bob");
			bob.Do("tap NicknamePopup.NicknameChange");
			Has(Search + "/Title: Looking for an opponent...", bob.Do("tap MatchManager.StartOnlineGame") + bob.Do("show"));
			play.Do("tap MatchManager.StartOnlineGame");
			Assert.True(play.Until(() => play.scene == "GameScene" && play.Do("show").Contains("turn:")));
			var duel = Assert.Single(play.server.duels.Values);
			Has("ScoreBoard/right/nameLabel: Alice", bob.Until("turn:"));
			Has("ScoreBoard/right/nameLabel: Bob", play.Do("show"));
			// Each plays one move, the game's hint on the board both share.
			for (int turn = 0; turn < 2; turn++)
			{
				string bobShows = "";
				while (!myTurn && !(bobShows = bob.Do("show")).Contains("turn: yours"))
					Assert.DoesNotContain("resultPopup", bobShows);
				if (myTurn)
				{
					Assert.StartsWith("swiped", play.Do(HintedSwipe()));
					Assert.True(play.Until(() => !myTurn, 5));
				}
				else
					Assert.StartsWith("swiped", bob.Do(HintedSwipe()));
			}
			string mine = null;
			Assert.True(bob.Together(() => (mine = play.Do("show")).Contains("resultPopup/Outcome")));
			var his = bob.Until("resultPopup/Outcome");
			var alice = play.server.players.Values.Single(p => p.nickname == "Alice");
			int side = duel.Side(alice.idx);
			Has("resultPopup/Outcome: " + (duel.winner == 2 ? "Draw" : duel.winner == side ? "You win" : "You lose"), mine);
			Has("resultPopup/Outcome: " + (duel.winner == 2 ? "Draw" : duel.winner == side ? "You lose" : "You win"), his);
			Assert.Equal(duel.winner == side ? 30 : 0, alice.trophy);
			Assert.All(play.server.players.Values, p => Assert.Equal(1, p.record));
		});

		// ---- job 59: the opponent drops ----

		/// <summary>The paired opponent (scripted) never shows up in the duel: the game says so and goes on against the AI to the result.</summary>
		[Fact]
		public void ADroppedOpponentIsReplacedByTheAI() => TwoTurns(() =>
		{
			using var play = Play.Lobby();
			var other = play.Account("", "Other");
			Page(play, "jbn_match.php", "user_idx", other.idx, "nickname", "Other", "market_item", new List<object>());
			play.server.opponentTimeoutSeconds = 0;
			play.Do("tap MatchManager.StartOnlineGame");
			Assert.True(play.Until(() => play.scene == "GameScene"));
			var paired = PlayerPrefs.GetInt("duel_idx");
			Assert.True(play.Until(() => play.Do("show").Contains("The match continues against the computer.")));
			Assert.True(play.Until(() => GameServerManager.singlePlayMode));
			Assert.IsType<SingleGameServer>(GameServerManager.duelServer);
			var substitute = PlayerPrefs.GetInt("duel_idx");
			Assert.NotEqual(paired, substitute);
			Has("ScoreBoard/right/nameLabel: Other", play.Do("show"));
			// The rest is played against the AI (this player's moves by time-out), and the result is reported for the substitute duel.
			Assert.True(play.Until(() => play.Do("show").Contains("resultPopup/Outcome"), 120));
			Assert.True(play.server.duels[substitute].finished);
			Assert.Equal(1, play.server.players.Values.Single(p => p != other).record);
		});

		/// <summary>Before a search: a ranking reward waiting sends the player to the ranking; four reward chests ask first (No: no search).</summary>
		[Theory]
		[InlineData("ranking reward", "oneButton/OkButton", false)]
		[InlineData("chest slots full", "twoButtons/CancelButton", false)]
		[InlineData("chest slots full", "twoButtons/OkButton", true)]
		public void BeforeASearch(string reason, string answer, bool searches)
		{
			using var play = FriendsLobby(out var me, out _, p =>
			{
				if (reason == "ranking reward")
					p.seasonReward = new SeasonReward { trophy = 100, rank = 1, reward = 1000, state = 1 };
				else
					for (int i = 0; i < 4; i++)
						p.rewardChests.Add(new Chest { id = "c" + i, type = Tables.Wood, arena = p.arena });
			});
			play.server.aiWaitSeconds = 600;
			play.Do("tap MatchManager.StartOnlineGame");
			play.Do("wait 1");
			Has(reason == "ranking reward" ? "Collect your ranking reward first." : "Your chest slots are full.", play.Do("show"));
			play.Do("tap Notification Popup/" + answer);
			play.Do("wait 2");
			Assert.Equal(searches, play.Do("show").Contains("popups: UI Root/" + Search));
			Assert.Equal(searches ? 1 : 0, play.server.waiting.Count);
		}

		// ---- job 23: cancel matchmaking ----

		/// <summary>A cancelled search is never paired; a cancel that comes after the server paired the player is refused and the duel starts.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void CancellingASearch(bool opponentArrived)
		{
			using var play = Play.Lobby();
			play.server.aiWaitSeconds = 600;
			play.Do("tap MatchManager.StartOnlineGame");
			play.Do("wait 2");
			if (opponentArrived)
				Page(play, "jbn_match.php", "user_idx", play.Account("", "Other").idx, "nickname", "Other", "market_item", new List<object>());
			play.Do("tap " + Search + "/" + Search + ".Cancel");
			if (opponentArrived)
			{
				Assert.True(play.Until(() => play.Do("show").Contains("Could not cancel.")));
				Assert.True(play.Until(() => play.scene == "GameScene"));
				Assert.Single(play.server.duels);
				return;
			}
			play.Do("wait 0.5");
			HasNot("popups: UI Root/" + Search, play.Do("show"));
			Assert.True(Assert.Single(play.server.waiting).canceled);
			Assert.Equal("LobbyScene", play.scene);
		}

		/// <summary>A cancel that cannot reach the server closes the search and leaves the lobby open to input.</summary>
		[Fact]
		public void ACancelThatFailsFreesTheLobby()
		{
			using var play = Play.Lobby();
			play.server.aiWaitSeconds = 600;
			play.Do("tap MatchManager.StartOnlineGame");
			play.Do("wait 2");
			play.server.Stop();
			play.Do("tap " + Search + "/" + Search + ".Cancel");
			Assert.True(play.Until(() => !play.Do("show").Contains("popups: UI Root/" + Search), 60));
			Assert.False(UnityEngine.Object.FindObjectOfType<LobbyGUIManager>().inputBlocker.activeSelf);
		}

		// ---- jobs 26-28: friendly matches ----

		const string Row = "FriendsList/grid/001.item/";

		/// <summary>Opens the friends list and challenges friend 222 (the second row) with the stake button named bet.</summary>
		static void Challenge(Play play, string bet)
		{
			play.Do("tap FriendsListPresenter.OnShow");
			play.Do("wait 1");
			Has(Row + "nickname: 222", play.Do("show"));
			play.Do("tap " + Row + "FriendPresenter.SendChallenge");
			Has("BettingPopup", play.Do("show"));
			play.Do("tap BetList");
			play.Do("tap " + bet);
			play.Do("tap BettingPopup/ConfirmButton");
			play.Do("wait 1");
		}

		[Fact]
		public void AFriendAcceptsAChallengeAndTheDuelStarts()
		{
			using var play = FriendsLobby(out var me, out var friend);
			Challenge(play, "100 Gold");
			Has("label UI Root/FriendlyMatchPopup/WaitingForFriend: Waiting for your friend...", play.Do("show"));
			var challenge = Assert.Single(play.server.challenges);
			Assert.Equal((me.idx, friend.idx, 100), (challenge.from, challenge.to, challenge.bet));
			// The friend's client accepts the challenge and gets ready.
			Page(play, "jbn_friendly_match_contact.php", "user_idx", friend.idx, "friend_idx", me.idx, "accept_status", "0", "market_item", new List<object>());
			Page(play, "jbn_friendly_match_ready.php", "user_idx", friend.idx, "nickname", "Friend", "market_item", new List<object>());
			Assert.True(play.Until(() => play.scene == "GameScene"));
			var duel = Assert.Single(play.server.duels.Values);
			Assert.True(duel.friendly);
			Assert.Equal(100, duel.bet);
			Assert.Equal(new[] { me.idx, friend.idx }, duel.users);
			Assert.False(GameServerManager.singlePlayMode);
		}

		[Fact]
		public void AStakeAboveThePlayersGoldIsRefused()
		{
			using var play = FriendsLobby(out var me, out var friend, p => p.gold = 300);
			Challenge(play, "500 Gold");
			var show = play.Do("show");
			Has("You don't have enough gold.", show);
			HasNot("FriendlyMatchPopup", show);
			Assert.Empty(play.server.challenges);
		}

		[Fact]
		public void ASentChallengeIsCancelled()
		{
			using var play = FriendsLobby(out var me, out var friend);
			Challenge(play, "No bet");
			play.Do("tap FriendlyMatchPopup.ForceCancel");
			play.Do("wait 1");
			HasNot("FriendlyMatchPopup", play.Do("show"));
			Assert.Equal(2, Assert.Single(play.server.challenges).state);
		}

		/// <summary>Friend 222 challenges this player; the answer popup is shown and answered with the named button.</summary>
		[Theory]
		[InlineData("Accept", 100)]
		[InlineData("DeclineBet", 0)]
		[InlineData("Refuse", -1)]
		public void AChallengeIsAnswered(string answer, int stake)
		{
			using var play = FriendsLobby(out var me, out var friend);
			Page(play, "jbn_friendly_match.php", "user_idx", friend.idx, "friend_idx", me.idx, "bet", "100", "market_item", new List<object>());
			Assert.True(play.Until(() => play.session.Find("FriendlyMatchAcceptPopup", out _) != null));
			var show = play.Do("show");
			Has("FriendlyMatchAcceptPopup/Inviter: 222", show);
			Has("FriendlyMatchAcceptPopup/Stake: 100", show);
			play.Do("tap FriendlyMatchAcceptPopup." + answer);
			play.Do("wait 2");
			// The challenger gets ready too.
			Page(play, "jbn_friendly_match_ok.php", "user_idx", friend.idx, "nickname", "Friend", "market_item", new List<object>());
			if (stake < 0)
			{
				play.Do("wait 2");
				HasNot("FriendlyMatch", play.Do("show"));
				Assert.Equal(2, Assert.Single(play.server.challenges).state);
				Assert.Empty(play.server.duels);
				return;
			}
			Assert.True(play.Until(() => play.scene == "GameScene"));
			var duel = Assert.Single(play.server.duels.Values);
			Assert.True(duel.friendly);
			Assert.Equal(stake, duel.bet);
			Assert.Equal(new[] { friend.idx, me.idx }, duel.users);
		}

		[Fact]
		public void AStakeAboveThePlayersGoldCannotBeAccepted()
		{
			using var play = FriendsLobby(out var me, out var friend, p => p.gold = 50);
			Page(play, "jbn_friendly_match.php", "user_idx", friend.idx, "friend_idx", me.idx, "bet", "100", "market_item", new List<object>());
			Assert.True(play.Until(() => play.session.Find("FriendlyMatchAcceptPopup", out _) != null));
			play.Do("tap FriendlyMatchAcceptPopup.Accept");
			var show = play.Do("show");
			Has("You don't have enough gold.", show);
			Has("popups: UI Root/FriendlyMatchAcceptPopup", show);
			Assert.Equal(1, Assert.Single(play.server.challenges).state);
		}
	}
}

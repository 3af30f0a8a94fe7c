using System;
using System.Collections;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A game started as the README's command starts it, on a virtual clock, with the server stand-in in-process.</summary>
	public sealed class Play : IDisposable
	{
		public readonly Session session;

		public Play(params string[] args)
		{
			var data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			var options = Options.Parse(args);
			options.data = data;
			session = new Session(options, virtualClock: true);
			session.Start();
		}

		/// <summary>
		/// A new guest (server setting startTutorialProgress 4: tutorial finished, no welcome gift, survey sent) who
		/// logged in, named itself in the nickname popup and waits in LobbyScene with the lobby's start
		/// done and the popups it opened (notices) closed with Back.
		/// </summary>
		public static Play Lobby(string nickname = "Tester", params string[] args) => LoggedIn("GuestLoginButton", nickname, args);

		/// <summary>As Lobby, logged in with the button login (the guest login asks first: OK).</summary>
		public static Play LoggedIn(string login, string nickname, params string[] args)
		{
			var play = new Play(args);
			play.server.startTutorialProgress = 4;
			play.Do("wait 6");
			play.Do("tap " + login);
			if (login == "GuestLoginButton")
				play.Do("tap OkButton");
			play.Until(() => play.session.Find("NicknameInput", out _) != null);
			foreach (var player in play.server.players.Values)
			{
				player.gifts.Clear();
				player.surveyDone = true;
			}
			play.Do("type NicknameInput " + nickname);
			play.Do("tap NicknamePopup.NicknameChange");
			play.Do("wait 3");
			for (int i = 0; i < 5 && !play.Do("show").Contains("popups: -"); i++)
				play.Do("back");
			return play;
		}

		public GameServer.StandInServer server => session.server;

		/// <summary>The one player the server holds.</summary>
		public GameServer.Player player => server.players.Values.Single();

		/// <summary>An account the server already knows (named, tutorial step given, no gifts waiting).</summary>
		public GameServer.Player Account(string socialId, string nickname, int tutorial = 4)
		{
			var p = server.NewPlayer();
			lock (server)
			{
				p.socialId = socialId;
				p.nickname = nickname;
				p.tutorial = tutorial;
				p.gifts.Clear();
			}
			return p;
		}

		/// <summary>Changes the player on the server (as earlier lobby actions or rewards left it), then the lobby reloads the user data as after a match.</summary>
		public GameServer.Player ChangePlayer(Action<GameServer.Player> change)
		{
			var p = player;
			lock (server)
				change(p);
			LobbyGUIManager.Instance.StartCoroutine(Reload());
			Do("wait 2");
			return p;
		}

		static IEnumerator Reload()
		{
			yield return LocalPlayerController.Instance.Refresh();
			LobbyGUIManager.Instance.Refresh();
		}

		/// <summary>The board waits for this player's move.</summary>
		public static bool myTurn => UnityEngine.Object.FindObjectOfType<TouchInput>() != null;

		public static void Has(string text, string show) => Xunit.Assert.True(show.Contains(text), "missing: " + text + "\n" + show);

		public static void HasNot(string text, string show) => Xunit.Assert.False(show.Contains(text), "present: " + text + "\n" + show);

		public string Do(string command) => session.Execute(command);

		/// <summary>Runs frames until condition holds; false after maxSeconds of game time.</summary>
		public bool Until(Func<bool> condition, float maxSeconds = 30f) => EngineHost.RunUntil(condition, maxSeconds);

		public string scene => EngineHost.activeScene;

		public void Dispose()
		{
			EngineHost.Reset();
			session.Dispose();
		}
	}
}

using System;
using System.IO;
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
		/// A new guest (server setting startTutorialProgress 4: tutorial finished, no welcome gift) who
		/// logged in, named itself in the nickname popup and waits in LobbyScene with the lobby's start
		/// done and the popups it opened (notices) closed with Back.
		/// </summary>
		public static Play Lobby(string nickname = "Tester", params string[] args)
		{
			var play = new Play(args);
			play.server.startTutorialProgress = 4;
			play.Do("wait 6");
			play.Do("tap GuestLoginButton");
			play.Do("tap OkButton");
			play.Until(() => play.session.Find("NicknameInput", out _) != null);
			foreach (var player in play.server.players.Values)
				player.gifts.Clear();
			play.Do("type NicknameInput " + nickname);
			play.Do("tap NicknamePopup.NicknameChange");
			play.Do("wait 3");
			for (int i = 0; i < 5 && !play.Do("show").Contains("popups: -"); i++)
				play.Do("back");
			return play;
		}

		public GameServer.StandInServer server => session.server;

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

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

// The start: does what the Unity player does for this game. Options are in Session.cs (Options);
// typed commands, one a line: show, tap NAME, type NAME TEXT, swipe C1 R1 C2 R2, wait SECONDS, back, quit.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Host
{
	static class Program
	{
		static int Main(string[] args)
		{
			using var session = new Session(Options.Parse(args), virtualClock: false);
			Console.WriteLine("server: " + session.serverAddress);
			var lines = new BlockingCollection<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null)
					lines.Add(line);
				lines.CompleteAdding();
			}) { IsBackground = true }.Start();

			session.Start();
			while (!session.quit)
			{
				if (lines.TryTake(out var line))
				{
					Console.WriteLine("> " + line);
					Console.WriteLine(session.Execute(line));
				}
				else if (lines.IsCompleted)
					break;
				else
					EngineHost.RunFrame();
			}
			return 0;
		}
	}
}

// Stand-in for the game's servers: console start. Usage: --port N (0 = a free port), --assets DIR,
// --version X.Y.Z, --ai-wait SECONDS, --tutorial N (new accounts' tutorial progress), --server-down,
// --season-end SECONDS (the ranking season ends, rewards by rank), --gift TYPE:CODE:AMOUNT (repeatable:
// a gift for each new account; TYPE gold, gem, card or market_item).
// Listens on 127.0.0.1 only; Enter or Ctrl+C stops it.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var server = new StandInServer();
			int port = 0;
			for (int i = 0; i < args.Length; i++)
			{
				string next = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
				case "--port": port = int.Parse(next); i++; break;
				case "--assets": server.assetsPath = next; i++; break;
				case "--version": server.version = next; i++; break;
				case "--ai-wait": server.aiWaitSeconds = double.Parse(next, System.Globalization.CultureInfo.InvariantCulture); i++; break;
				case "--tutorial": server.startTutorialProgress = int.Parse(next); i++; break;
				case "--server-down": server.serverCondition = false; break;
				case "--season-end": server.seasonSeconds = double.Parse(next, System.Globalization.CultureInfo.InvariantCulture); i++; break;
				case "--gift": var g = next.Split(':'); server.newAccountGifts.Add(new Gift { type = g[0], code = int.Parse(g[1]), amount = int.Parse(g[2]) }); i++; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
				}
			}
			server.log = Console.Out;
			server.Start(port);
			Console.WriteLine("game server stand-in at " + server.Address + " (assets: " + server.assetsPath + ")");
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			new Thread(() => { try { if (Console.ReadLine() != null) stop.Set(); } catch (Exception) { } }) { IsBackground = true }.Start();
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}

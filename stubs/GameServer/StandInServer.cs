// Stand-in for the game's servers (the lobby/duel/purchase/notification pages of PROTOCOL.md that the
// client sends, the version/condition/banner files and the asset-bundle download). Plain HTTP on 127.0.0.1
// only; players live in memory. Request body: "<json>&<length>"; reply: "<code>&<json>&<length of code&json>".
// In-process use: new StandInServer().Start(0); server.Address; server.players; server.Stop().
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
	public partial class StandInServer
	{
		// Settings (public so the host and tests can change them while running).
		public bool serverCondition = true;            // server_condition.txt; false makes the client quit
		string versionSetting;
		// version.txt: this setting when set, else the version in assets/version.txt, else "1.0.0".
		public string version
		{
			get
			{
				if (versionSetting != null) return versionSetting;
				string file = SafePath("version.txt");
				var json = file != null && File.Exists(file) ? ParseJson(File.ReadAllText(file)) as Dictionary<string, object> : null;
				return Str(json, "version") ?? "1.0.0";
			}
			set { versionSetting = value; }
		}
		public string assetsPath = FindAssets();       // folder served as bundles, banners, version.txt
		public double aiWaitSeconds = 3;               // WaitOpponent answers an AI match after this long alone
		public double opponentTimeoutSeconds = 60;     // a duel player silent this long counts as disconnected
		public int startTutorialProgress = 0;          // 4 (Finish) skips the tutorial for new accounts
		public int[] chestWeights = (int[])Tables.chestWeights.Clone();   // a won duel's reward chest odds, over Tables.chestRange
		public double seasonSeconds = -1;              // the ranking season ends this long after Start (-1: never)
		public readonly List<Gift> newAccountGifts = new List<Gift>();   // each new account gets these besides the welcome gold
		public TextWriter log;                         // request log, null = silent

		const int FriendlyReadySeconds = 30;           // limit_time after a challenge is accepted
		const int LookupIntervalSeconds = 5;           // LookupFriendlyMatch polling interval
		const double FreeChestHours = 4;               // a free chest slot refills after this long
		const int StartGold = 1000, StartGems = 100;

		// State (read by tests; lock on `this` while the server runs).
		public readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
		public readonly Dictionary<int, Duel> duels = new Dictionary<int, Duel>();
		public readonly List<Waiting> waiting = new List<Waiting>();
		public readonly List<Challenge> challenges = new List<Challenge>();
		public readonly Dictionary<string, int[]> friendGold = new Dictionary<string, int[]>();   // "giver:receiver" -> {day, taken}
		public readonly HashSet<string> friendsListed = new HashSet<string>();   // "player:friend" once listed; is_new until then
		public readonly Dictionary<int, string[]> purchases = new Dictionary<int, string[]>();    // purchase id -> {user, product, state}

		public int Port { get; private set; }
		public string Address { get { return "http://127.0.0.1:" + Port + "/"; } }
		public DateTime Now { get { return DateTime.Now; } }

		HttpListener listener;
		DateTime started;
		bool seasonEnded;
		readonly Random random = new Random();
		int nextIdx = 1000;
		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public void Start(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			started = Now;
			listener = new HttpListener();
			listener.Prefixes.Add(Address);
			listener.Prefixes.Add("http://localhost:" + port + "/");   // still loopback only
			listener.Start();
			Task.Run(AcceptLoop);
		}

		public void Stop()
		{
			var l = listener;
			listener = null;
			if (l != null) { try { l.Stop(); l.Close(); } catch (Exception) { } }
		}

		async Task AcceptLoop()
		{
			var l = listener;
			while (l != null && l.IsListening)
			{
				HttpListenerContext context;
				try { context = await l.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			var response = context.Response;
			try
			{
				string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
				byte[] bytes;
				int status = 200;
				string contentType = "text/plain; charset=utf-8";
				if (path.EndsWith(".php", StringComparison.OrdinalIgnoreCase))
					bytes = Encoding.UTF8.GetBytes(HandlePage(path, body));
				else
				{
					bytes = StaticFile(path, out contentType);
					if (bytes == null) { status = 404; bytes = Encoding.UTF8.GetBytes("not found: " + path); contentType = "text/plain"; }
				}
				if (log != null) lock (log) log.WriteLine(status + " " + path + (body.Length > 0 ? " " + body : ""));
				response.StatusCode = status;
				response.ContentType = contentType;
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e)
			{
				if (log != null) lock (log) log.WriteLine("error: " + e);
				try { response.StatusCode = 500; } catch (Exception) { }
			}
			finally { try { response.Close(); } catch (Exception) { } }
		}

		// ---- pages ----
		public class Reply { public int code; public Dictionary<string, object> json; }
		static Reply R(int code, Dictionary<string, object> json = null) { return new Reply { code = code, json = json ?? new Dictionary<string, object>() }; }
		static Dictionary<string, object> D(params object[] pairs)
		{
			var d = new Dictionary<string, object>();
			for (int i = 0; i + 1 < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1];
			return d;
		}

		// Answers one page from the request text ("json&len"); also usable directly by tests.
		public string HandlePage(string page, string body)
		{
			int cut = body.LastIndexOf('&');
			string json = cut >= 0 ? body.Substring(0, cut) : body;
			var request = ParseJson(json) as Dictionary<string, object> ?? new Dictionary<string, object>();
			Func<Dictionary<string, object>, Reply> handler;
			Reply reply;
			lock (this)
			{
				// The season ends at the first request after its time: the ranking is still as it stood then.
				if (!seasonEnded && seasonSeconds >= 0 && (Now - started).TotalSeconds >= seasonSeconds) { seasonEnded = true; EndSeason(); }
				if (!Pages().TryGetValue(Path.GetFileName(page), out handler)) reply = R(-9999);
				else
				{
					try { reply = handler(request); }
					catch (Exception e) { reply = R(-9999); if (log != null) lock (log) log.WriteLine("error in " + page + ": " + e); }
				}
			}
			string payload = reply.code + "&" + JsonSerializer.Serialize(reply.json, jsonOptions);
			return payload + "&" + payload.Length;
		}

		// ---- static files and bundles ----
		byte[] StaticFile(string path, out string contentType)
		{
			contentType = "text/plain; charset=utf-8";
			string full = SafePath(path);
			if (path == "server_condition.txt") return Encoding.UTF8.GetBytes(serverCondition ? "true" : "false");
			if (path == "version.txt")
				return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { { "version", version } }));
			var parts = path.Split('/');
			if (parts.Length == 2 && (parts[0].Equals("android_d", StringComparison.OrdinalIgnoreCase) || parts[0].Equals("android", StringComparison.OrdinalIgnoreCase)))
			{
				contentType = "application/octet-stream";
				return Bundle(parts[1].ToLowerInvariant());
			}
			if (full != null && File.Exists(full)) { contentType = "application/octet-stream"; return File.ReadAllBytes(full); }
			return null;
		}

		string SafePath(string path)
		{
			if (assetsPath == null || path.Length == 0) return null;
			string root = Path.GetFullPath(assetsPath), full = Path.GetFullPath(Path.Combine(root, path));
			if (!full.StartsWith(root + Path.DirectorySeparatorChar)) return null;
			// Names are matched without regard to case (banner/English/ finds banner/english/).
			string found = root;
			foreach (var part in Path.GetRelativePath(root, full).Split(Path.DirectorySeparatorChar))
			{
				if (!Directory.Exists(found)) return full;
				found = Directory.EnumerateFileSystemEntries(found).FirstOrDefault(e => Path.GetFileName(e).Equals(part, StringComparison.OrdinalIgnoreCase)) ?? Path.Combine(found, part);
			}
			return found;
		}

		// One bundle per top-level folder of assets/ (except banner), named after it in lower case.
		public IEnumerable<KeyValuePair<string, string>> BundleFolders()
		{
			if (assetsPath == null || !Directory.Exists(assetsPath)) yield break;
			foreach (var dir in Directory.GetDirectories(assetsPath).OrderBy(d => d, StringComparer.Ordinal))
			{
				string name = Path.GetFileName(dir);
				if (name.StartsWith(".") || name.Equals("banner", StringComparison.OrdinalIgnoreCase)) continue;
				yield return new KeyValuePair<string, string>(name.ToLowerInvariant(), dir);
			}
		}

		// "android" is the manifest bundle: a zip holding manifest.txt with one bundle name a line.
		byte[] Bundle(string name)
		{
			var folders = BundleFolders().ToList();
			using (var memory = new MemoryStream())
			{
				using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
				{
					if (name == "android")
					{
						using (var writer = new StreamWriter(zip.CreateEntry("manifest.txt").Open(), new UTF8Encoding(false)))
							foreach (var f in folders) writer.Write(f.Key + " " + FolderHash(f.Value) + "\n");
					}
					else
					{
						var folder = folders.FirstOrDefault(f => f.Key == name);
						if (folder.Value == null) return null;
						foreach (var file in Directory.GetFiles(folder.Value, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
							zip.CreateEntryFromFile(file, Path.GetRelativePath(folder.Value, file).Replace('\\', '/'));
					}
				}
				return memory.ToArray();
			}
		}

		// 32 hex digits from the folder's file names, sizes and times, so a changed folder is downloaded again.
		static string FolderHash(string folder)
		{
			var text = new StringBuilder();
			foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				var info = new FileInfo(file);
				text.Append(Path.GetRelativePath(folder, file)).Append('|').Append(info.Length).Append('|').Append(info.LastWriteTimeUtc.Ticks).Append('\n');
			}
			using (var md5 = System.Security.Cryptography.MD5.Create())
				return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())).Select(b => b.ToString("x2")));
		}

		static string FindAssets()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "assets");
					if (Directory.Exists(candidate)) return candidate;
				}
			return Path.Combine(Directory.GetCurrentDirectory(), "assets");
		}

		// ---- JSON ----
		public static object ParseJson(string text)
		{
			try { using (var doc = JsonDocument.Parse(text)) return Convert(doc.RootElement); }
			catch (JsonException) { return null; }
		}
		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
			case JsonValueKind.Array: return e.EnumerateArray().Select(Convert).ToList();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long l; return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
		// Numbers may come as numbers or as strings ("(s)" in PROTOCOL.md); booleans as true/false or 1/0.
		static int Int(Dictionary<string, object> d, string key, int fallback = 0)
		{
			object v;
			if (d == null || !d.TryGetValue(key, out v) || v == null) return fallback;
			if (v is long) return (int)(long)v;
			if (v is double) return (int)(double)v;
			if (v is bool) return (bool)v ? 1 : 0;
			int i;
			return int.TryParse(v.ToString(), out i) ? i : fallback;
		}
		static string Str(Dictionary<string, object> d, string key)
		{
			object v;
			return d != null && d.TryGetValue(key, out v) && v != null ? v.ToString() : null;
		}
		static List<object> List(Dictionary<string, object> d, string key)
		{
			object v;
			return d != null && d.TryGetValue(key, out v) ? v as List<object> ?? new List<object>() : new List<object>();
		}
		static int ToInt(object v) { int i; return v != null && int.TryParse(v.ToString(), out i) ? i : 0; }
		string Time(DateTime t) { return t.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture); }
		static int Seconds(TimeSpan t) { return Math.Max(0, (int)Math.Ceiling(t.TotalSeconds)); }
	}
}

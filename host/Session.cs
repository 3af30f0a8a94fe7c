// The host's session: sets up the engine stand-in like the Unity player would for this game, and
// runs the typed commands a person plays with (show, tap, type, swipe, wait, back, quit).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Settings read from the command line; fields not given keep the defaults below.
	/// </summary>
	public class Options
	{
		public string server;              // --server URL (else the stand-in starts in-process)
		public string data = Path.Combine(Path.GetTempPath(), "game-host");   // --data DIR: persistentDataPath
		public string googleAccount;       // --google ID: the Google Play sign-in account
		public string facebookAccount;     // --facebook ID: the Facebook account
		public string[] friends = new string[0];   // --friends ID,ID: Facebook friend ids
		public string version = "1.0.0";   // --version X: Application.version
		public string device = "host-device";      // --device ID
		public string assets;              // --assets DIR for the in-process server
		public string pushToken = "host-push-token";   // --push-token T: the Firebase registration token ("" = none)

		public static Options Parse(string[] args)
		{
			var o = new Options();
			// Arguments are read in flag-value pairs, and a flag with no value after it is never
			// read: in "--data d --version", "--version" is skipped and the version stays "1.0.0".
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				var v = args[i + 1];
				switch (args[i])
				{
					case "--server": o.server = v; break;
					case "--data": o.data = v; break;
					case "--google": o.googleAccount = v; break;
					case "--facebook": o.facebookAccount = v; break;
					// Empty entries are dropped, so "a,,b" gives two friend ids.
					case "--friends": o.friends = v.Split(',', StringSplitOptions.RemoveEmptyEntries); break;
					case "--version": o.version = v; break;
					case "--device": o.device = v; break;
					case "--assets": o.assets = v; break;
					case "--push-token": o.pushToken = v; break;
					default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return o;
		}
	}

	public class Session : IDisposable
	{
		public readonly Options options;
		public readonly GameServer.StandInServer server;   // the in-process server, null with --server
		public string serverAddress { get; }

		public Session(Options options, bool virtualClock)
		{
			this.options = options;
			if (options.server == null)
			{
				server = new GameServer.StandInServer();
				server.assetsPath = Scenes.AssetsFolder(options);
				server.Start();
				serverAddress = server.Address;
			}
			else
				serverAddress = options.server.EndsWith("/") ? options.server : options.server + "/";

			// Both resets run before this session's settings are written, so a second session in
			// the same process starts from the game's fresh state; on the first session
			// GameStatics.Reset only records that a session ran.
			EngineHost.Reset();
			GameStatics.Reset();
			EngineHost.virtualClock = virtualClock;
			Directory.CreateDirectory(options.data);
			EngineHost.persistentDataPath = options.data;
			EngineHost.version = options.version;
			EngineHost.deviceId = options.device;
			StandIns.SignIn(options);
			Store.Register();
			Scenes.Register(this);
		}

		/// <summary>
		/// Call after the constructor, which registers the scenes that loading needs.
		/// </summary>
		public void Start() => EngineHost.LoadScene("SplashScene");

		public bool quit => EngineHost.isQuitting;

		/// <summary>Runs one typed command and answers what the player sees.</summary>
		public string Execute(string line)
		{
			// A null or blank line gives an empty answer; repeated spaces count as one separator.
			var words = (line ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			try
			{
				switch (words[0])
				{
					case "show": return Show();
					// All words after "tap" form the name, rejoined with single spaces. A case
					// whose guard fails, such as "tap" alone, leaves the switch and gets the usage
					// error.
					case "tap" when words.Length >= 2: return Tap(string.Join(" ", words.Skip(1)));
					case "type" when words.Length >= 3: return Type(words[1], string.Join(" ", words.Skip(2)));
					// Needs exactly four integers. A word such as "x" makes int.Parse throw
					// FormatException, which is caught and answered with the usage error.
					case "swipe" when words.Length == 5: return Swipe(words.Skip(1).Select(int.Parse).ToArray());
					case "wait" when words.Length == 2:
						// Invariant culture, so "0.5" is read the same under any locale.
						EngineHost.RunFor(float.Parse(words[1], CultureInfo.InvariantCulture));
						return "ok";
					// One frame runs after the key, so the game has handled Escape before the
					// answer is built.
					case "back": EngineHost.KeyDown(KeyCode.Escape); EngineHost.RunFrame(); return "ok";
					case "quit": Application.Quit(); EngineHost.RunFrame(); return "bye";
				}
			}
			catch (FormatException)
			{
			}
			return "error: unknown command '" + line.Trim() + "' (show, tap NAME, type NAME TEXT, swipe C1 R1 C2 R2, wait SECONDS, back, quit)";
		}

		/// <summary>The active object called name, or a path ending in name ("Parent/Child"); null with an error when none or several.</summary>
		public GameObject Find(string name, out string error)
		{
			// Matches either the full path or a suffix beginning after a slash: "Panel/OK" matches
			// "Root/Panel/OK" but not "Root/XPanel/OK".
			var found = EngineHost.AllObjects(false).Where(g => PathOf(g) == name || PathOf(g).EndsWith("/" + name)).ToList();
			error = found.Count == 0 ? "error: no active object '" + name + "'"
				: found.Count > 1 ? "error: " + found.Count + " objects are called '" + name + "': " + string.Join(", ", found.Take(4).Select(PathOf)) : null;
			return error == null ? found[0] : null;
		}

		/// <summary>
		/// Builds the path from the root down by recursing on the parent.
		/// </summary>
		static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

		string Tap(string name)
		{
			var go = Find(name, out var error);
			if (go == null)
				return error;
			UICamera.Click(go);
			EngineHost.RunFrame();
			return "tapped " + PathOf(go);
		}

		string Type(string name, string text)
		{
			var go = Find(name, out var error);
			var input = go == null ? null : go.GetComponent<UIInput>();
			// The error is null when the object exists but has no UIInput, and then the second
			// message is used.
			if (input == null)
				return error ?? "error: '" + name + "' is no input field";
			input.value = text;
			EngineHost.RunFrame();
			return "typed into " + PathOf(go);
		}

		string Swipe(int[] c)
		{
			var error = Scenes.Swipe(new BoardCoordinate(c[0], c[1]), new BoardCoordinate(c[2], c[3]));
			// Scenes.Swipe gives null on success, otherwise an error text.
			return error ?? "swiped " + string.Join(" ", c);
		}

		/// <summary>The active scene, popups, labels, buttons and the board.</summary>
		public string Show()
		{
			var all = EngineHost.AllObjects(false).ToList();
			var sb = new StringBuilder("scene: " + EngineHost.activeScene + "\n");
			var popups = all.Where(g => g.GetComponent<UIPopupBase>() != null).Select(PathOf).ToList();
			sb.Append("popups: " + (popups.Count == 0 ? "-" : string.Join(", ", popups)) + "\n");
			foreach (var g in all)
			{
				var label = g.GetComponent<UILabel>();
				// Newlines are escaped so each label stays on one output line.
				if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
					sb.Append("label " + PathOf(g) + ": " + label.text.Replace("\n", "\\n") + "\n");
				var input = g.GetComponent<UIInput>();
				if (input != null)
					sb.Append("input " + PathOf(g) + ": " + input.value + "\n");
				var toggle = g.GetComponent<UIToggle>();
				if (toggle != null)
					sb.Append("toggle " + PathOf(g) + ": " + (toggle.value ? "on" : "off") + "\n");
			}
			// An object counts as a button when it has UIButton or UIEventTrigger, or any
			// MonoBehaviour with an instance OnClick method, public or not.
			var buttons = all.Where(g => g.GetComponent<UIButton>() != null || g.GetComponent<UIEventTrigger>() != null
				|| g.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null))
				.Select(PathOf).ToList();
			sb.Append("buttons: " + (buttons.Count == 0 ? "-" : string.Join(", ", buttons)) + "\n");
			sb.Append(Scenes.ShowBoard());
			// Drops the newline left after the last section.
			return sb.ToString().TrimEnd('\n');
		}

		public void Dispose()
		{
			// With --server there is no in-process server, so nothing is stopped.
			server?.Stop();
		}
	}
}

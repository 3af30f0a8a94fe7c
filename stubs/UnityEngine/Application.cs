// Stand-in for the Unity engine's Application, SystemInfo, Screen, PlayerPrefs (a JSON file under
// Application.persistentDataPath), QualitySettings and the related enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Only Exception is defined; Unity's LogType also has Error, Assert, Warning and Log, at 0 to
	/// 3.
	/// </summary>
	public enum LogType { Exception = 4 }
	public enum SystemLanguage { English = 10, Indonesian = 20, Korean = 23, Portuguese = 28, Spanish = 34, Thai = 36 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			try { logMessageReceived?.Invoke(condition, stackTrace, type); }
			catch (Exception e) { Console.Error.WriteLine(e); }
		}
		internal static void ResetEvents() { logMessageReceived = null; }

		static string s_Persistent;
		public static string persistentDataPath
		{
			get
			{
				if (s_Persistent == null) s_Persistent = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
				Directory.CreateDirectory(s_Persistent);
				return s_Persistent;
			}
			set { s_Persistent = value; PlayerPrefs.Unload(); }
		}
		public static string dataPath { get; } = AppContext.BaseDirectory;
		public static string version { get; set; } = "1.0.0";
		public static bool isPlaying => true;
		/// <summary>
		/// This is always English, where Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { EngineHost.RequestQuit(); }
		/// <summary>
		/// Prints the URL to the console instead of opening it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); Console.Out.Flush(); }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
		public static string deviceModel { get; } = "StandIn Phone";
		public static string deviceName { get; } = "standin";
		public static string operatingSystem { get; } = "Android OS 7.0 / API-24";
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; } = 720;
		public static int height { get; } = 1280;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	/// <summary>Kept in persistentDataPath/playerprefs.json: a JSON object of key -> int or string; written on each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Data;
		static readonly object s_Lock = new object();
		static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
		internal static void Unload() { lock (s_Lock) s_Data = null; }

		static Dictionary<string, object> Data
		{
			get
			{
				if (s_Data != null) return s_Data;
				s_Data = new Dictionary<string, object>();
				try
				{
					if (File.Exists(FilePath))
						using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
							foreach (var p in doc.RootElement.EnumerateObject())
							{
								if (p.Value.ValueKind == JsonValueKind.String) s_Data[p.Name] = p.Value.GetString();
								else if (p.Value.ValueKind == JsonValueKind.Number) s_Data[p.Name] = p.Value.GetInt32();
							}
				}
				catch (Exception e) { Console.Error.WriteLine("PlayerPrefs: " + e.Message); }
				return s_Data;
			}
		}
		/// <summary>
		/// Writes the file on every set, where Unity keeps changes in memory until Save or quit.
		/// </summary>
		static void Put(string key, object value) { lock (s_Lock) { Data[key] = value; Write(); } }
		static void Write()
		{
			var sb = new System.Text.StringBuilder("{");
			bool first = true;
			foreach (var kv in Data)
			{
				if (!first) sb.Append(','); first = false;
				sb.Append(JsonSerializer.Serialize(kv.Key)).Append(':');
				if (kv.Value is int i) sb.Append(i);
				else sb.Append(JsonSerializer.Serialize((string)kv.Value));
			}
			sb.Append('}');
			File.WriteAllText(FilePath, sb.ToString());
		}

		public static void SetInt(string key, int value) => Put(key, value);
		public static void SetString(string key, string value) => Put(key, value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) { lock (s_Lock) return Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) { lock (s_Lock) return Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { lock (s_Lock) return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (s_Lock) { if (Data.Remove(key)) Write(); } }
		public static void DeleteAll() { lock (s_Lock) { Data.Clear(); Write(); } }
		public static void Save() { lock (s_Lock) Write(); }
	}
}

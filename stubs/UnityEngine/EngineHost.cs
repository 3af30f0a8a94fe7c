// Stand-in only (no such class in the Unity engine): how the host and the tests drive the engine stand-in.
//
//   static void Reset()                                   - clears all state: objects, scene, scene/prefab registrations,
//                                                           time, input, coroutines, Invoke, loaded bundles, PlayerPrefs
//                                                           cache, event subscribers, Java stand-ins, Social.Active; keeps
//                                                           virtualClock and the Application/SystemInfo/Screen settings
//   static void RegisterScene(string name, Action build)  - build creates the scene's objects (messages wait until it returns)
//   static void RegisterPrefab(string assetPath, Func<GameObject> build)
//                                                         - the prefab asset for a path ("Folder/Name", ".prefab" and a
//                                                           leading "Assets/" optional, case-insensitive); objects made
//                                                           inside build are assets: no messages, not in the scene
//   static GameObject LoadPrefab(string assetPath)        - the prefab asset for a path (built once), null if none
//   static string persistentDataPath { get; set; }        - Application.persistentDataPath (PlayerPrefs file lives there)
//   static string version { get; set; }                   - Application.version
//   static string deviceId { get; set; }                  - SystemInfo.deviceUniqueIdentifier
//   static bool virtualClock { get; set; }                - true: RunFrame advances time by dt without sleeping, except
//                                                           that a frame waits (up to dt, in real time) for pending WWWs
//   static bool isQuitting { get; }                       - Application.Quit was called (OnApplicationQuit has been sent)
//   static bool LoadScene(string name)                    - switches scene now (false if no builder is registered)
//   static void RunFrame(float dt = 1/30f)                - one frame: input, Start, Update, Invoke, coroutines, LateUpdate,
//                                                           then destroys and a requested scene switch (real clock: sleeps
//                                                           until dt has passed since the last frame)
//   static void RunFor(float seconds, float dt = 1/30f)   - frames until that much unscaled time has passed
//   static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 1/30f) - frames until condition (true) or timeout
//   static void KeyDown(KeyCode key)                      - Input.GetKeyDown(key) is true for the next frame
//   static Vector2 WorldToScreen(Vector3 world)           - through Camera.main (or the fixed mapping without a camera)
//   static void SendApplicationPause(bool paused)         - the message, to active objects
// Camera.main is the first enabled Camera on an active object tagged "MainCamera".
//   static IEnumerable<GameObject> AllObjects(bool includeInactive = true) - live scene objects (not prefab assets),
//                                                           depth-first in hierarchy order
//   static string activeScene { get; }
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Stopwatch s_FrameClock = Stopwatch.StartNew();
		static double s_LastFrame;
		static bool s_QuitRequested, s_QuitSent;

		public static void Reset()
		{
			foreach (var r in Engine.Roots(true).ToList()) { r.m_Destroyed = true; foreach (var g in r.SelfAndDescendants(true)) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; } }
			foreach (var s in Engine.scriptables) s.m_Destroyed = true;
			foreach (var b in AssetBundle.s_Loaded) b.m_Destroyed = true;
			AssetBundle.s_Loaded.Clear();
			Engine.Reset();
			Engine.sceneBuilders.Clear(); Engine.prefabBuilders.Clear(); Engine.prefabCache.Clear();
			Time.Reset(); Input.Reset(); PlayerPrefs.Unload();
			Application.ResetEvents(); SceneManagement.SceneManager.ResetEvents();
			AndroidJavaClass.ClearStandIns(); Social.Reset();
			s_QuitRequested = s_QuitSent = false;
			s_LastFrame = s_FrameClock.Elapsed.TotalSeconds;
		}

		public static void RegisterScene(string name, Action build) => Engine.sceneBuilders[name] = build;
		public static void RegisterPrefab(string assetPath, Func<GameObject> build) => Engine.prefabBuilders[Key(assetPath)] = build;
		static string Key(string p)
		{
			p = (p ?? "").Replace('\\', '/').Trim('/');
			if (p.StartsWith("assets/", StringComparison.OrdinalIgnoreCase)) p = p.Substring(7);
			if (p.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)) p = p.Substring(0, p.Length - 7);
			return p;
		}
		/// <summary>The prefab for a path; a path inside a bundle folder also matches a registration that adds folders in front.</summary>
		public static GameObject LoadPrefab(string assetPath)
		{
			var k = Key(assetPath);
			if (!Engine.prefabBuilders.ContainsKey(k))
			{
				var alt = Engine.prefabBuilders.Keys.Where(x => x.EndsWith("/" + k, StringComparison.OrdinalIgnoreCase) || k.EndsWith("/" + x, StringComparison.OrdinalIgnoreCase)).ToList();
				if (alt.Count != 1) return null;
				k = alt[0];
			}
			return Engine.Prefab(k);
		}

		public static string persistentDataPath { get => Application.persistentDataPath; set => Application.persistentDataPath = value; }
		public static string version { get => Application.version; set => Application.version = value; }
		public static string deviceId { get => SystemInfo.deviceUniqueIdentifier; set => SystemInfo.deviceUniqueIdentifier = value; }
		public static bool virtualClock { get; set; }
		public static bool isQuitting => s_QuitRequested;
		public static string activeScene => SceneManagement.SceneManager.s_Active;

		internal static void RequestQuit() => s_QuitRequested = true;

		public static bool LoadScene(string name)
		{
			Engine.pendingScene = null;
			bool ok = Engine.SwitchScene(name);
			return ok;
		}

		public static void RunFrame(float dt = 1f / 30f)
		{
			if (s_QuitSent) return;
			float step;
			if (virtualClock)
			{
				WaitForRequests(dt);
				step = dt;
			}
			else
			{
				double target = s_LastFrame + dt, now = s_FrameClock.Elapsed.TotalSeconds;
				if (now < target) { Thread.Sleep(TimeSpan.FromSeconds(target - now)); now = s_FrameClock.Elapsed.TotalSeconds; }
				step = (float)Math.Min(now - s_LastFrame, Time.maximumDeltaTime);
			}
			s_LastFrame = s_FrameClock.Elapsed.TotalSeconds;
			Time.Advance(step);
			Time.s_Frame++;
			Input.BeginFrame();
			Engine.Frame();
			if (s_QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				Broadcast("OnApplicationQuit", null);
			}
		}

		static void WaitForRequests(float dt)
		{
			Task[] tasks;
			lock (Engine.pendingWww) tasks = Engine.pendingWww.Where(w => !w.isDone && w.m_Task != null).Select(w => w.m_Task).ToArray();
			if (tasks.Length == 0) return;
			try { Task.WaitAll(tasks, TimeSpan.FromSeconds(dt)); } catch { }
		}

		public static void RunFor(float seconds, float dt = 1f / 30f)
		{
			float end = Time.unscaledTime + seconds;
			while (Time.unscaledTime < end - 1e-5f && !s_QuitSent) RunFrame(dt);
		}
		public static bool RunUntil(Func<bool> condition, float maxSeconds, float dt = 1f / 30f)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!condition())
			{
				if (Time.unscaledTime >= end || s_QuitSent) return false;
				RunFrame(dt);
			}
			return true;
		}

		public static void KeyDown(KeyCode key) => Input.s_Queue.Enqueue(key);
		public static Vector2 WorldToScreen(Vector3 world)
		{
			var cam = Camera.main;
			if (cam != null) return cam.WorldToScreenPoint(world);
			float k = Screen.height / 12.8f;
			return new Vector2(world.x * k + Screen.width / 2f, world.y * k + Screen.height / 2f);
		}

		public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
		static void Broadcast(string message, object arg)
		{
			foreach (var g in Engine.AllGameObjects(false).ToList())
				foreach (var c in g.m_Components.OfType<MonoBehaviour>().ToList())
					if (!c.m_Destroyed && c.m_Awoken)
					{
						if (arg == null) Engine.Call(c, message); else Engine.Call1(c, message, arg);
					}
		}

		public static IEnumerable<GameObject> AllObjects(bool includeInactive = true) => Engine.AllGameObjects(includeInactive).ToList();
	}
}

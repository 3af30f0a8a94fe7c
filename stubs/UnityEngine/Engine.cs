// Stand-in for the Unity engine's player loop (internal): object registry, message dispatch by reflection,
// activation (Awake/OnEnable/OnDisable), destruction, coroutines, Invoke, the frame loop and scene switches.
// The host drives it through EngineHost (EngineHost.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static int suspend;        // > 0 while a scene builder runs or a copy is made: messages wait
		internal static int buildingAsset;  // > 0 while a prefab builder runs: objects made are assets (no messages, not in the scene)
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static readonly List<WWW> pendingWww = new List<WWW>();
		internal static string pendingScene;

		internal class InvokeEntry { public MonoBehaviour target; public string method; public float at; }

		internal static void Reset()
		{
			roots.Clear(); scriptables.Clear(); pendingDestroys.Clear();
			coroutines.Clear(); invokes.Clear();
			lock (pendingWww) pendingWww.Clear();
			pendingScene = null; suspend = 0; buildingAsset = 0;
		}

		// ---- registry ----
		internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
		internal static void RemoveRoot(GameObject g) => roots.Remove(g);
		internal static IEnumerable<GameObject> Roots(bool includeAssets) => roots.Where(r => !r.m_Destroyed && (includeAssets || !r.m_IsAsset)).ToList();
		internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive, bool includeAssets = false) =>
			Roots(includeAssets).SelectMany(r => r.SelfAndDescendants(includeInactive)).Where(g => !g.m_Destroyed);
		internal static IEnumerable<Object> FindObjects(Type type, bool all)
		{
			foreach (var g in AllGameObjects(all, all))
			{
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.m_Components.ToArray()) if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
			foreach (var s in scriptables.ToArray()) if (!s.m_Destroyed && type.IsInstanceOfType(s)) yield return s;
		}

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			lock (s_types)
			{
				if (s_types.TryGetValue(name, out var t)) return t;
				foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
				{
					try { t = a.GetTypes().FirstOrDefault(x => x.Name == name || x.FullName == name); } catch { }
					if (t != null) break;
				}
				return s_types[name] = t;
			}
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();
		/// <summary>Finds an instance method by name with argCount parameters (-1: 0 or 1), any visibility, up the type chain.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			lock (s_methods)
			{
				if (s_methods.TryGetValue(key, out var m)) return m;
				for (var t = type; t != null && m == null; t = t.BaseType)
					foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == name && !x.IsGenericMethodDefinition && (argCount < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == argCount)) { m = x; break; }
				return s_methods[key] = m;
			}
		}

		internal static void LogError(string msg) => Console.Error.WriteLine(msg);
		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Error.WriteLine(e.ToString());
			Application.RaiseLog(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try
			{
				var r = m.Invoke(target, args);
				// Any message that returns an IEnumerator runs as a coroutine here, Awake and
				// Update included; Unity does this for Start and some event messages, but not for
				// Awake or Update.
				if (r is IEnumerator e && target is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
				return r;
			}
			catch (Exception e) { LogException(e); return null; }
		}
		/// <summary>Calls a message with no arguments if the behaviour has it.</summary>
		internal static void Call(MonoBehaviour mb, string name)
		{
			var m = FindMethod(mb.GetType(), name, 0);
			if (m != null) Invoke(mb, m, null);
		}
		internal static void CallPlain(object o, string name)
		{
			var m = FindMethod(o.GetType(), name, 0);
			if (m != null) Invoke(o, m, null);
		}
		internal static bool Call1(MonoBehaviour mb, string name, object arg)
		{
			var m = FindMethod(mb.GetType(), name, 1) ?? FindMethod(mb.GetType(), name, 0);
			if (m == null) return false;
			Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			return true;
		}
		/// <summary>SendMessage to every MonoBehaviour on one object; false when none has the method.</summary>
		internal static bool SendTo(GameObject g, string name, object value)
		{
			bool got = false;
			foreach (var c in g.m_Components.ToArray())
			{
				if (c.m_Destroyed || !(c is MonoBehaviour mb)) continue;
				var m = value == null ? (FindMethod(c.GetType(), name, 0) ?? FindMethod(c.GetType(), name, 1)) : (FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0));
				if (m == null) continue;
				got = true;
				var ps = m.GetParameters();
				Invoke(mb, m, ps.Length == 0 ? null : new[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) });
			}
			return got;
		}

		// ---- activation ----
		internal static void AwakeComponent(Component c)
		{
			if (suspend > 0 || !(c is MonoBehaviour mb) || mb.m_Destroyed || mb.gameObject.m_IsAsset) return;
			if (!mb.gameObject.activeInHierarchy) return;
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) { mb.m_EnableCalled = true; Call(mb, "OnEnable"); }
		}
		/// <summary>Awake (first time) and OnEnable for every component under g that is active now.</summary>
		internal static void Awaken(GameObject g)
		{
			if (suspend > 0 || g.m_IsAsset || !g.activeInHierarchy) return;
			foreach (var o in g.SelfAndDescendants(false).ToList())
			{
				foreach (var c in o.m_Components.ToArray()) AwakeComponent(c);
			}
		}
		/// <summary>OnDisable for the enabled components of objects that were active, and stops their coroutines.</summary>
		internal static void Deactivate(GameObject g) => Deactivate(g.SelfAndDescendants(false).ToList());
		internal static void Deactivate(List<GameObject> objects)
		{
			foreach (var o in objects)
				foreach (var c in o.m_Components.ToArray())
					if (c is MonoBehaviour mb)
					{
						StopCoroutines(mb, x => true);
						if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
					}
		}
		internal static void ActiveChanged(GameObject g, bool wasActive)
		{
			if (g.m_IsAsset) return;
			bool now = g.activeInHierarchy;
			if (now && !wasActive) Awaken(g);
			else if (!now && wasActive) Deactivate(g);
		}

		// ---- destruction ----
		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy && !g.m_IsAsset) Deactivate(g);
				var all = g.SelfAndDescendants(true).ToList();
				foreach (var o in all)
					foreach (var c in o.m_Components.ToArray())
						if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, "OnDestroy");
				foreach (var o in all)
				{
					foreach (var c in o.m_Components) { c.m_Destroyed = true; if (c is MonoBehaviour mb) Forget(mb); }
					o.m_Destroyed = true;
				}
				var t = g.transform;
				if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else roots.Remove(g);
				return;
			}
			// Destroying a Transform destroys its whole GameObject here, whereas Unity refuses to
			// destroy a Transform and logs an error.
			if (obj is Transform tr) { DestroyNow(tr.gameObject); return; }
			if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
					if (mb.m_Awoken) Call(mb, "OnDestroy");
					Forget(mb);
				}
				comp.m_Destroyed = true;
				comp.m_GameObject?.m_Components.Remove(comp);
				return;
			}
			if (obj is ScriptableObject so)
			{
				CallPlain(so, "OnDisable"); CallPlain(so, "OnDestroy");
				scriptables.Remove(so);
			}
			obj.m_Destroyed = true;
		}
		static void Forget(MonoBehaviour mb)
		{
			StopCoroutines(mb, x => true);
			invokes.RemoveAll(i => i.target == (object)mb);
		}

		// ---- coroutines ----
		static readonly object NextFrame = new object();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { m_Owner = owner, m_Root = routine };
			c.m_Stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray())
				if (c.m_Owner == (object)owner && !c.m_Done && which(c)) { c.m_Done = true; coroutines.Remove(c); }
		}
		static void Finish(Coroutine c)
		{
			c.m_Done = true; c.m_Stack.Clear(); coroutines.Remove(c);
			foreach (var parent in coroutines.ToArray())
				if (parent.m_Wait == (object)c && !parent.m_Done) Step(parent);
		}

		/// <summary>Runs a coroutine until its next real wait.</summary>
		static void Step(Coroutine c)
		{
			c.m_Wait = null;
			c.m_WaitFrame = Time.frameCount;
			while (!c.m_Done)
			{
				if (c.m_Stack.Count == 0) { Finish(c); return; }
				var top = c.m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); Finish(c); return; }
				if (c.m_Done) return; // stopped from inside
				if (!moved) { c.m_Stack.Pop(); continue; }
				var y = top.Current;
				switch (y)
				{
					case WaitForSeconds w: c.m_Wait = w; c.m_WaitUntil = Time.time + w.m_Seconds; return;
					case CustomYieldInstruction cy:
						bool keep;
						try { keep = cy.keepWaiting; } catch (Exception e) { LogException(e); Finish(c); return; }
						if (!keep) continue;
						c.m_Wait = cy; return;
					case Coroutine child: if (child.m_Done) continue; c.m_Wait = child; return;
					case AsyncOperation op: c.m_Wait = op; return;
					case IEnumerator nested: c.m_Stack.Push(nested); continue;
					default: c.m_Wait = NextFrame; return;
				}
			}
		}
		static bool Ready(Coroutine c)
		{
			var w = c.m_Wait;
			if (Time.frameCount <= c.m_WaitFrame) return false;
			switch (w)
			{
				case null: return true;
				case WaitForSeconds _: return Time.time >= c.m_WaitUntil;
				case CustomYieldInstruction cy:
					try { return !cy.keepWaiting; } catch (Exception e) { LogException(e); Finish(c); return false; }
				case Coroutine child: return child.m_Done;
				case AsyncOperation op: return op.isDone;
			}
			if (w == NextFrame) return true;
			return false;
		}
		static void ResumeCoroutines()
		{
			foreach (var c in coroutines.ToArray())
				if (!c.m_Done && Ready(c) && !c.m_Done) Step(c);
		}

		// ---- frame ----
		static List<MonoBehaviour> LiveBehaviours() =>
			AllGameObjects(false).SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToList();
		static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Enabled && mb.m_EnableCalled && mb.gameObject.activeInHierarchy;

		internal static void Frame()
		{
			var list = LiveBehaviours();
			foreach (var mb in list)
				if (!mb.m_Started && Runs(mb)) { mb.m_Started = true; Call(mb, "Start"); }
			foreach (var mb in list)
				if (mb.m_Started && Runs(mb)) Call(mb, "Update");
			foreach (var inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || Time.time < inv.at) continue;
				invokes.Remove(inv);
				if (!inv.target.m_Destroyed)
				{
					var m = FindMethod(inv.target.GetType(), inv.method, 0);
					if (m == null) LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
					else Invoke(inv.target, m, null);
				}
			}
			ResumeCoroutines();
			foreach (var mb in LiveBehaviours())
				if (mb.m_Started && Runs(mb)) Call(mb, "LateUpdate");
			EndOfFrameWork();
		}

		internal static void EndOfFrameWork()
		{
			for (int guard = 0; pendingDestroys.Count > 0 && guard < 100; guard++)
			{
				var batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (var o in batch) DestroyNow(o);
			}
			if (pendingScene != null)
			{
				var s = pendingScene;
				pendingScene = null;
				SwitchScene(s);
			}
		}

		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>(StringComparer.Ordinal);
		internal static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

		internal static bool SwitchScene(string name)
		{
			if (!sceneBuilders.TryGetValue(name, out var builder))
			{
				LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			foreach (var r in Roots(false).ToList())
				if (!r.m_DontDestroy) DestroyNow(r);
			SceneManagement.SceneManager.s_Active = name;
			suspend++;
			try { builder(); }
			catch (Exception e) { LogException(e); }
			finally { suspend--; }
			foreach (var r in Roots(false).ToList()) Awaken(r);
			SceneManagement.SceneManager.RaiseLoaded(name);
			return true;
		}

		/// <summary>The prefab asset built by the host's builder for an asset path (cached; null if none).</summary>
		internal static GameObject Prefab(string path)
		{
			if (prefabCache.TryGetValue(path, out var g) && g != null) return g;
			if (!prefabBuilders.TryGetValue(path, out var b)) return null;
			buildingAsset++; suspend++;
			try { g = b(); }
			catch (Exception e) { LogException(e); g = null; }
			finally { buildingAsset--; suspend--; }
			prefabCache[path] = g;
			return g;
		}
	}
}

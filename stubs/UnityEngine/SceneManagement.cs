// Stand-in for the Unity engine's UnityEngine.SceneManagement: LoadScene switches at the end of the frame
// to the scene the host registered (EngineHost.RegisterScene); GetActiveScene().name; sceneLoaded.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		readonly string m_Name;
		internal Scene(string name) { m_Name = name; }
		public string name => m_Name ?? "";
		public override bool Equals(object o) => o is Scene s && s.m_Name == m_Name;
		public override int GetHashCode() => (m_Name ?? "").GetHashCode();
	}

	public static class SceneManager
	{
		internal static string s_Active;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void ResetEvents() { sceneLoaded = null; s_Active = null; }
		internal static void RaiseLoaded(string name)
		{
			try { sceneLoaded?.Invoke(new Scene(name), LoadSceneMode.Single); }
			catch (Exception e) { Engine.LogException(e); }
		}

		public static Scene GetActiveScene() => new Scene(s_Active);
		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
	}
}

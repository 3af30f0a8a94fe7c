using System.Collections.Generic;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// The object at a path of names such as "UI Root/Lobby/Button": the first name is found among
	/// the active objects, the rest below it (inactive children too). Null when any name is missing.
	/// </summary>
	public static Transform FindObjectByPath(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;
		string trimmed = path.Trim('/');
		int slash = trimmed.IndexOf('/');
		GameObject root = GameObject.Find(slash < 0 ? trimmed : trimmed.Substring(0, slash));
		if (root == null)
			return null;
		return slash < 0 ? root.transform : root.transform.Find(trimmed.Substring(slash + 1));
	}

	/// <summary>
	/// Goes from 0 to 1 over duration seconds of engine time: one value per MoveNext (the caller
	/// steps once a frame), ending with exactly 1. A duration of 0 or less gives 1 at once.
	/// </summary>
	public static IEnumerator<float> InterpolateTime(float duration)
	{
		float start = Time.time;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			yield return elapsed / duration;
			elapsed = Time.time - start;
		}
		yield return 1f;
	}

	public static T GetJsonNode<T>(Dictionary<string, object> node, string key)
	{
		return MiniJSON.JsonUtil.GetJsonNode<T>(node, key);
	}

	/// <summary>
	/// The node under key when it is there and a T, otherwise defaultValue.
	/// </summary>
	public static T GetJsonNode<T>(Dictionary<string, object> node, string key, T defaultValue)
	{
		object value;
		if (node != null && node.TryGetValue(key, out value) && value is T)
			return (T)value;
		return defaultValue;
	}

	/// <summary>
	/// The Android activity the player runs in; throws AndroidJavaException where there is none.
	/// The caller disposes it.
	/// </summary>
	public static AndroidJavaObject GetCurrentActivity()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}

	/// <summary>
	/// The T in the scene, or a new object named after T holding one. A created object is kept
	/// across scene loads, because callers keep it in static fields (GameServerManager).
	/// </summary>
	public static T FindOrCreateInstance<T>(bool withLog = false) where T : Component
	{
		T instance = Object.FindObjectOfType<T>();
		if (instance != null)
			return instance;

		GameObject holder = new GameObject(typeof(T).Name);
		Object.DontDestroyOnLoad(holder);
		if (withLog)
			Debug.Log("Created an instance of " + typeof(T).Name);
		return holder.AddComponent<T>();
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T temp = a;
		a = b;
		b = temp;
	}
}

// Stand-in replacing NGUI's EventDelegate: a callback (a delegate, or a method of a MonoBehaviour
// found by name through reflection) kept in the List<EventDelegate> of a button, toggle, tween...
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	// Arguments for a method found by name that takes parameters (missing ones get default values).
	public object[] parameters;

	[NonSerialized] Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call)
	{
		mCallback = call;
		target = call == null ? null : call.Target as MonoBehaviour;
		methodName = call == null ? null : call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo method = null;
		for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
			method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
		if (method == null) return false;
		var info = method.GetParameters();
		var args = new object[info.Length];
		for (int i = 0; i < args.Length; ++i)
			args[i] = parameters != null && i < parameters.Length ? parameters[i]
				: info[i].ParameterType.IsValueType ? Activator.CreateInstance(info[i].ParameterType) : null;
		method.Invoke(target, args);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A copy, so callbacks may add or remove delegates of the same list.
		foreach (var del in list.ToArray())
		{
			if (del == null) continue;
			del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var existing = list.Find(d => d != null && d.mCallback == callback);
		if (existing != null) return existing;
		var del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}
}

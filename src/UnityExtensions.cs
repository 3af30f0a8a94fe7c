using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small helpers on engine types. Object placement goes through GameObjectHelper.
/// </summary>
public static class UnityExtensions
{
	/// <summary>
	/// A new empty object under parent, sitting on the parent's origin with no rotation and unit
	/// scale, on the parent's layer.
	/// </summary>
	public static GameObject CreateEmptyChild(string name, Transform parent)
	{
		GameObject child = GameObjectHelper.GetEmptyObject(name);
		child.transform.Init(parent);
		return child;
	}

	/// <summary>
	/// Puts target under parent (on the parent's layer) and resets its local position, rotation and
	/// scale.
	/// </summary>
	public static void Init(this Transform target, Transform parent)
	{
		GameObjectHelper.SetParent(parent, target);
		GameObjectHelper.SetRotationNPostionZero(target);
		GameObjectHelper.SetScaleDefault(target);
	}

	public static T GetOrAddComponent<T>(this GameObject target) where T : Component
	{
		T component = target.GetComponent<T>();
		if (component == null)
			component = target.AddComponent<T>();
		return component;
	}

	public static T GetOrAddComponent<T>(this Component target) where T : Component
	{
		return target.gameObject.GetOrAddComponent<T>();
	}

	/// <summary>
	/// Calls action after delay seconds, as a coroutine of behaviour: it is dropped if the object is
	/// disabled or destroyed first, and the returned Coroutine can be yielded on or stopped.
	/// </summary>
	public static Coroutine Invoke(this MonoBehaviour behaviour, Action action, float delay)
	{
		return behaviour.StartCoroutine(InvokeAfter(action, delay));
	}

	private static IEnumerator InvokeAfter(Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}

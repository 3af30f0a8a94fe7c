/*
 * Spins the object about axis each frame while active. When deactivated, the running enumerator is
 * stopped and the local rotation snaps back to identity.
 */
using System.Collections;
using UnityEngine;

public class RotateHighlighter : Highlighter
{
	IEnumerator coroutine;
	public Vector3 axis = Vector3.forward;
	public float speed = 1f;

	protected override void OnActive(object[] param)
	{
		coroutine = Rotate();
		StartCoroutine(coroutine);
	}

	protected override void OnDeactive()
	{
		StopCoroutine(coroutine);
		coroutine = null;
		transform.localRotation = Quaternion.identity;
	}

	IEnumerator Rotate()
	{
		// The step is fixed from the first frame's deltaTime; speed 1 at 0.02 seconds gives 7.2
		// degrees every later frame.
		float deltaAngle = speed * 360 * Time.deltaTime;
		while(true)
		{
			transform.Rotate(axis,deltaAngle);
			yield return null;
		}
	}
}

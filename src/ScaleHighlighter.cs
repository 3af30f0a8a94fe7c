/*
 * Pulses the object's scale while active by oscillating between roughly 0.9 and 1.1 times the
 * scale captured at activation. The captured scale is restored on deactivate or when the component
 * is disabled.
 */
using System.Collections;
using UnityEngine;

public class ScaleHighlighter : Highlighter
{
	public bool isActive;

	Vector3 oldScale = Vector3.one;

	protected override void OnActive(object[] param)
	{
		oldScale = transform.localScale;
		transform.localScale = oldScale * 1.1f;
		isActive = true;
		StartCoroutine(ActiveAnim());
	}

	/// <summary>
	/// Restores the scale directly, without going through DoEnable, so the base class's active
	/// count is left unchanged.
	/// </summary>
	void OnDisable()
	{
		OnDeactive();
	}

	IEnumerator ActiveAnim ()
	{
		// The scale falls by 0.0166 each frame until it reaches 0.9 or below (0.8838 on the
		// seventh step), then climbs until it reaches 1.1 or above.
		var diff = -0.0166f;
		var scale = 1f;
		while(isActive) {
			scale += diff;
			transform.localScale = oldScale * scale;
			yield return null;
			if ( scale >= 1.1f ) diff = -0.0166f;
			if ( scale <= 0.9f ) diff = 0.0166f;
		}
	}

	protected override void OnDeactive()
	{
		// Only a running pulse has a scale to restore; oldScale is captured when one starts.
		if (!isActive) return;
		transform.localScale = oldScale;
		isActive = false;
	}
}

/*
 * On activate, plays each tweener forward; on deactivate, rewinds each one to its start and
 * disables it.
 */
using UnityEngine;

public class TweenHighlighter : Highlighter
{
	public UITweener[] tweeners;

	protected override void OnActive(object[] param)
	{
		if (tweeners.IsNullOrEmpty()) return;
		foreach(var twn in tweeners) {
			twn.PlayForward();
		}
	}

	protected override void OnDeactive()
	{
		foreach(var twn in tweeners) {
			// Disabling after the rewind keeps the tweener from moving again.
			twn.ResetToBeginning();
			twn.enabled = false;
		}
	}
}

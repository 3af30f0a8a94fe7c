/*
 * Drives every Highlighter found beneath this object by event flag. Highlight switches matching
 * highlighters at once, and HighlightDuring does the same on a timer in a coroutine.
 * DisableAllHighlighters stops pending timers and turns everything off. onCount records the net
 * enables this object has sent to each highlighter so the reset can balance the highlighter's own
 * counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
	List<Highlighter> highlighters;
	/// <summary>
	/// Enables minus disables sent from here, per highlighter, never below zero.
	/// </summary>
	Dictionary<Highlighter, int> onCount = new Dictionary<Highlighter, int>();

	void Awake ()
	{
		FindHighlighters();
	}

	void OnEnable()
	{
		DisableAllHighlighters();
	}

	void FindHighlighters()
	{
		if (highlighters != null) return;
		var list = new List<Highlighter>();
		// Passing true includes inactive children, so highlighters that hide their GameObject
		// while off are still found.
		list.AddRange(GetComponentsInChildren<Highlighter>(true));
		this.highlighters = list;
	}

	public virtual void Highlight(Highlighter.Event evt, bool enable, params object[] param)
	{
		Set(evt, enable, param);
	}

	void Set(Highlighter.Event evt,bool enable,object[] param)
	{
		if (highlighters == null) return;
		// A highlighter matches when any of its flags overlaps evt, so a combined evt reaches
		// highlighters of either flag.
		var found = highlighters.FindAll(highlighter=>{
			return (highlighter.events & evt) != 0;
		});
		foreach( var i in found ) {
			i.DoEnable(enable,param);
			int n;
			onCount.TryGetValue(i, out n);
			onCount[i] = enable ? n + 1 : Mathf.Max(n - 1, 0);
		}
	}

	public virtual void HighlightDuring(Highlighter.Event evt, float startAt, float untilAt, params object[] param)
	{
		if (!this.isActiveAndEnabled) return;
		StartCoroutine(HighlightDuringAux(evt, startAt, untilAt, param));
	}

	public IEnumerator HighlightDuringAux(Highlighter.Event evt, float startAt, float untilAt, object[] param)
	{
		yield return new WaitForSeconds(startAt);
		Set(evt, true, param);
		// untilAt counts from the call, not from startAt; for example, startAt 1 and untilAt 3
		// keeps the highlight on for 2 seconds.
		yield return new WaitForSeconds(untilAt - startAt);
		Set(evt, false, param);
	}

	public virtual void DisableAllHighlighters()
	{
		if (highlighters == null) return;
		StopAllCoroutines();
		foreach ( var i in highlighters ) {
			int n;
			onCount.TryGetValue(i, out n);
			// The do-while sends max(n,1) disables: n of 3 gives three calls, and a highlighter
			// with no record still gets one.
			do { i.DoEnable(false,null); } while (--n > 0);
		}
		onCount.Clear();
	}
}

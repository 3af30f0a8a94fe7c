/*
 * Base class that reference-counts on and off requests. OnActive runs only on the first enable,
 * and OnDeactive runs once the count falls back to zero.
 */
using System;
using UnityEngine;

public abstract class Highlighter : MonoBehaviour
{
	[Flags]
	public enum Event
	{
		UseItems = 1,
		Hint = 2,
		Pickup = 4,
		BeeTarget = 8,
		PetalHit = 16,
		Level = 32,
		Swap = 64,
	}

	[EnumFlags]
	public Event events;

	int activeCount;

	public void DoEnable(bool enable, object[] param)
	{
		if (enable) On(param);
		else Off(param);
	}

	void On(object[] param)
	{
		if (activeCount <= 0)
		{
			activeCount = 0;
			OnActive(param);
		}
		++activeCount;
	}

	void Off(object[] param)
	{
		--activeCount;
		// Extra disables clamp the count at zero and call OnDeactive again each time.
		if (activeCount <= 0)
		{
			OnDeactive();
			activeCount = 0;
		}
	}

	protected abstract void OnActive(object[] param);

	protected abstract void OnDeactive();
}

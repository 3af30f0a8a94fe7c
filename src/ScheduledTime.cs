using UnityEngine;

/// <summary>
/// A moment on the engine clock (Time.time), so board animations and turn limits scheduled with it
/// follow the frames. remainedSeconds is negative once the moment has passed.
/// </summary>
public struct ScheduledTime
{
	private readonly float time;

	private ScheduledTime(float time)
	{
		this.time = time;
	}

	public static ScheduledTime now
	{
		get { return new ScheduledTime(Time.time); }
	}

	public static ScheduledTime After(float seconds)
	{
		return new ScheduledTime(Time.time + seconds);
	}

	public float remainedSeconds
	{
		get { return time - Time.time; }
	}

	/// <summary>
	/// The moment the given seconds earlier (TouchInput: the hint shows before the turn ends).
	/// </summary>
	public static ScheduledTime operator -(ScheduledTime scheduled, float seconds)
	{
		return new ScheduledTime(scheduled.time - seconds);
	}
}

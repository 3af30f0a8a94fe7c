/*
 * Keeps an offset between the client and server clocks, so assigning server time to now makes
 * later reads of now follow server time. Countdown is a coroutine that reports the remaining time
 * once a second and ends with a final zero tick.
 */
using System;
using System.Collections;

using UnityEngine;

public class ServerClock : SingletonWithoutMono<ServerClock>
{
    // adjustment + client now = server now
    private TimeSpan adjustment = new TimeSpan(0);
  
    private static DateTime clientNow
    {
        get
        {
            return DateTime.Now;
        }
    }

    public DateTime now
    {
        get
        {
            return clientNow + adjustment;
        }

        set
        {
            adjustment = value - clientNow;
        }
    }

    /// <summary>
    /// By default this measures against the client clock; only with isServer set does it use the
    /// adjusted server time.
    /// </summary>
    public TimeSpan TimeTo(DateTime target, bool isServer = false)
    {
        if (isServer == true)
        {
            return target - now;
        }
        else
        {
            return target - DateTime.Now;
        }
    }

    public DateTime After(TimeSpan duration)
    {
        return now + duration;
    }

    /// <summary>
    /// onTick must not be null. For example, a target 2.5 s away ticks at about 2.5, 1.5 and 0.5 s,
    /// then once with zero. A target already past gets only the zero tick.
    /// </summary>
    public IEnumerator Countdown(DateTime target, Action<TimeSpan> onTick)
    {
        TimeSpan remainedTimes = TimeTo(target);

        while (remainedTimes > TimeSpan.Zero)
        {
            onTick(remainedTimes);

            yield return WaitASecond;

            remainedTimes = TimeTo(target);
        }

        onTick(TimeSpan.Zero);
    }

    public IEnumerator Countdown(DateTime target)
    {
        return Countdown(target, (TimeSpan remainedTime) => { });
    }
   
    private static readonly YieldInstruction WaitASecond = new WaitForSeconds(1);
}

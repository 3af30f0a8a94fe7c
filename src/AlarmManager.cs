/*
 * Runs a callback once the wall clock reaches a given time: SetAlarmAfterTime turns a delay into
 * an absolute time, and the Alarm coroutine polls DateTime.Now until that time has passed.
 */
using UnityEngine;
using System;
using System.Collections;

public class AlarmManager : GenericSingleton<AlarmManager>
{
    public void SetAlarmAtTime(DateTime eventTime, AlarmCallback callback, float updateInterval_seconds)
    {
        StartCoroutine(Alarm(eventTime, callback, updateInterval_seconds));
    }

    public void SetAlarmAfterTime(TimeSpan timesAfter, AlarmCallback callback, float updateInterval_seconds)
    {
        SetAlarmAtTime(DateTime.Now + timesAfter, callback, updateInterval_seconds);
    }

    private static IEnumerator Alarm(DateTime eventTime, AlarmCallback callback, float updateInterval)
    {
        // The clock is checked only every updateInterval seconds, so the callback can run up to
        // one interval late.
        while (DateTime.Compare(eventTime, DateTime.Now) > 0) {
            yield return new WaitForSeconds(updateInterval);
        }

        callback();
    }


    public delegate void AlarmCallback();
}

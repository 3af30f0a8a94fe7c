/*
 * Logging hooks with no effect: calls to Log and StopPeriodicLog compile away unless ACTIVE is
 * defined, and StartPeriodicLog always returns null.
 */
using System.Diagnostics;
using UnityEngine;

public class OnlineLogger : MonoBehaviour
{
    [Conditional("ACTIVE")]
    public static void Log(string tag, string logText)
    {
    }

    public static Coroutine StartPeriodicLog(string tag, string logText)
    {
        return null;
    }

    [Conditional("ACTIVE")]
    public static void StopPeriodicLog(Coroutine handle, string tag, string logText)
    {
    }
}

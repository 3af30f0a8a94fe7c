/*
 * Replaces the usual logging, assertion and debug-drawing entry points with methods that do
 * nothing. Each method carries [Conditional("ENABLE_LOG")], so any call that binds to this class
 * is removed at compile time, argument expressions included, unless ENABLE_LOG is defined where
 * the call is compiled. When it is defined, the call runs, but the empty body still produces no
 * output, assertion check or drawing.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Internal;

public static class Debug
{
    /// <summary>
    /// The overloads mirror the UnityEngine.Debug signatures, so existing calls bind here without
    /// edits. The message argument is never read, and because a call can vanish entirely, its
    /// arguments must not carry side effects the program depends on.
    /// </summary>
    [Conditional("ENABLE_LOG")]
    public static void Log( object message, Object context )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Log( object message )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void LogError( object message, Object context )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void LogError( object message )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void LogException( System.Exception exception, Object context )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void LogException( System.Exception exception )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void LogWarning( object message, Object context )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void LogWarning( object message )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Break()
    {
    }

    /// <summary>
    /// No assertion here ever fails: the condition is ignored even when false, so code must not
    /// rely on these methods to stop on bad state.
    /// </summary>
    [Conditional("ENABLE_LOG")]
    public static void Assert( bool condition )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert( bool condition, string message )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert( bool condition, object message )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert( bool condition, Object context )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert( bool condition, string message, Object context )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert( bool condition, object message, Object context )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void Assert( bool condition, string format, params object[] args )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void AssertFormat( bool condition, string format, params object[] args )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void AssertFormat( bool condition, Object context, string format, params object[] args )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawLine( Vector3 start, Vector3 end, Color color )
    {
    }

    /// <summary>
    /// [DefaultValue] from UnityEngine.Internal is only metadata and does not make parameters
    /// optional in C#. Callers of this overload must pass all five arguments, and the shorter
    /// overloads cover the other forms.
    /// </summary>
    [Conditional("ENABLE_LOG")]
    public static void DrawLine( Vector3 start, Vector3 end, [DefaultValue("Color.white")] Color color, [DefaultValue("0.0f")] float duration, [DefaultValue("true")] bool depthTest )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawLine( Vector3 start, Vector3 end )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawLine( Vector3 start, Vector3 end, Color color, float duration )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawRay( Vector3 start, Vector3 dir, [DefaultValue("Color.white")] Color color, [DefaultValue("0.0f")] float duration, [DefaultValue("true")] bool depthTest )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawRay( Vector3 start, Vector3 dir, Color color, float duration )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawRay( Vector3 start, Vector3 dir, Color color )
    {
    }

    [Conditional("ENABLE_LOG")]
    public static void DrawRay( Vector3 start, Vector3 dir )
    {
    }
}

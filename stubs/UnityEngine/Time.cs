// Stand-in for the Unity engine's Time: values set by the frame loop (EngineHost.RunFrame), on a real or virtual clock.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static readonly Stopwatch s_Real = Stopwatch.StartNew();
		internal static float s_Time, s_Unscaled, s_Delta, s_UnscaledDelta;
		internal static int s_Frame;
		public static float time => s_Time;
		public static float deltaTime => s_Delta;
		public static float unscaledTime => s_Unscaled;
		public static float unscaledDeltaTime => s_UnscaledDelta;
		public static float realtimeSinceStartup => EngineHost.virtualClock ? s_Unscaled : (float)s_Real.Elapsed.TotalSeconds;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; } = 0.02f;
		public static float maximumDeltaTime { get; } = 0.3333333f;
		public static int frameCount => s_Frame;

		internal static void Reset() { s_Time = s_Unscaled = s_Delta = s_UnscaledDelta = 0f; s_Frame = 0; timeScale = 1f; s_Real.Restart(); }
		internal static void Advance(float unscaledDt)
		{
			s_UnscaledDelta = unscaledDt;
			// Unlike Unity, the step is not capped at maximumDeltaTime here, so a long frame
			// passes its whole length into deltaTime.
			s_Delta = unscaledDt * timeScale;
			s_Unscaled += unscaledDt;
			s_Time += s_Delta;
		}
	}
}

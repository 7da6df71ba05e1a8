// Stand-in for the Unity engine: UnityEngine.Time. PlayerLoop advances it one frame at a time.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		static float s_Time;
		static float s_DeltaTime;
		static float s_TimeScale = 1f;

		// Scaled seconds since the start, at the beginning of this frame.
		public static float time { get { return s_Time; } }
		// Scaled seconds the last frame took.
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value; } }
		// Real seconds since the start.
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

		internal static void Advance(float seconds)
		{
			s_DeltaTime = seconds * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_TimeScale = 1f;
		}
	}
}

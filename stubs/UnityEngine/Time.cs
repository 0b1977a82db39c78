// Stand-in for UnityEngine (Unity 4.6 API): Time, driven by the stand-in's frames (no wall clock).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Clock moved only by Advance, once per frame: scaled time grows by seconds times timeScale,
	/// unscaled and real time by seconds.
	/// </summary>
	public static class Time
	{
		internal static double s_time, s_unscaledTime, s_realtime, s_levelTime;
		static float s_deltaTime, s_unscaledDeltaTime, s_timeScale = 1f;

		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }
		public static float timeSinceLevelLoad { get { return (float)s_levelTime; } }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		// One frame of the given real length: deltaTime = seconds * timeScale.
		internal static void Advance(float seconds)
		{
			if (seconds < 0f) seconds = 0f;
			frameCount++;
			s_unscaledDeltaTime = seconds;
			s_deltaTime = seconds * s_timeScale;
			s_realtime += seconds;
			s_unscaledTime += seconds;
			s_time += s_deltaTime;
			s_levelTime += s_deltaTime;
		}

		internal static void Reset()
		{
			s_time = s_unscaledTime = s_realtime = s_levelTime = 0;
			s_deltaTime = s_unscaledDeltaTime = 0f;
			s_timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}

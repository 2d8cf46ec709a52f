// Stand-in for UnityEngine.Time (simulated clock: each frame is 1/60 s of real time, scaled by timeScale).
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal const double Epsilon = 1e-6;

		// Kept in double so that long runs do not drift; the public members are float as in Unity.
		internal static double timeD;
		internal static double realtime;
		internal static double fixedTimeD;
		internal static float delta;
		internal static float unscaledDelta;
		internal static int frame;
		// Inside FixedUpdate, deltaTime and time report the fixed step, as in Unity.
		internal static bool inFixedStep;
		private static float scale = 1f;
		private static float fixedDelta = 0.02f;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDelta : delta; }
		}

		public static float unscaledDeltaTime
		{
			get { return unscaledDelta; }
		}

		public static float time
		{
			get { return (float)(inFixedStep ? fixedTimeD : timeD); }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)realtime; }
		}

		public static float fixedDeltaTime
		{
			get { return fixedDelta; }
			set { fixedDelta = Math.Max(value, 0.0001f); }
		}

		public static float timeScale
		{
			get { return scale; }
			set
			{
				if (value < 0f || float.IsNaN(value))
				{
					Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
					return;
				}
				scale = value;
			}
		}

		public static int frameCount
		{
			get { return frame; }
		}

		internal static void ResetClock()
		{
			timeD = realtime = fixedTimeD = 0;
			delta = unscaledDelta = 0f;
			frame = 0;
			inFixedStep = false;
			scale = 1f;
			fixedDelta = 0.02f;
		}
	}
}

// Engine stand-in: Unity's Time (fixed frame step, timeScale), Debug (prints to stdout), Screen
// and SystemInfo (set by the host).
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = Mathf.Max(0f, value); }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * scale;
			time += deltaTime;
		}

		internal static void ResetClock()
		{
			scale = 1f;
			deltaTime = unscaledDeltaTime = time = 0f;
		}
	}

	public static class Debug
	{
		public static bool Quiet;

		public static void Log(object message)
		{
			if(!Quiet)
				Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Log("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Log("Error: " + message);
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed 2048 here, unlike Unity, which reports the machine's actual memory in megabytes.
		/// </summary>
		public static int systemMemorySize = 2048;
	}
}

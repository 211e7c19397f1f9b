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
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		public static float fixedDeltaTime
		{
			get { return Host.FrameTime; }
		}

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
			realtimeSinceStartup += dt;
		}

		internal static void ResetClock()
		{
			scale = 1f;
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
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

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Log("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Log("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }

		static Screen()
		{
			width = 1280;
			height = 720;
		}
	}

	public static class SystemInfo
	{
		public static int systemMemorySize = 2048;
		public static string deviceModel = "Host";
		public static string deviceUniqueIdentifier = "host-device";
	}
}

// Engine stand-in: Unity's Input (keys, the "Horizontal" axis, mouse, touches), fed by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Space = 32, Period = 46, A = 97, C = 99, D = 100,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		LeftShift = 304, LeftControl = 306, LeftAlt = 308
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		// Unity's default "Horizontal" axis: arrows or a/d, sensitivity 3, gravity 3, snap, dead zone 0.001.
		const float Sensitivity = 3f, Gravity = 3f, Dead = 0.001f;
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static Touch[] touchList = new Touch[0];
		static float horizontal;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return button >= 0 && button < 3 && mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && mouseUp[button]; }

		/// <summary>
		/// Only "Horizontal" is defined here, fed from the arrow and A/D keys; any other name,
		/// "Vertical" included, throws ArgumentException, where Unity's default input settings also
		/// define "Vertical" and the mouse axes.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axisName != "Horizontal")
				throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			return horizontal;
		}

		internal static void SetKey(KeyCode key, bool isDown)
		{
			if (isDown == held.Contains(key))
				return;
			if (isDown)
			{
				held.Add(key);
				down.Add(key);
			}
			else
			{
				held.Remove(key);
				up.Add(key);
			}
			Event.Queue(new Event(isDown ? EventType.KeyDown : EventType.KeyUp));
		}

		internal static void SetMousePosition(Vector3 screenPos)
		{
			mousePosition = screenPos;
		}

		internal static void SetMouseButton(int button, bool isDown)
		{
			if (button < 0 || button >= 3 || mouseHeld[button] == isDown)
				return;
			mouseHeld[button] = isDown;
			if (isDown)
				mouseDown[button] = true;
			else
				mouseUp[button] = true;
			Event.Queue(new Event(isDown ? EventType.MouseDown : EventType.MouseUp));
		}

		internal static void SetTouches(Touch[] t)
		{
			touchList = t == null ? new Touch[0] : (Touch[])t.Clone();
		}

		// Frame begin: moves the axis toward the arrow keys' target, as Unity's input manager does.
		internal static void BeginFrame()
		{
			float target = (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			float dt = Time.deltaTime;
			if (target != 0f)
			{
				if (horizontal != 0f && Math.Sign(horizontal) != Math.Sign(target))
					horizontal = 0f;
				horizontal = Toward(horizontal, target, Sensitivity * dt);
			}
			else
				horizontal = Toward(horizontal, 0f, Gravity * dt);
			if (Math.Abs(horizontal) < Dead)
				horizontal = 0f;
		}

		// Frame end: "down/up this frame" flags clear; ended touches go, the rest rest as Stationary.
		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			Array.Clear(mouseDown);
			Array.Clear(mouseUp);
			List<Touch> left = new List<Touch>();
			foreach (Touch t in touchList)
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
					continue;
				Touch s = t;
				s.phase = TouchPhase.Stationary;
				left.Add(s);
			}
			touchList = left.ToArray();
		}

		// A fresh start for the host: nothing held, no touches, no queued events.
		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			Array.Clear(mouseHeld);
			touchList = new Touch[0];
			horizontal = 0f;
			mousePosition = new Vector3(0f, 0f, 0f);
			Event.FrameEvents();
		}

		static float Toward(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta)
				return target;
			return current + Math.Sign(target - current) * maxDelta;
		}
	}
}

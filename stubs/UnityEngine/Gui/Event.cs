// Engine stand-in: Unity's Event for OnGUI; the host's mouse and key changes become this frame's events.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		static readonly List<Event> pending = new List<Event>();

		public static Event current { get; internal set; }

		public EventType type { get; private set; }
		public Vector2 mousePosition { get; private set; }

		internal Event(EventType type)
		{
			this.type = type;
			mousePosition = GuiMouse();
		}

		public void Use()
		{
			type = EventType.Used;
		}

		internal static void Queue(Event e)
		{
			pending.Add(e);
		}

		// One frame's OnGUI passes: Layout, the queued mouse and key events in order, then Repaint.
		internal static List<Event> FrameEvents()
		{
			List<Event> list = new List<Event>();
			list.Add(new Event(EventType.Layout));
			list.AddRange(pending);
			pending.Clear();
			list.Add(new Event(EventType.Repaint));
			return list;
		}

		// GUI coordinates measure y from the top of the screen.
		static Vector2 GuiMouse()
		{
			Vector3 p = Input.mousePosition;
			return new Vector2(p.x, Screen.height - p.y);
		}
	}
}

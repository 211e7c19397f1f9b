// Engine stand-in: Unity's immediate-mode GUI; the Repaint pass records each draw so the host can print the screen.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4 }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			if (other == null)
			{
				Debug.LogError("Copied style is null. Using StyleNotFound instead.");
				return;
			}
			normal = Copy(other.normal);
			hover = Copy(other.hover);
			active = Copy(other.active);
			font = other.font;
			alignment = other.alignment;
		}

		static GUIStyleState Copy(GUIStyleState s)
		{
			return new GUIStyleState { background = s.background, textColor = s.textColor };
		}
	}

	public static class GUI
	{
		public class DrawCall
		{
			public string kind;
			public Rect rect;
			public string text;
			public string texture;
			public Rect texCoords;
			public Color color;

			public override string ToString()
			{
				string s = string.Format(CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}]", kind, rect.x, rect.y, rect.width, rect.height);
				if (text != null)
					s += " \"" + text + "\"";
				if (texture != null)
					s += " tex=" + texture;
				if (texCoords.x != 0f || texCoords.y != 0f || texCoords.width != 1f || texCoords.height != 1f)
					s += string.Format(CultureInfo.InvariantCulture, " uv=[{0:0.##},{1:0.##} {2:0.##}x{3:0.##}]", texCoords.x, texCoords.y, texCoords.width, texCoords.height);
				if (color.a < 1f)
					s += string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", color.a);
				return s;
			}
		}

		static readonly List<DrawCall> draws = new List<DrawCall>();

		public static IReadOnlyList<DrawCall> FrameDraws { get { return draws; } }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color color { get; set; } = Color.white;

		internal static void BeginFrame()
		{
			draws.Clear();
			matrix = Matrix4x4.identity;
			color = Color.white;
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Record("Label", position, text, Background(position, style));
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Event e = Event.current;
			if (e == null)
				return false;
			if (e.type == EventType.Repaint)
				Record("Button", position, text, Background(position, style));
			else if ((e.type == EventType.MouseDown || e.type == EventType.MouseUp) && position.Contains(ToLocal(e.mousePosition)))
			{
				// Any mouse-up inside the rect counts as a click here, even if the press began
				// elsewhere, whereas Unity requires the press to have started on the same button.
				bool clicked = e.type == EventType.MouseUp;
				e.Use();
				return clicked;
			}
			return false;
		}

		/// <summary>
		/// The text comes back unchanged and key events are ignored, unlike Unity's TextArea, which
		/// edits the text from keyboard input.
		/// </summary>
		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			Record("TextArea", position, text, Background(position, style));
			return text;
		}

		/// <summary>
		/// Returns the password unchanged and ignores key events, unlike Unity, where typing edits
		/// it; only the masked length is recorded.
		/// </summary>
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style)
		{
			Record("PasswordField", position, new string(maskChar, password == null ? 0 : password.Length), Background(position, style));
			return password;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTextureWithTexCoords(position, image, new Rect(0f, 0f, 1f, 1f));
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			DrawTextureWithTexCoords(position, image, texCoords, true);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint)
				return;
			if (image == null)
			{
				Debug.LogWarning("null texture passed to GUI.DrawTexture");
				return;
			}
			DrawCall d = Record("Texture", position, null, image.name);
			d.texCoords = texCoords;
		}

		// The name of a styled control's background: the pressed one while the left button is held over it.
		static string Background(Rect position, GUIStyle style)
		{
			if (style == null)
				return null;
			Event e = Event.current;
			Texture2D background = style.normal.background;
			if (e != null && Input.GetMouseButton(0) && position.Contains(ToLocal(e.mousePosition)) && style.active.background != null)
				background = style.active.background;
			return background == null ? null : background.name;
		}

		static DrawCall Record(string kind, Rect position, string text, string texture)
		{
			if (Event.current == null || Event.current.type != EventType.Repaint)
				return new DrawCall();
			DrawCall d = new DrawCall { kind = kind, rect = ToScreen(position), text = text, texture = texture, texCoords = new Rect(0f, 0f, 1f, 1f), color = color };
			draws.Add(d);
			return d;
		}

		// The screen rect is the bounding box of the rect's corners under GUI.matrix.
		static Rect ToScreen(Rect r)
		{
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? r.x : r.x + r.width, (i & 2) == 0 ? r.y : r.y + r.height, 0f));
				minX = Math.Min(minX, p.x);
				maxX = Math.Max(maxX, p.x);
				minY = Math.Min(minY, p.y);
				maxY = Math.Max(maxY, p.y);
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		// Screen point back into the coordinates GUI calls use under the current GUI.matrix.
		static Vector2 ToLocal(Vector2 p)
		{
			Vector3 v = matrix.inverse.MultiplyPoint3x4(new Vector3(p.x, p.y, 0f));
			return new Vector2(v.x, v.y);
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector3 p = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			GUI.matrix = Matrix4x4.TRS(p, Quaternion.Euler(0f, 0f, angle), Vector3.one) * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}

using UnityEngine;

/// <summary>
/// Button for GUIExt, which has already scaled the rect to the screen; true on the click.
/// </summary>
public class GuiButton
{
	public static bool Button(Rect drawRect, string name, GUIStyle style)
	{
		return GUI.Button(drawRect, name, style);
	}
}

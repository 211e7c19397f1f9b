/*
 * Tween kinds: scaling up or down, translating, or moving to the GUI.
 */
using UnityEngine;

public enum TweenType
{
	ScaleUp,
	ScaleDown,
	Translate,
	MoveToGUI
}

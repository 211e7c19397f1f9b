/*
 * Melee combo states; WaitForInput is the zero default, ahead of the kicks and the punch.
 */
using UnityEngine;

public enum ComboState
{
	WaitForInput,
	Kick_Normal,
	Kick_Lunge,
	Kick_360,
	Punch
}

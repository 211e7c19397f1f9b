/*
 * Touch-driven player actions; Idle is the zero default value.
 */
using UnityEngine;

public enum TouchAction
{
	Idle,
	Move,
	Crouch,
	Jump,
	Shoot,
	Roll,
	Throw,
	Backup,
	GunSwitch,
	Kick,
	Punch
}

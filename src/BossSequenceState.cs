/*
 * Steps of the boss sequence, running from camera focus through player entrance to Done.
 */
using UnityEngine;

public enum BossSequenceState
{
	CameraFocus,
	BossAnimation,
	CameraZoomOut,
	PlayerMoveIn,
	Done
}

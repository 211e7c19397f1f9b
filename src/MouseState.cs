/*
 * Mouse input state; Drag, listed first, is the zero default.
 */
using UnityEngine;

public enum MouseState{
	
	Drag,
	Idle
}

/*
 * Character states from Idle to Dead, with Idle as the zero default.
 */
using UnityEngine;

public enum CharState {
	
	Idle,
	Move,
	Jump,
	Attack,
	Dead
	
}

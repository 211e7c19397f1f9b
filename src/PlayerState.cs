/*
 * Player action states, including plain, shooting and aiming variants of idle, move and jump.
 */
using UnityEngine;

[System.Serializable]
public enum PlayerState {
	
	Idle,
	Idle_Shoot,
	Idle_Aim,
	KickAttack,
	Move,
	Move_Slide,
	Move_Shoot,
	Move_Aim,
	Jump,
	Jump_Shoot,
	Jump_Aim,
	Throw,
	DoubleJump,
	Fall,
	React,
	Reload,
	Backup,
	KnockBack,
	DEAD,
	Idle_Special
	
}

/*
 * Weapon kinds; Revolver, not None, is the zero default value.
 */
using UnityEngine;

public enum WeaponType {
	
	Revolver,
	Rifle,
	Shotgun,
	SMG,
	KNIFE,
	GRENADE,
	BOTTLE,
	None
	
}

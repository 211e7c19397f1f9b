/*
 * Store items: rifle, shotgun and SMG unlocks, then ammo for the same three.
 */
using UnityEngine;

public enum StoreItem {

	Unlock_Rifle,
	Unlock_Shotgun,
	Unlock_SMG,
	Ammo_Rifle,
	Ammo_Shotgun,
	Ammo_SMG,
}

/*
 * Kinds of bonus level, each name prefixed by a chapter from C2 to C5.
 */
using UnityEngine;

public enum BonusLevelType {

	C2_BasantiCoins,
	C2_SaveResources,
	C3_BasantiGrenades,
	C3_SaveVillagers,
	C4_BasantiAmmo,
	C5_SaveBasanti
}

/*
 * Names twenty achievements; each one's position in the list fixes its integer value.
 */
using UnityEngine;

public enum ACHIEVEMENTS_LIST {

	SAVIOUR,
	CHALLENGER,
	HERO,
	DAREDEVIL,
	WINNER,
	CHAMPION,
	MASTER,
	ACE,
	ELIMINATOR,
	DISTINGUISHED,
	EXPERT,
	BOMBER,
	GOLD_DIGGER,
	STRONG,
	FIRE_POWER,
	AMATEUR,
	SLICK,
	GENIUS,
	SKILLFULL,
	OUTSTANDING,
}

/*
 * Gathers string key constants for player data: money, level progress, tutorial state, weapon
 * unlocks, mute flags, ammo counts and achievement counters. Sharing one constant keeps every
 * reader and writer on the same text. Changing a value detaches any data kept under the old
 * string. Several values differ from their constant names, so match stored data by the value, not
 * the name.
 */
using UnityEngine;
namespace Utils
{
	public struct PlayerVariable
	{
		public const string FBID = "fbid";
		public const string Money = "money";
		public const string StartingMoney = "startingMoney";
		public const string LastPlayedLevel = "lastPlayedLevel";
		/// <summary>
		/// The key text drops the word Last, so it differs from the constant name.
		/// </summary>
		public const string LastUnlockedLevel = "unlockedLevel";

		public const string TotalScore = "totalScore";
		public const string LevelScore = "levelScore";

		public const string IsTutorialComplete = "isTutorialComplete"; 
	
		//events
		public const string UnlockSMG = "unlockSMG";
		public const string UnlockRifle = "unlockRifle";
		public const string UnlockShotgun = "unlockShotgun";
		public const string UnlockRevolver = "unlockRevolver";


		public const string MusicMute = "musicMute";
		public const string SFXMute = "sfxMute";

		public const string UnlockStatus = "unlockStatus";
		public const string BonusUnlocks = "bonusUnlocks";

		public const string AmmoRevolver = "ammoRevolver";
		public const string AmmoRifle = "ammoRifle";
		public const string AmmoShotgun = "ammoShotgun";
		public const string AmmoSMG = "ammoSMG";
		public const string DynamiteCount = "dynamiteCount";	

		/// <summary>
		/// This value begins with a capital letter, unlike the others; string comparison is
		/// case-sensitive, so the casing must be kept exactly.
		/// </summary>
		public	const string CompletedLevels = "CompletedLevels";


		public const string Ach_Chapter1Status = "chapter1Status";
		public const string Ach_Chapter2Status = "chapter2Status";
		public const string Ach_Chapter3Status = "chapter3Status";
		public const string Ach_Chapter4Status = "chapter4Status";
		/// <summary>
		/// This is a general chapter key, separate from the four numbered per-chapter keys above
		/// it.
		/// </summary>
		public const string ChapterStatus = "chapterStatus";

		public const string Ach_CoinBagsCollected = "coinBagsCollected";
		public const string Ach_MediKitsCollected = "mediKitsCollected";
		public const string Ach_AmmoCollected = "ammoCollected";

		public const string Ach_SambaDefeatCount = "sambaDefeatCount";
		public const string Ach_kaliaDefeatCount = "kaliaDefeatCount";
		public const string Ach_GabbarDefeatCount = "gabbarDefeatCount";
		public const string Ach_RevolverKillCount = "revolverKillCount";
		public const string Ach_RifleKillCount = "rifleKillCount";
		public const string Ach_ShotgunKillCount = "shotgunKillCount";
		public const string Ach_MachinegunKillCount = "machinegunKillCount";
		public const string Ach_GrenadeKillCount = "grenadeKillCount";

		public const string Ach_AchievementStatus = "achievementStatus";

		public const string Ach_LevelsCompletedWithFullHealth = "levelsCompletedWithFullHealth";
		/// <summary>
		/// The key text is just levelStatus, much shorter than the constant name.
		/// </summary>
		public const string Ach_LevelStatusWithFullHealth = "levelStatus";

		/// <summary>
		/// This is a single key for the redeem-coins status, apart from the counters above.
		/// </summary>
		public const string Ach_RedeemCoinsStatus = "redeemCoinsStatus";

	}
		
}

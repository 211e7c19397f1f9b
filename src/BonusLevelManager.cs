/*
 * Tracks bonus levels: a countdown for the level in play, which bonus levels are unlocked, and
 * when each bonus type was last played. One instance survives scene loads. Start reads each type's
 * last play time from PlayerPrefs under a key equal to the enum name, the same key
 * SetLastPlayedTime writes, so WasPlayedToday can hold a type back for 24 hours after it is
 * played.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Utils;

public class BonusLevelManager : MonoBehaviour {
	public BonusLevelType levelType;
	float timer;
	bool isPlaying;

	/// <summary>
	/// Duration time of the Level
	/// </summary>
	public float levelTime = 60;
	/// <summary>
	/// Played time of each level 	
	/// </summary>
	Dictionary<BonusLevelType, DateTime> lastPlayedTime = new Dictionary<BonusLevelType, DateTime>();


	public BonusLevelManager() { }

	private static BonusLevelManager _instance = null;
	public static BonusLevelManager Instance {
		get { return _instance; }
	}

	// Use this for initialization
	void Awake () {
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	void Start() {
		// A missing key falls back to a day before now, so a type never played counts as available
		// at once.
		string defaultTime = DateTime.Now.Subtract(TimeSpan.FromDays(1)).ToString();

		string saveTime;

		saveTime = PlayerPrefs.GetString("C2_BasantiCoins", defaultTime);
		lastPlayedTime.Add(BonusLevelType.C2_BasantiCoins, DateTime.Parse(saveTime));

		saveTime = PlayerPrefs.GetString("C2_SaveResources", defaultTime);
		lastPlayedTime.Add(BonusLevelType.C2_SaveResources, DateTime.Parse(saveTime));

		saveTime = PlayerPrefs.GetString("C3_BasantiGrenades", defaultTime);
		lastPlayedTime.Add(BonusLevelType.C3_BasantiGrenades, DateTime.Parse(saveTime));

		saveTime = PlayerPrefs.GetString("C3_SaveVillagers", defaultTime);
		lastPlayedTime.Add(BonusLevelType.C3_SaveVillagers, DateTime.Parse(saveTime));
		
		saveTime = PlayerPrefs.GetString("C4_BasantiAmmo", defaultTime);
		lastPlayedTime.Add(BonusLevelType.C4_BasantiAmmo, DateTime.Parse(saveTime));

		saveTime = PlayerPrefs.GetString("C5_SaveBasanti", defaultTime);
		lastPlayedTime.Add(BonusLevelType.C5_SaveBasanti, DateTime.Parse(saveTime));
	}

	#region Timer
	/// <summary>
	/// Update does the counting, and only while the game is IN_GAME, so leaving that state freezes
	/// the countdown.
	/// </summary>
	void StartTimer() {
		timer = levelTime;
		isPlaying = true;
	}

	public float GetTimer() {
		return timer;
	}

	void Update() {
		if (GameManager.GetInstance().GetGameState() == GameManager.GameState.IN_GAME && isPlaying) {
			if (timer > 0) {
				timer -= Time.deltaTime;
			} else {
				isPlaying = false;
			}
		}
	}
	#endregion


	#region Bonus Level Management
	public void SetBonusLevel(int selectedLevel) {
		// Hack to set proper bonus level
		LevelManager.GetInstance().SetSelectedLevel(selectedLevel, true);
		// Odd levels go through the inventory screen first, while even ones load the Basanti
		// character and the bonus level directly, e.g. 3 opens INVENTORY and 2 loads Basanti.
		if (selectedLevel%2 == 1) {
			GameManager.GetInstance().SetGameState(GameManager.GameState.INVENTORY);
		} else {
			GameManager.GetInstance().LoadCharacter("Basanti");
			GameManager.GetInstance().SetBonusLevelToLoad();
				
		}

	}
	#endregion


	#region Unlocking Logic
	public void UnlockBonusLevel(int levelToUnlock = -1) {
		// With no argument the level is chapter plus level number, e.g. chapter 2, level 1 gives
		// 3, and a stored 5 stays 5.
		if (levelToUnlock == -1) {
			// No past value
			levelToUnlock = LevelManager.GetInstance().GetChapterNum() + LevelManager.GetInstance().GetLevelNum();
			// A replay of an earlier level keeps the bonus levels already open.
			PlayerPrefManager.SetInt("bonusUnlocks", Mathf.Max(levelToUnlock, PlayerPrefManager.GetInt("bonusUnlocks")));
		} else {
			// An explicit value overwrites the stored one and can lower it.
			PlayerPrefManager.SetInt("bonusUnlocks", levelToUnlock);
		}
		Debug.Log ("Unlocked level : " + levelToUnlock);
	}
	#endregion

	#region Played Time Logic
	public void SetLastPlayedTime(int levelToUpdate) {
		BonusLevelType bonusLevel = (BonusLevelType) levelToUpdate;
		lastPlayedTime[bonusLevel] = DateTime.Now;
		// The key is the enum name, the string Start reads, so the time survives a restart.
		PlayerPrefs.SetString(bonusLevel.ToString(), DateTime.Now.ToString());
	}

	public bool WasPlayedToday(int levelToCheck) {
		BonusLevelType bonusLevel = (BonusLevelType) levelToCheck;
		// Counts 24 hours from the last play, not a calendar day: played at 10:00, it returns
		// false only from 10:00 the next day. A number with no entry makes the dictionary indexer
		// throw.
		DateTime nextPlayableDate = lastPlayedTime[bonusLevel].AddDays(1);
		return DateTime.Compare(DateTime.Now, nextPlayableDate) < 0;
	}

	#endregion
}

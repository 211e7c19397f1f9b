/*
 * A lazily created singleton holding the selected level, its chapter and level-within-chapter
 * numbers, and a fixed table of unlock amounts indexed by level. SetSelectedLevel derives the
 * chapter numbers differently for regular and bonus levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager
{

	private static LevelManager instance = null;
	private int chapterNum;
	private int levelNum;
	public int totalLevels = 12;
	private int _selectedLevel;
	
	//level unlock values
	private List<int> levelUnlockValues;
	public bool isBonusLevel;
	
	private LevelManager()
	{
		chapterNum = 0;
		levelNum = 0;
		
		levelUnlockValues = new List<int>();
		levelUnlockValues.Add(0);
		levelUnlockValues.Add(600);
		levelUnlockValues.Add(1000);
		levelUnlockValues.Add(1100);
		levelUnlockValues.Add(1500);
		
		levelUnlockValues.Add(2000);
		levelUnlockValues.Add(2200);
		levelUnlockValues.Add(3000);
		levelUnlockValues.Add(3500);
		levelUnlockValues.Add(4000);
		
		levelUnlockValues.Add(4700);
		levelUnlockValues.Add(6000); 
	} //END LevelManager
	
	public static LevelManager GetInstance()
	{
		if (instance == null)
			instance = new LevelManager();
		
		return instance;
	} //END GetInstance
	
	public void SetSelectedLevel(int selectedlevel, bool isBonus = false)
	{
		isBonusLevel = isBonus;
		
		if(isBonus==false)
		{
			Utils.PlayerPrefManager.SetInt("lastPlayedLevel", selectedlevel);
			_selectedLevel = selectedlevel;
			// Regular levels form chapters of three: level 7 gives chapter 2, level 1. The level
			// is also saved as last played, and the game switches to the inventory state.
			chapterNum = _selectedLevel/3;
			levelNum = _selectedLevel%3;
			GameManager.GetInstance().SetGameState(GameManager.GameState.INVENTORY);
		}
		else
		{
			_selectedLevel = selectedlevel;
			// Bonus levels pair up: level 3 gives level 1 and chapter (3+2)/2 = 2.
			levelNum = selectedlevel % 2;
			chapterNum = (selectedlevel + 2) / 2;
		}
	} //END SetSelectedLevel
	
	/// <summary>
	/// Throws for any level outside 0 to 11, the twelve entries the constructor adds.
	/// </summary>
	public int GetLevelUnlockAmount(int levelNum)
	{
		return levelUnlockValues[levelNum];
	} //END GetLevelUnlockAmount
	
	public int GetLevelNum()
	{
		return levelNum;
	} //END GetLevelNum
	
	public int GetChapterNum()
	{
		return chapterNum;
	} //END GetChapterNum
	
	public int GetSelectedLevel()
	{
		return _selectedLevel;
	} //END GetSelectedLevel
}

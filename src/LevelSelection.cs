/*
 * Runs a 12-level map screen. Each level icon's textures and score labels come from the saved
 * "unlockedLevel" index, and a highlight marks the last played level. Clicks arrive as "levelN"
 * strings in GameManager.clickedButton. A tapped unlocked level is selected. The next locked level
 * opens an unlock-for-coins popup, and that popup's answer is handled on a later frame through
 * buttonIndex and completedLevels. Mouse drags scroll the map when it is not shown full screen,
 * and a drag cancels the click that ends it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class LevelSelection : MonoBehaviour
{
	/// <summary>
	/// The "BG" object under the root; it is scaled or dragged around, depending on screen size.
	/// </summary>
	private Transform map;
	private List<Transform> levels;
	public Texture2D lockTexture_N, lockTexture_H, unLockTexture_N, unLockTexture_H, lockNextLevel_H;
	/// <summary>
	/// completedLevels is the highest unlocked index; every level up to it is playable, and the
	/// next one can be bought.
	/// </summary>
	private int completedLevels, lastLevel;
	/// <summary>
	/// A zero touchPos means no drag is in progress.
	/// </summary>
	private Vector2 touchPos, updatedTouchPos, swipeDirection;
	/// <summary>
	/// Set when a level is tapped and kept until the unlock popup's answer reads it.
	/// </summary>
	private int buttonIndex;
	/// <summary>
	/// When the whole map fits, dragging is turned off.
	/// </summary>
	private bool isFullScreen;
	/// <summary>
	/// Set by Scroll and cleared on mouse down, so a level click that ends a drag is ignored.
	/// </summary>
	private bool isScrolled;
	
	public TextMesh scoreText;
	public TextMesh coinText;
	
	public Transform highlight;
	
	public bool IsScrolled
	{
		get
		{
			return this.isScrolled;
		}
	}
	
	void Awake()
	{
		map = transform.root.FindChild("BG");
	}

	void Start ()
	{
		if(Screen.width >= 1024 || Application.isWebPlayer || Application.isEditor)
		{
			map.localPosition = Vector3.zero;
			map.localScale = new Vector3(18.88f, 14.5f, 1.0f);
			
			isFullScreen = true;
		}
		
		if(GameManager.GetInstance().isAdsEnabled)
		{
			Transform backButton = transform.parent.FindChild("backBtn");
			backButton.localPosition = new Vector3(backButton.localPosition.x, 2.584081f, backButton.localPosition.z);
		}
		
		// Start and OnEnable both call Init, so the icons match the saved progress each time the
		// screen is shown.
		Init();
	}
	
	void OnEnable()
	{
		Init();
	}
	
	/// <summary>
	/// Each icon is first set locked, then overridden. With completedLevels = 2, icons 0–2 are
	/// unlocked with their scores shown, icon 3 gets the next-level texture, and icons 4–11 stay
	/// locked with labels hidden.
	/// </summary>
	void Init()
	{
		if(AdManger.GetInstance() != null)
		{
			AdManger.GetInstance().HideAds();
		}
		
		lastLevel = PlayerPrefs.GetInt("lastPlayedLevel", 0);
		
		completedLevels = PlayerPrefManager.GetInt("unlockedLevel");
		
		int totalLevels = 12;
		
		if(levels == null)
		{
			levels = new List<Transform>();
		}
		
		// LevelIcons, HighScoreLabels and ScoreLabel must each have at least 12 children in the
		// same level order.
		Transform levelIcons = map.FindChild("LevelIcons"); //Top Object Containing icons
		
		Transform hsLabels = map.FindChild("HighScoreLabels");
		Transform scoreLabels = map.FindChild("ScoreLabel");
		
		for(int a = 0; a < totalLevels; a++)
		{
			levels.Add(levelIcons.GetChild(a)); //Store Transform of icon object
			
			levels[a].GetComponent<TextureComponent3D>().SetMainTexture(lockTexture_N);
			levels[a].GetComponent<ButtonComponent3D>().SetDownStateTexture(lockTexture_H);
			
			if(a <= completedLevels)
			{
				levels[a].GetComponent<TextureComponent3D>().SetMainTexture(unLockTexture_N);
				levels[a].GetComponent<ButtonComponent3D>().SetDownStateTexture(unLockTexture_H);
				
				hsLabels.GetChild(a).gameObject.SetActiveRecursively(true);
				scoreLabels.GetChild(a).gameObject.SetActiveRecursively(true);
				scoreLabels.GetChild(a).GetComponent<TextMesh>().text = PlayerManager.GetInstance().GetScore(a).ToString();
			}
			else if(a == (completedLevels + 1))
			{
				levels[a].GetComponent<TextureComponent3D>().SetMainTexture(lockNextLevel_H);
				levels[a].GetComponent<ButtonComponent3D>().SetDownStateTexture(lockTexture_H);
				
				hsLabels.GetChild(a).gameObject.SetActiveRecursively(false);
				scoreLabels.GetChild(a).gameObject.SetActiveRecursively(false);
			}
			else
			{
				hsLabels.GetChild(a).gameObject.SetActiveRecursively(false);
				scoreLabels.GetChild(a).gameObject.SetActiveRecursively(false);
			}
		}
		
		// lastLevel must be a valid icon index from 0 to 11.
		highlight.position = levels[lastLevel].position;
	}
	
	// Update is called once per frame
	void Update()
	{
		scoreText.text = PlayerManager.GetInstance().GetTotalScore().ToString();
		coinText.text = PlayerPrefManager.GetInt("money").ToString();
		
		// While a popup is up, only its buttons are handled; the return skips dragging and level
		// clicks.
		if(GameManager.GetInstance().IsPopupShown())
		{
			switch(GameManager.clickedButton)
			{
				case "Popup_back":
					GameManager.GetInstance().RemovePopup();
					GameManager.clickedButton = string.Empty;
					break;
					
				case "Popup_buy":
					GameManager.GetInstance().RemovePopup();
					GameManager.clickedButton = string.Empty;
					
					GameManager.GetInstance().SetGameState(GameManager.GameState.IN_APP);
					break;
					
				// buttonIndex still holds the level tapped before the popup, which was
				// completedLevels + 1.
				case "Popup_unlock":
					GameManager.GetInstance().RemovePopup();
					
					// Unlocking needs at least the price in coins.
					int money = PlayerPrefManager.GetInt("money");
					int unlockAmount = LevelManager.GetInstance().GetLevelUnlockAmount(buttonIndex);
					// Example: 500 coins and a price of 300 unlock the level and leave 200 coins
					// saved.
					if(money >= unlockAmount)
					{
						levels[buttonIndex].GetComponent<TextureComponent3D>().SetMainTexture(unLockTexture_N);
						levels[buttonIndex].GetComponent<ButtonComponent3D>().SetDownStateTexture(unLockTexture_H);
						
						PlayerPrefManager.SetInt("unlockedLevel", buttonIndex);
						PlayerPrefManager.SetInt("money", money - unlockAmount);
						AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.SKILLFULL, buttonIndex, true);
						completedLevels = buttonIndex;
						
						Debug.Log("unlocked level :" + PlayerPrefManager.GetInt("unlockedLevel"));
					}
					else
					{
						// The unlock popup is already removed, so this new popup's Back and Buy
						// are handled on later frames by the cases above.
						GameManager.GetInstance().ShowPopup("YOU DON'T HAVE \nENOUGH COINS ", false, false,
															"OK", "Popup_back",
					                                                  "BUY COINS", "Popup_buy");
					}
					
					GameManager.clickedButton = string.Empty;
					break;
			}
			return;
		}
		
		// Cleared each frame, so the map moves only on frames with a fresh drag step.
		swipeDirection = Vector2.zero;
		
		if(Input.GetMouseButtonUp(0))
		{
			touchPos = Vector2.zero;
		}
		
		else if(Input.GetMouseButtonDown(0))
		{
			isScrolled = false;
			// Y is flipped so it is measured from the top of the screen.
			touchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		}
		
		else if(touchPos != Vector2.zero)
		{
			updatedTouchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			swipeDirection = updatedTouchPos - touchPos;
			
			// Steps under 5 pixels are dropped as jitter; for example, (3, 2) has a length of
			// about 3.6. The reference point still advances, so a drag this slow never scrolls.
			if(swipeDirection.magnitude < 5.0f)
			{
				swipeDirection = Vector2.zero;
			}
			
			touchPos = updatedTouchPos;
		}
		
		if(swipeDirection != Vector2.zero && !isFullScreen)
		{
			Scroll(swipeDirection);
		}
		
		if(GameManager.clickedButton == "Back")
		{
			if(AdManger.GetInstance() != null)
			{
				AdManger.GetInstance().ShowAds();
			}
			GameManager.GetInstance().SetGameState(GameManager.GameState.MAIN_MENU);
			GameManager.clickedButton = string.Empty;
		}
		else if(GameManager.clickedButton.Contains("level"))
		{
			if(isScrolled)
			{
				GameManager.clickedButton = string.Empty;
				return;
			}
			
			// The text after "level" is the index, so "level7" gives 7.
			buttonIndex = Convert.ToInt32(GameManager.clickedButton.Substring(5));
			
			GameManager.clickedButton = string.Empty;
			
			// Only the next level can be bought. Higher levels ask for the previous one first, and
			// anything up to completedLevels is selected.
			if(buttonIndex == (completedLevels + 1))
			{
				int unlockAmount = LevelManager.GetInstance().GetLevelUnlockAmount(buttonIndex);
				GameManager.GetInstance().ShowPopup(unlockAmount.ToString() + " COINS", false, false,
															"BACK", "Popup_back",
				                                                  "UNLOCK", "Popup_unlock");
			}
			else if(buttonIndex > completedLevels)
			{
				GameManager.GetInstance().ShowPopup("Unlock previous level", true, false,
															"OK", "Popup_back",
				                                                  "OK", "Popup_ok");
			}
			else
			{
				LevelManager.GetInstance().SetSelectedLevel(buttonIndex);
			}
		}
	}
	
	/// <summary>
	/// Moves the map by the drag times Time.deltaTime: a 100-pixel step at 0.02 seconds moves it 2
	/// units. Y is negated because touch y was flipped. Each axis moves only if the moved map's
	/// projected corners still lie beyond both screen edges on that axis, so the map always covers
	/// the view.
	/// </summary>
	void Scroll(Vector2 diff)
	{
		isScrolled = true;
		
		Vector3 extents = map.renderer.bounds.extents;

		float moveModifier = Time.deltaTime;
		
		Vector3 pos = new Vector3(map.position.x + (diff.x * moveModifier), map.position.y + (-diff.y * moveModifier), map.position.z);
		
		Vector3 topRight = new Vector3(pos.x + extents.x, pos.y + extents.y, pos.z);
		Vector3 bottomLeft = new Vector3(pos.x - extents.x, pos.y - extents.y, pos.z);
		
		topRight = Camera.main.WorldToScreenPoint(topRight);
		bottomLeft = Camera.main.WorldToScreenPoint(bottomLeft);
		
		if(bottomLeft.x < 0.0f && topRight.x > Screen.width)
		{
			map.position = new Vector3(pos.x, map.position.y, 0.0f);
		}
		
		if(bottomLeft.y < 0.0f && topRight.y > Screen.height)
		{
			map.position = new Vector3(map.position.x, pos.y, 0.0f);
		}
	}
	
	private float CalculateCommonMultiplier()
	{
		int resolutionWidth = Screen.width;
		int resolutionHeight = Screen.height;

		float targetAspectRatio = 1024.0f / 768.0f;
		float realAspectRatio = (float)resolutionWidth / resolutionHeight;
		float commonMultiplier = 1;

		if(realAspectRatio > targetAspectRatio)
		{
			commonMultiplier = resolutionHeight / 768.0f;
			return commonMultiplier;
		}
		else if(realAspectRatio < targetAspectRatio)
		{
			commonMultiplier = resolutionWidth / 1024.0f;
			return commonMultiplier;
		}
		else
		{	
			commonMultiplier = resolutionWidth / 1024.0f;
			return commonMultiplier;
		}
	}
}

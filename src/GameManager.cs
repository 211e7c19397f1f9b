using UnityEngine;
using System.Collections.Generic;
using Utils;

/// <summary>
/// Persistent game flow: the game state and the screen that shows it, the popup, the chosen hero,
/// loading and starting levels, and the level's end. A GameManager created first in a scene hands
/// that scene's screens to the kept instance before they wake, so only the current state's screen
/// wakes, and then removes itself.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum GameState
	{
		MAIN_MENU,
		CHAR_SELECT,
		CREDITS,
		STORE,
		ACHIEVEMENTS,
		LEADERBOARD,
		LEVEL_SELECTION,
		INVENTORY,
		IN_APP,
		IN_GAME,
		PAUSE,
		LEVEL_COMPLETE,
		GAME_OVER,
		DAILY_CLAIM,
		GIFT
	}

	// Name of the button last clicked, set by 3D buttons and popup buttons; whoever handles it
	// clears it.
	public static string clickedButton = string.Empty;

	private static GameManager _instance = null;

	// IN_GAME has no screen: the HUD draws itself.
	private static readonly Dictionary<GameState, string> screenNames = new Dictionary<GameState, string>
	{
		{ GameState.MAIN_MENU, "MainMenu" },
		{ GameState.CHAR_SELECT, "CharacterSelection" },
		{ GameState.CREDITS, "Credits" },
		{ GameState.STORE, "Store" },
		{ GameState.ACHIEVEMENTS, "Achievements" },
		{ GameState.LEADERBOARD, "Leaderboard" },
		{ GameState.LEVEL_SELECTION, "LevelSelection" },
		{ GameState.INVENTORY, "Inventory" },
		{ GameState.IN_APP, "InApp" },
		{ GameState.PAUSE, "Pause" },
		{ GameState.LEVEL_COMPLETE, "LevelComplete" },
		{ GameState.GAME_OVER, "GameOver" },
		{ GameState.DAILY_CLAIM, "DailyBonus" },
		{ GameState.GIFT, "Gifts" }
	};

	private const int MENU_LEVEL = 1;
	// Seconds between a level's end (reached or fallen) and its end screen.
	private const float STATE_DELAY = 2.0f;

	public GameObject selectedChar;
	public GameState prevState;
	public bool isLevelLoaded;
	public bool isReachedLevelEnd;
	public bool comicFinishedPlaying;
	public bool IsUserAllowedToPurchase;
	public string debugstring = string.Empty;

	private GameState gameState = GameState.MAIN_MENU;
	private Dictionary<GameState, GameObject> screens = new Dictionary<GameState, GameObject>();
	private string heroName = "Jai";

	private bool isLoadingLevel;
	private string levelToLoad;
	private int loadFrame;
	private bool hasStateToSet;
	private GameState stateToSet;
	private bool isBonusPlaying;
	private ComicScreenController comic;
	private GameObject tutorialPanel;
	// Enemies and bottles wait for play: their spawners, woken with the level, start with IN_GAME.
	private List<GameObject> spawners = new List<GameObject>();

	private bool popupShown;
	private string popupText, popupLabel1, popupName1, popupLabel2, popupName2;
	private bool popupOneButton, popupClosesItself;
	private Texture2D popupBackground;
	private GUIStyle popupStyle;

	public bool isAdsEnabled
	{
		get { return AdManger.isAdsEnabled; }
	}

	public static GameManager GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		if (_instance != null && _instance != this)
		{
			_instance.FindScreens();
			DestroyImmediate(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);

		gameObject.AddComponent<SoundManager>();
		gameObject.AddComponent<SoundHandler>();
		gameObject.AddComponent<GoogleIABEventListener>();

		LoadCharacter(heroName);

		FindScreens();
	}

	void Start()
	{
		popupBackground = Resources.Load("Textures/UI/popup") as Texture2D;
		popupStyle = new GUIStyle();
		popupStyle.alignment = TextAnchor.MiddleCenter;
		popupStyle.normal.textColor = Color.white;

		// Billing answers through the GoogleIABEventListener; IsUserAllowedToPurchase turns true
		// once the inventory is known.
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
	}

	void Update()
	{
		if (isLoadingLevel)
		{
			// The level is built at the start of a frame after the load call; by this Update its
			// objects have woken and started.
			if (Time.frameCount > loadFrame && Application.loadedLevelName == levelToLoad)
			{
				isLoadingLevel = false;
				StartLevel();
			}
			return;
		}

		if (comic != null && comicFinishedPlaying)
		{
			comic.gameObject.SetActiveRecursively(false);
			comic = null;
			ShowTutorialOrPlay();
		}

		// A bonus level ends when its timer runs out, unless the hero's death already ends it.
		if (isBonusPlaying && gameState == GameState.IN_GAME && !hasStateToSet && BonusLevelManager.Instance.GetTimer() <= 0)
		{
			isBonusPlaying = false;
			isReachedLevelEnd = true;
			if (BonusLevelAISpawner.GetInstance() != null)
				BonusLevelAISpawner.GetInstance().StopSpawningAI();
			else if (AISpawnManager.GetInstance() != null)
				AISpawnManager.GetInstance().StopSpawningAI();
			SetControls(false);
			SetGameState(GameState.LEVEL_COMPLETE);
		}

		CheckClickedButton();
	}

	/***** States and screens *****/

	public GameState GetGameState()
	{
		return gameState;
	}

	public void SetGameState(GameState state)
	{
		if (gameState == GameState.PAUSE && state != GameState.PAUSE)
			Time.timeScale = 1;

		prevState = gameState;
		gameState = state;
		ShowScreen();

		switch (state)
		{
			case GameState.PAUSE:
				Time.timeScale = 0;
				break;

			case GameState.IN_GAME:
				foreach (GameObject spawner in spawners)
					spawner.SetActive(true);
				spawners.Clear();
				break;

			case GameState.LEVEL_COMPLETE:
				CompleteLevel();
				break;

			case GameState.GAME_OVER:
				SaveAchievements(PlayerManager.GetInstance().GetTotalScore());
				break;

			case GameState.ACHIEVEMENTS:
				ShowAchievements();
				break;
		}
	}

	/// <summary>
	/// The state follows after STATE_DELAY, so the hero can walk off or fall first. The first end
	/// wins; later calls are ignored.
	/// </summary>
	public void SetGameStateToSet(GameState state)
	{
		if (hasStateToSet || gameState == GameState.LEVEL_COMPLETE || gameState == GameState.GAME_OVER)
			return;

		hasStateToSet = true;
		stateToSet = state;
		Invoke("ApplyStateToSet", STATE_DELAY);
	}

	void ApplyStateToSet()
	{
		hasStateToSet = false;
		SetGameState(stateToSet);
	}

	void FindScreens()
	{
		screens.Clear();
		foreach (KeyValuePair<GameState, string> screen in screenNames)
		{
			GameObject screenObject = GameObject.Find(screen.Value);
			if (screenObject != null)
				screens[screen.Key] = screenObject;
		}
		ShowScreen();
	}

	void ShowScreen()
	{
		foreach (KeyValuePair<GameState, GameObject> screen in screens)
		{
			if (screen.Value != null)
				screen.Value.SetActive(screen.Key == gameState && !isLoadingLevel);
		}
	}

	Transform FindInScreen(GameState state, string path)
	{
		GameObject screen;
		if (screens.TryGetValue(state, out screen) && screen != null)
			return screen.transform.Find(path);

		return null;
	}

	void SetScreenText(GameState state, string path, string text)
	{
		Transform label = FindInScreen(state, path);
		if (label != null && label.GetComponent<TextMesh>() != null)
			label.GetComponent<TextMesh>().text = text;
	}

	/// <summary>
	/// Clicks of the screens that have no script of their own.
	/// </summary>
	void CheckClickedButton()
	{
		switch (gameState)
		{
			case GameState.MAIN_MENU:
				if (clickedButton == "Mainmenu_gifts")
				{
					clickedButton = string.Empty;
					SetGameState(GameState.GIFT);
				}
				break;

			case GameState.PAUSE:
				if (clickedButton == "Pause_Resume")
				{
					clickedButton = string.Empty;
					SetGameState(GameState.IN_GAME);
				}
				else if (clickedButton == "Pause_Restart")
				{
					clickedButton = string.Empty;
					LoadLevel(Application.loadedLevelName);
				}
				else if (clickedButton == "Pause_Menu")
				{
					clickedButton = string.Empty;
					LoadMenu();
				}
				break;

			case GameState.LEVEL_COMPLETE:
				if (clickedButton == "LevelComplete_Next")
				{
					clickedButton = string.Empty;
					LoadMenu();
				}
				else if (clickedButton == "LevelComplete_Restart")
				{
					clickedButton = string.Empty;
					LoadLevel(Application.loadedLevelName);
				}
				break;

			case GameState.GAME_OVER:
				if (clickedButton == "GameOver_Restart")
				{
					clickedButton = string.Empty;
					LoadLevel(Application.loadedLevelName);
				}
				else if (clickedButton == "GameOver_Menu")
				{
					clickedButton = string.Empty;
					LoadMenu();
				}
				break;

			case GameState.DAILY_CLAIM:
				if (clickedButton == "DailyBonus_Claim")
				{
					clickedButton = string.Empty;
					ClaimDailyBonus();
					SetGameState(GameState.MAIN_MENU);
				}
				break;

			case GameState.ACHIEVEMENTS:
				if (clickedButton == "Back")
				{
					clickedButton = string.Empty;
					SetGameState(GameState.MAIN_MENU);
				}
				else if (clickedButton.StartsWith("redeem_"))
				{
					int achievement = int.Parse(clickedButton.Substring("redeem_".Length));
					clickedButton = string.Empty;
					AchievementsManager.GetInstance().RedeemCoins(achievement);
					SaveAchievements(PlayerManager.GetInstance().GetTotalScore());
					ShowAchievements();
				}
				break;
		}
	}

	/// <summary>
	/// Fills List/Item{i} of the achievements screen: desc, percent, and the redeem button, shown
	/// while an unlocked achievement's coins are unclaimed.
	/// </summary>
	void ShowAchievements()
	{
		AchievementsManager achievements = AchievementsManager.GetInstance();
		if (achievements == null)
			return;

		for (int i = 0; i < achievements.achievementDsc.Count; i++)
		{
			string item = "List/Item" + i + "/";
			SetScreenText(GameState.ACHIEVEMENTS, item + "desc", achievements.achievementDsc[i]);
			SetScreenText(GameState.ACHIEVEMENTS, item + "percent", Mathf.Min(100, (int)(achievements.GetAchievedPercent(i) * 100)) + "%");

			Transform redeem = FindInScreen(GameState.ACHIEVEMENTS, item + "redeem");
			if (redeem != null)
			{
				redeem.GetComponent<ButtonComponent3D>().buttonName = "redeem_" + i;
				redeem.gameObject.SetActive(achievements.IsAchievementUnLocked(i) && achievements.redeemCoinsStatus[i] == '0');
			}
		}
	}

	/// <summary>
	/// The reward is the number of coins shown on today's slot.
	/// </summary>
	void ClaimDailyBonus()
	{
		DailyBonus dailyBonus = FindObjectOfType(typeof(DailyBonus)) as DailyBonus;
		if (dailyBonus == null)
			return;

		TextMesh amount = dailyBonus.claimContainer.GetChild(WebLogin.fbLogin.claimAmount).GetComponentInChildren<TextMesh>();
		int coins;
		if (amount != null && int.TryParse(amount.text, out coins))
			PlayerManager.GetInstance().AddMoney(coins);
	}

	/***** Popup *****/

	/// <summary>
	/// One button shows label1 only. A click sets clickedButton to the button's name and closes
	/// the popup when closesItself; otherwise the screen closes it. 3D buttons are held meanwhile.
	/// </summary>
	public void ShowPopup(string text, bool oneButton, bool closesItself, string label1, string name1, string label2, string name2)
	{
		popupText = text;
		popupOneButton = oneButton;
		popupClosesItself = closesItself;
		popupLabel1 = label1;
		popupName1 = name1;
		popupLabel2 = label2;
		popupName2 = name2;
		popupShown = true;
		ButtonComponent3D.getInputs = false;
	}

	public void RemovePopup()
	{
		popupShown = false;
		ButtonComponent3D.getInputs = true;
	}

	public bool IsPopupShown()
	{
		return popupShown;
	}

	void OnGUI()
	{
		if (!popupShown)
			return;

		// Laid out on GUIExt's 1280x800 reference.
		GUIExt.DrawTexture(new Rect(340, 200, 600, 400), popupBackground);
		GUIExt.Label(new Rect(370, 230, 540, 220), popupText, popupStyle);

		if (popupOneButton)
		{
			if (GUIExt.Button(new Rect(540, 480, 200, 80), popupLabel1, popupStyle))
				PopupClicked(popupName1);
		}
		else
		{
			if (GUIExt.Button(new Rect(390, 480, 200, 80), popupLabel1, popupStyle))
				PopupClicked(popupName1);
			else if (GUIExt.Button(new Rect(690, 480, 200, 80), popupLabel2, popupStyle))
				PopupClicked(popupName2);
		}
	}

	void PopupClicked(string buttonName)
	{
		clickedButton = buttonName;
		if (popupClosesItself)
			RemovePopup();
	}

	/***** Hero and levels *****/

	/// <summary>
	/// "Jai", "Veeru" or "Basanti"; the prefab is Prefabs/Player/Player_name. The last hero other
	/// than Basanti comes back after a bonus level.
	/// </summary>
	public void LoadCharacter(string characterName)
	{
		selectedChar = Resources.Load("Prefabs/Player/Player_" + characterName) as GameObject;
		if (characterName != "Basanti")
			heroName = characterName;
	}

	/// <summary>
	/// Loads the named level scene; a bonus level picked on the map loads its bonus scene.
	/// </summary>
	public void SetLevelToLoad(string levelName)
	{
		if (LevelManager.GetInstance().isBonusLevel)
		{
			SetBonusLevelToLoad();
			return;
		}
		LoadLevel(levelName);
	}

	public void SetBonusLevelToLoad()
	{
		LoadLevel(((BonusLevelType)LevelManager.GetInstance().GetSelectedLevel()).ToString());
	}

	void LoadLevel(string levelName)
	{
		LeaveLevel();
		Time.timeScale = 1;
		RemovePopup();
		// Until play begins the game stays out of IN_GAME, as the in-level tutorial expects.
		gameState = GameState.INVENTORY;
		isLoadingLevel = true;
		levelToLoad = levelName;
		loadFrame = Time.frameCount;
		Application.LoadLevel(levelName);
	}

	void LoadMenu()
	{
		LeaveLevel();
		LoadCharacter(heroName);
		SetGameState(GameState.LEVEL_SELECTION);
		Application.LoadLevel(MENU_LEVEL);
	}

	void LeaveLevel()
	{
		// Rounds fired and dynamite thrown in the level are spent for good.
		if (isLevelLoaded)
		{
			WeaponManager weapons = WeaponManager.GetInstance();
			foreach (Weapon gun in new Weapon[] { weapons.revolver, weapons.rifle, weapons.shotgun, weapons.subMachineGun })
				weapons.SetAmmunition(gun, gun.ammunition);
			PlayerPrefManager.SetInt("dynamiteCount", weapons.dynamiteCount);
		}
		CancelInvoke("ApplyStateToSet");
		hasStateToSet = false;
		isBonusPlaying = false;
		isLevelLoaded = false;
		isReachedLevelEnd = false;
	}

	void OnLevelWasLoaded(int level)
	{
		spawners.Clear();
		foreach (System.Type type in new System.Type[] { typeof(AISpawnManager), typeof(BonusLevelAISpawner), typeof(BottleSpawnManager) })
		{
			Component spawner = FindObjectOfType(type) as Component;
			if (spawner != null)
			{
				spawner.gameObject.SetActive(false);
				spawners.Add(spawner.gameObject);
			}
		}
	}

	/// <summary>
	/// A level scene's comic plays first, then its tutorial until Tutorial_ok, then play begins.
	/// </summary>
	void StartLevel()
	{
		isLevelLoaded = true;

		if (Camera.main != null && Camera.main.GetComponent<CameraFollow>() != null)
			Camera.main.GetComponent<CameraFollow>().Init();

		BonusHUD bonusHUD = FindObjectOfType(typeof(BonusHUD)) as BonusHUD;
		if (bonusHUD != null)
			bonusHUD.Init();

		// The story HUD draws for InputController only; with Basanti it only lends its places to
		// the pickup popups.
		GameObject hud = GameObject.Find("HUD");
		if (hud != null && PlayerManager.GetInstance().basantiControl != null)
			hud.GetComponent<HUD>().enabled = false;

		// The bonus timer counts only while IN_GAME.
		if (LevelManager.GetInstance().isBonusLevel && BonusLevelManager.Instance != null)
		{
			BonusLevelManager.Instance.SendMessage("StartTimer");
			BonusLevelManager.Instance.SetLastPlayedTime(LevelManager.GetInstance().GetSelectedLevel());
			isBonusPlaying = true;
		}

		comic = FindObjectOfType(typeof(ComicScreenController)) as ComicScreenController;
		tutorialPanel = null;
		Tutorial tutorial = FindObjectOfType(typeof(Tutorial)) as Tutorial;
		TutorialWeb tutorialWeb = FindObjectOfType(typeof(TutorialWeb)) as TutorialWeb;
		if (tutorial != null)
			tutorialPanel = tutorial.transform.parent.gameObject;
		else if (tutorialWeb != null)
			tutorialPanel = tutorialWeb.transform.parent.gameObject;

		if (comic != null || tutorialPanel != null)
			SetControls(false);

		if (comic == null)
			ShowTutorialOrPlay();
		else if (tutorialPanel != null)
			tutorialPanel.SetActive(false);
	}

	void ShowTutorialOrPlay()
	{
		if (tutorialPanel != null)
		{
			if (PlayerPrefManager.GetInt(PlayerVariable.IsTutorialComplete) == 0)
			{
				tutorialPanel.SetActive(true);
				return;
			}
			tutorialPanel.SetActive(false);
		}
		SetControls(true);
		SetGameState(GameState.IN_GAME);
	}

	public void SetControls(bool show)
	{
		GameObject player = PlayerManager.GetInstance().playerObject;
		if (player == null)
			return;

		if (player.GetComponent<InputController>() != null)
			player.GetComponent<InputController>().ShowControls = show;
		if (player.GetComponent<BasantiInput>() != null)
			player.GetComponent<BasantiInput>().ShowControls = show;
	}

	/// <summary>
	/// The level's coins go into money. A story level keeps its best score, the total score is the
	/// sum of the best scores, and the chapter, score and full-health achievements are counted.
	/// </summary>
	void CompleteLevel()
	{
		PlayerManager player = PlayerManager.GetInstance();
		LevelManager level = LevelManager.GetInstance();

		player.AddMoney(player.levelCoins);
		int totalScore = player.GetTotalScore();

		if (!level.isBonusLevel)
		{
			int selected = level.GetSelectedLevel();
			int bestScore = player.GetScore(selected);
			if (player.levelScore > bestScore)
			{
				totalScore += player.levelScore - bestScore;
				PlayerPrefManager.SetInt(PlayerVariable.LevelScore + selected, player.levelScore);
			}

			AchievementsManager achievements = AchievementsManager.GetInstance();
			if (achievements != null)
			{
				// Chapters 0 to 3 are the first four achievements.
				achievements.SetAchievedCount((ACHIEVEMENTS_LIST)level.GetChapterNum(), selected);
				achievements.SetAchievedCount(ACHIEVEMENTS_LIST.AMATEUR, totalScore, true);
				achievements.SetAchievedCount(ACHIEVEMENTS_LIST.SLICK, totalScore, true);
				achievements.SetAchievedCount(ACHIEVEMENTS_LIST.GENIUS, totalScore, true);
				if (player.playerHealth >= player.maxHealth)
					achievements.SetAchievedCount(ACHIEVEMENTS_LIST.OUTSTANDING, selected);
			}

			// The next bonus level opens as the story goes on; replays never close one.
			if (BonusLevelManager.Instance != null && level.GetChapterNum() + level.GetLevelNum() > PlayerPrefManager.GetInt(PlayerVariable.BonusUnlocks))
				BonusLevelManager.Instance.UnlockBonusLevel();
		}

		SaveAchievements(totalScore);

		SetScreenText(GameState.LEVEL_COMPLETE, "scoreText", player.levelScore.ToString());
		SetScreenText(GameState.LEVEL_COMPLETE, "coinsText", player.levelCoins.ToString());
	}

	/// <summary>
	/// SaveAchievedDetails also writes the total score from the GENIUS count, which stops following
	/// the score once that achievement is won; the total is written after it.
	/// </summary>
	void SaveAchievements(int totalScore)
	{
		if (AchievementsManager.GetInstance() != null)
			AchievementsManager.GetInstance().SaveAchievedDetails();
		PlayerPrefManager.SetInt(PlayerVariable.TotalScore, totalScore);
	}

	/***** Saving and purchases *****/

	public void SaveGameData()
	{
		if (DataSync.Instance != null && PlayerManager.GetInstance().fbID != string.Empty)
			DataSync.Instance.SaveGameData();
	}

	public void RemoveAds()
	{
		if (AdManger.GetInstance() != null)
			AdManger.GetInstance().RemoveADS();
	}

	public void RemoveAdsButton()
	{
		InAppScreen inAppScreen = FindObjectOfType(typeof(InAppScreen)) as InAppScreen;
		if (inAppScreen != null)
			inAppScreen.removeAds.SetActiveRecursively(false);
	}
}

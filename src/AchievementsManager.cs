/*
 * Tracks twenty achievements in a persistent singleton. Start builds parallel lists of
 * description, target count and coin reward, and loads each progress count and four flag strings
 * from PlayerPrefManager, writing default all-'0' strings when a key is empty. Gameplay code
 * reports progress through SetAchievedCount, which updates the counts and per-level flags, marks
 * an achievement unlocked once its count reaches the target, and starts a popup. Update slides
 * that popup up, holds it, then slides it down, while OnGUI draws it. Progress stays in memory
 * until SaveAchievedDetails writes every count and flag string back.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Utils;

public partial class AchievementsManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and null until then, so GetInstance returns null if it is called
	/// before any instance has woken.
	/// </summary>
	private static AchievementsManager instance;

	/// <summary>
	/// Index i of achievementDsc, redeemCoins, toAchieveCount and achievedCount always describes
	/// the same achievement, and that index is the ACHIEVEMENTS_LIST value cast to int, so entries
	/// must be added in enum order.
	/// </summary>
	public List<string> achievementDsc;

	public List<int> redeemCoins;

	private List<int> achievedCount;

	private List<int> toAchieveCount;

	private int sambaDefeatCount;

	private int kaliaDefeatCount;

	private int gabbarDefeatCount;

	private int revolverKillCount;

	private int rifleKillCount;

	private int shotgunKillCount;

	private int machinegunKillCount;

	private int grenadeKillCount;

	private int coinbagCount;

	private int mediKitCount;

	private int ammoPackCount;

	private int completedLevelsWithFullHealth;

	/// <summary>
	/// One character per achievement, set to '1' once it is unlocked; its twenty characters match
	/// the twenty list entries.
	/// </summary>
	private string achievementsStatus;

	/// <summary>
	/// One '0'/'1' character per level index, set the first time that level is reported for
	/// OUTSTANDING; the index passed must be below its length of twelve.
	/// </summary>
	private string levelsStatusWithFullHealth;

	/// <summary>
	/// One character per level index, shared by all four chapter achievements, so a level adds to a
	/// chapter count only the first time it is reported.
	/// </summary>
	private string completedLevels;

	/// <summary>
	/// One character per achievement, set to '1' once RedeemCoins has paid that reward.
	/// </summary>
	public string redeemCoinsStatus;

	private Image achievementPopup;

	private string popupText = string.Empty;

	private string popupTitleText = string.Empty;

	private GUIStyle popupTextStyle;

	/// <summary>
	/// True for the whole animation: sliding in, holding and sliding out.
	/// </summary>
	private bool popupIsActive;

	/// <summary>
	/// Set once the popup reaches its top position; while it is true, CheckLimits holds the popup
	/// and then slides it out.
	/// </summary>
	private bool isPopupShown;

	/// <summary>
	/// Seconds the popup has been held at the top, compared with popupShownTime.
	/// </summary>
	private float timer;

	private float popupShownTime = 2f;

	/// <summary>
	/// Slide speed in GUI pixels per second.
	/// </summary>
	public float speed = 90f;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
			// Keeps the single instance, and its in-memory progress, across scene loads; any later
			// copy destroys itself so progress is not split between two objects.
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Start()
	{
		this.redeemCoins = new List<int>();
		this.toAchieveCount = new List<int>();
		this.achievementDsc = new List<string>();
		this.achievementDsc.Add("Complete Chapter - 1 \n Ramgarh Station");
		this.toAchieveCount.Add(3);
		this.redeemCoins.Add(500);
		this.achievementDsc.Add("Complete Chapter - 2 \n Ramgarh Village");
		this.toAchieveCount.Add(3);
		this.redeemCoins.Add(1000);
		this.achievementDsc.Add("Complete Chapter - 3 \n Ramgarh Festival");
		this.toAchieveCount.Add(3);
		this.redeemCoins.Add(2000);
		this.achievementDsc.Add("Complete Chapter - 4 \n Gabbar's Hideout");
		this.toAchieveCount.Add(3);
		this.redeemCoins.Add(5000);
		this.achievementDsc.Add("Defeat Samba 5 times");
		this.toAchieveCount.Add(5);
		this.redeemCoins.Add(2000);
		this.achievementDsc.Add("Defeat Kaalia 5 times");
		this.toAchieveCount.Add(5);
		this.redeemCoins.Add(3000);
		this.achievementDsc.Add("Defeat Gabbar 5 times");
		this.toAchieveCount.Add(5);
		this.redeemCoins.Add(5000);
		this.achievementDsc.Add("Kill 300 enemies with\nRevolver");
		this.toAchieveCount.Add(300);
		this.redeemCoins.Add(200);
		this.achievementDsc.Add("Kill 300 enemies with\nRifle");
		this.toAchieveCount.Add(300);
		this.redeemCoins.Add(300);
		this.achievementDsc.Add("Kill 300 enemies with\nShotgun");
		this.toAchieveCount.Add(300);
		this.redeemCoins.Add(400);
		this.achievementDsc.Add("Kill 300 enemies with\nMachine Gun");
		this.toAchieveCount.Add(300);
		this.redeemCoins.Add(500);
		this.achievementDsc.Add("Kill 100 enemies with\nGrenades");
		this.toAchieveCount.Add(100);
		this.redeemCoins.Add(500);
		this.achievementDsc.Add("Collect 300 coin bags");
		this.toAchieveCount.Add(300);
		this.redeemCoins.Add(500);
		this.achievementDsc.Add("Collect 300 medical kits");
		this.toAchieveCount.Add(300);
		this.redeemCoins.Add(500);
		this.achievementDsc.Add("Collect 300 ammo packs");
		this.toAchieveCount.Add(300);
		this.redeemCoins.Add(500);
		this.achievementDsc.Add("Score a total of\n10,000 points");
		this.toAchieveCount.Add(10000);
		this.redeemCoins.Add(1000);
		this.achievementDsc.Add("Score a total of\n50,000 points");
		this.toAchieveCount.Add(50000);
		this.redeemCoins.Add(3000);
		this.achievementDsc.Add("Score a total of\n1,00,000 points");
		this.toAchieveCount.Add(100000);
		this.redeemCoins.Add(10000);
		this.achievementDsc.Add("Unlock all levels");
		this.toAchieveCount.Add(11);
		this.redeemCoins.Add(5000);
		this.achievementDsc.Add("Complete all levels\nwith full health");
		this.toAchieveCount.Add(11);
		this.redeemCoins.Add(10000);
		// Counts are loaded in the same order as the entries above, because SaveAchievedDetails
		// writes them back by enum index.
		this.achievedCount = new List<int>();
		this.achievedCount.Add(PlayerPrefManager.GetInt("chapter1Status"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("chapter2Status"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("chapter3Status"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("chapter4Status"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("sambaDefeatCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("kaliaDefeatCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("gabbarDefeatCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("revolverKillCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("rifleKillCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("shotgunKillCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("machinegunKillCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("grenadeKillCount"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("coinBagsCollected"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("mediKitsCollected"));
		this.achievedCount.Add(PlayerPrefManager.GetInt("ammoCollected"));
		int totalScore = PlayerPrefManager.GetInt("totalScore");
		// The three score tiers start from one stored total; after that, each tier advances
		// separately in memory.
		this.achievedCount.Add(totalScore);
		this.achievedCount.Add(totalScore);
		this.achievedCount.Add(totalScore);
		this.achievedCount.Add(PlayerPrefManager.GetInt("unlockedLevel"));
		this.completedLevelsWithFullHealth = PlayerPrefManager.GetInt("levelsCompletedWithFullHealth");
		this.achievedCount.Add(this.completedLevelsWithFullHealth);
		// A default flag string is written to storage only when the stored value is empty;
		// otherwise the stored string replaces the default.
		this.achievementsStatus = "00000000000000000000";
		if (PlayerPrefManager.GetString("achievementStatus") == string.Empty)
		{
			PlayerPrefManager.SetString("achievementStatus", this.achievementsStatus);
		}
		else
		{
			this.achievementsStatus = PlayerPrefManager.GetString("achievementStatus");
		}
		this.completedLevels = "000000000000";
		if (PlayerPrefManager.GetString("CompletedLevels") == string.Empty)
		{
			PlayerPrefManager.SetString("CompletedLevels", this.completedLevels);
		}
		else
		{
			this.completedLevels = PlayerPrefManager.GetString("CompletedLevels");
		}
		this.levelsStatusWithFullHealth = "000000000000";
		if (PlayerPrefManager.GetString("levelStatus") == string.Empty)
		{
			PlayerPrefManager.SetString("levelStatus", this.levelsStatusWithFullHealth);
		}
		else
		{
			this.levelsStatusWithFullHealth = PlayerPrefManager.GetString("levelStatus");
		}
		this.redeemCoinsStatus = "00000000000000000000";
		if (PlayerPrefManager.GetString("redeemCoinsStatus") == string.Empty)
		{
			PlayerPrefManager.SetString("redeemCoinsStatus", this.redeemCoinsStatus);
		}
		else
		{
			this.redeemCoinsStatus = PlayerPrefManager.GetString("redeemCoinsStatus");
		}
		// The popup's draw area y is the value that CheckLimits moves to slide it.
		this.achievementPopup = (Image)ScriptableObject.CreateInstance("Image");
		this.achievementPopup.Init(new Rect(287f, 768f, 450f, 85f), "Textures/achievementbg", false);
		this.popupTextStyle = new GUIStyle();
		// Wider screens get a larger font: a width of 800 or less uses the 16 font, up to 1024
		// uses 18, and anything wider uses 32.
		if (Screen.width <= 800)
		{
			this.popupTextStyle.font = (Font)Resources.Load("Fonts/GOODGIRL16");
		}
		else if (Screen.width <= 1024)
		{
			this.popupTextStyle.font = (Font)Resources.Load("Fonts/GOODGIRL18");
		}
		else if (Screen.width > 1024)
		{
			this.popupTextStyle.font = (Font)Resources.Load("Fonts/GOODGIRL32");
		}
		this.popupTextStyle.normal.textColor = Color.black;
		this.popupTextStyle.alignment = TextAnchor.MiddleCenter;
	}

	public static AchievementsManager GetInstance()
	{
		return AchievementsManager.instance;
	}

	private void Update()
	{
		if (this.popupIsActive)
		{
			this.CheckLimits();
		}
	}

	private void OnGUI()
	{
		if (this.popupIsActive)
		{
			this.achievementPopup.DrawGUI();
			// Both labels share this style and the title leaves it yellow, so the colour is reset
			// before the heading is drawn.
			this.popupTextStyle.normal.textColor = Color.black;
			// Both labels use the popup's full rect with centred text, so moving y 15 up for the
			// heading and 15 down for the title stacks them 30 pixels apart.
			Rect textPosition = new Rect(this.achievementPopup._drawArea.x, this.achievementPopup._drawArea.y - 15f, this.achievementPopup._drawArea.width, this.achievementPopup._drawArea.height);
			GUI.Label(textPosition, this.popupText, this.popupTextStyle);
			this.popupTextStyle.normal.textColor = Color.yellow;
			Rect titlePosition = new Rect(this.achievementPopup._drawArea.x, this.achievementPopup._drawArea.y + 15f, this.achievementPopup._drawArea.width, this.achievementPopup._drawArea.height);
			GUI.Label(titlePosition, this.popupTitleText, this.popupTextStyle);
		}
	}

	/// <summary>
	/// If a popup is already animating, only its texts change; the slide continues from its current
	/// position.
	/// </summary>
	private void ShowAchievementPopup(int achievementIndex)
	{
		this.popupText = "ACHIEVEMENT UNLOCKED";
		this.popupTitleText = this.GetTitle(achievementIndex);
		this.popupIsActive = true;
	}

	private void CheckLimits()
	{
		// The top stop is where the popup's bottom edge meets the screen's bottom edge; the hidden
		// line is the screen's bottom edge.
		float popupTop = Screen.height - this.achievementPopup._drawArea.height;
		float popupHiddenY = Screen.height;
		float step = Time.deltaTime * this.speed;
		// When Time.deltaTime is zero, as with a zero time scale, a fixed 0.02 s step is used, for
		// example 1.8 pixels per frame at speed 90.
		if (step == 0f)
		{
			step = 0.02f * this.speed;
		}
		if (!this.isPopupShown)
		{
			// GUI y grows downward, so subtracting moves the popup up.
			this.achievementPopup._drawArea.y = this.achievementPopup._drawArea.y - step;
			if (this.achievementPopup._drawArea.y <= popupTop)
			{
				this.isPopupShown = true;
			}
		}
		else if (this.timer >= this.popupShownTime)
		{
			// The slide out stops at or just past the hidden line and y is not reset, so the next
			// popup slides up from there.
			this.achievementPopup._drawArea.y = this.achievementPopup._drawArea.y + step;
			if (this.achievementPopup._drawArea.y >= popupHiddenY)
			{
				this.popupIsActive = false;
				this.isPopupShown = false;
				this.timer = 0f;
			}
		}
		else
		{
			// The same step as the slide, so the hold also ends while the time scale is zero.
			this.timer += step / this.speed;
		}
	}

	public void SetAchievedCount(ACHIEVEMENTS_LIST achievement, int val, bool needToReplace = false)
	{
		int index = (int)achievement;
		// For the four chapter achievements, val is a level index into completedLevels, not an
		// amount. The count rises by one only for an unseen level, so reporting level 2 twice for
		// SAVIOUR adds one.
		if (achievement == ACHIEVEMENTS_LIST.SAVIOUR || achievement == ACHIEVEMENTS_LIST.CHALLENGER || achievement == ACHIEVEMENTS_LIST.HERO || achievement == ACHIEVEMENTS_LIST.DAREDEVIL)
		{
			if (this.completedLevels[val] == '0')
			{
				char[] completedFlags = this.completedLevels.ToCharArray();
				completedFlags[val] = '1';
				this.completedLevels = new string(completedFlags);
				this.achievedCount[index]++;
			}
		}
		else if (achievement == ACHIEVEMENTS_LIST.OUTSTANDING)
		{
			// OUTSTANDING uses the same scheme, with levelsStatusWithFullHealth as its per-level
			// flags.
			if (this.levelsStatusWithFullHealth[val] == '0')
			{
				char[] fullHealthFlags = this.levelsStatusWithFullHealth.ToCharArray();
				fullHealthFlags[val] = '1';
				this.levelsStatusWithFullHealth = new string(fullHealthFlags);
				this.achievedCount[index]++;
			}
		}
		else if (this.achievementsStatus[index] == '0')
		{
			if (needToReplace)
			{
				this.achievedCount[index] = val;
			}
			else
			{
				this.achievedCount[index] += val;
			}
		}
		// This runs after every branch. The first time a count reaches its target, for example 300
		// of 300 kills, the flag is set and the popup starts; later calls find '1' and show
		// nothing.
		if (this.achievementsStatus[index] == '0' && this.achievedCount[index] >= this.toAchieveCount[index])
		{
			char[] statusFlags = this.achievementsStatus.ToCharArray();
			statusFlags[index] = '1';
			this.achievementsStatus = new string(statusFlags);
			this.ShowAchievementPopup(index);
		}
	}

	public float GetAchievedPercent(int achievement)
	{
		// Both values become floats before the division, so 150 of 300 gives 0.5 rather than
		// integer 0; a count past its target gives more than 1.
		float achieved = this.achievedCount[achievement];
		float target = this.toAchieveCount[achievement];
		return achieved / target;
	}

	public void SaveAchievedDetails()
	{
		// Each key matches the one Start reads for the same enum index, so a count saved here is
		// the count loaded on the next start.
		PlayerPrefManager.SetInt("chapter1Status", this.achievedCount[(int)ACHIEVEMENTS_LIST.SAVIOUR]);
		PlayerPrefManager.SetInt("chapter2Status", this.achievedCount[(int)ACHIEVEMENTS_LIST.CHALLENGER]);
		PlayerPrefManager.SetInt("chapter3Status", this.achievedCount[(int)ACHIEVEMENTS_LIST.HERO]);
		PlayerPrefManager.SetInt("chapter4Status", this.achievedCount[(int)ACHIEVEMENTS_LIST.DAREDEVIL]);
		PlayerPrefManager.SetInt("sambaDefeatCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.WINNER]);
		PlayerPrefManager.SetInt("kaliaDefeatCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.CHAMPION]);
		PlayerPrefManager.SetInt("gabbarDefeatCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.MASTER]);
		PlayerPrefManager.SetInt("revolverKillCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.ACE]);
		PlayerPrefManager.SetInt("rifleKillCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.ELIMINATOR]);
		PlayerPrefManager.SetInt("shotgunKillCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.DISTINGUISHED]);
		PlayerPrefManager.SetInt("machinegunKillCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.EXPERT]);
		PlayerPrefManager.SetInt("grenadeKillCount", this.achievedCount[(int)ACHIEVEMENTS_LIST.BOMBER]);
		PlayerPrefManager.SetInt("coinBagsCollected", this.achievedCount[(int)ACHIEVEMENTS_LIST.GOLD_DIGGER]);
		PlayerPrefManager.SetInt("mediKitsCollected", this.achievedCount[(int)ACHIEVEMENTS_LIST.STRONG]);
		PlayerPrefManager.SetInt("ammoCollected", this.achievedCount[(int)ACHIEVEMENTS_LIST.FIRE_POWER]);
		// GENIUS, the highest tier, follows the total longest; AMATEUR and SLICK are rebuilt from
		// this same key on the next load.
		PlayerPrefManager.SetInt("totalScore", this.achievedCount[(int)ACHIEVEMENTS_LIST.GENIUS]);
		PlayerPrefManager.SetInt("unlockedLevel", this.achievedCount[(int)ACHIEVEMENTS_LIST.SKILLFULL]);
		PlayerPrefManager.SetInt("levelsCompletedWithFullHealth", this.achievedCount[(int)ACHIEVEMENTS_LIST.OUTSTANDING]);
		PlayerPrefManager.SetString("achievementStatus", this.achievementsStatus);
		PlayerPrefManager.SetString("levelStatus", this.levelsStatusWithFullHealth);
		PlayerPrefManager.SetString("redeemCoinsStatus", this.redeemCoinsStatus);
		PlayerPrefManager.SetString("CompletedLevels", this.completedLevels);
	}

	public string GetTitle(int achievementIndex)
	{
		// Returns the enum member's name, such as SAVIOUR; an int with no matching member gives
		// its number as text.
		return ((ACHIEVEMENTS_LIST)achievementIndex).ToString();
	}

	public bool IsAchievementUnLocked(int achievementIndex)
	{
		// An index of twenty or more is outside the status string and throws.
		return this.achievementsStatus[achievementIndex] == '1';
	}

	public void RedeemCoins(int achievementIndex)
	{
		// Each reward is paid only once, because the flag is set before AddMoney and a repeat call
		// for the same index does nothing. The flag reaches storage only when SaveAchievedDetails
		// runs.
		if (this.redeemCoinsStatus[achievementIndex] == '0')
		{
			char[] redeemFlags = this.redeemCoinsStatus.ToCharArray();
			redeemFlags[achievementIndex] = '1';
			this.redeemCoinsStatus = new string(redeemFlags);
            PlayerManager.GetInstance().AddMoney(redeemCoins[achievementIndex]);
        }
	}

	public void PostToFacebook(int achievementIndex)
	{
		UnityEngine.Debug.Log("Post to Facebook");
	}
}

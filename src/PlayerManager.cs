using UnityEngine;
using Utils;

/// <summary>
/// The hero in play and the player's data: health, the level's score and coins, kills, the
/// partner backup and the Facebook identity. Money and scores are saved through PlayerPrefManager.
/// Single shared instance created on first GetInstance.
/// </summary>
public class PlayerManager
{
	private static PlayerManager _instance = null;

	public GameObject playerObject;
	public PlayerController pControl;
	public BasantiController basantiControl;

	public float maxHealth = 100.0f;
	public float playerHealth = 100.0f;
	public int medikitValue = 25;
	public float throwForce = 500.0f;

	public int levelScore;
	public int levelCoins;

	public bool isBackupActive;
	public bool isBackupGone;

	// Empty until the web page reports a login.
	public string fbID = string.Empty;
	public string fbName = string.Empty;
	public string fbEmailID = string.Empty;

	private int killedEnemies;

	private PlayerManager()
	{
	}

	public static PlayerManager GetInstance()
	{
		if (_instance == null)
			_instance = new PlayerManager();

		return _instance;
	}

	/// <summary>
	/// Spawns the chosen hero at the level's SpawnPointStart and starts the level's tallies afresh.
	/// </summary>
	public void InitPlayer(GameObject selectedChar)
	{
		Vector3 spawnPos = Vector3.zero;
		GameObject spawnPoint = GameObject.Find("SpawnPointStart");
		if (spawnPoint != null)
			spawnPos = spawnPoint.transform.position;

		playerObject = Object.Instantiate(selectedChar, spawnPos, selectedChar.transform.rotation) as GameObject;
		pControl = playerObject.GetComponent<PlayerController>();
		basantiControl = playerObject.GetComponent<BasantiController>();

		playerHealth = maxHealth;
		levelScore = 0;
		levelCoins = 0;
		killedEnemies = 0;
		isBackupActive = false;
		isBackupGone = false;
	}

	public Transform GetPlayerTransform()
	{
		return playerObject.transform;
	}

	/// <summary>
	/// Every hit flashes the HUD impact; showHitParticle (melee and boss hits) also bursts the hit
	/// particle on the hero. At no health the hero dies and the game is over; later hits are
	/// ignored.
	/// </summary>
	public void ApplyDamage(float damage, bool showHitParticle)
	{
		if (playerHealth <= 0)
			return;

		playerHealth = Mathf.Max(0, playerHealth - damage);

		GameObject hud = GameObject.Find(basantiControl != null ? "BonusHUD" : "HUD");
		if (hud != null)
			hud.SendMessage("ShowImpact");

		if (showHitParticle)
		{
			if (pControl != null)
				pControl.ShowHitParticle();
			else if (basantiControl != null)
				basantiControl.ShowHitParticle();
		}

		if (playerHealth <= 0)
		{
			GameManager.GetInstance().SetControls(false);
			// A hero in the air takes the dead pose on landing (PlayerController.EndJump).
			if (pControl != null && !pControl.IsJumping)
				pControl.ChangeAnimState(PlayerState.DEAD);
			else if (basantiControl != null)
				basantiControl.ChangeAnimState(CharState.Dead);
			GameManager.GetInstance().SetGameStateToSet(GameManager.GameState.GAME_OVER);
		}
	}

	/// <summary>
	/// A health pickup: adds up to maxHealth and counts toward the medical kits achievement.
	/// </summary>
	public void ConsumeHealth(int value)
	{
		playerHealth = Mathf.Min(maxHealth, playerHealth + value);

		if (AchievementsManager.GetInstance() != null)
			AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.STRONG, 1, false);
	}

	public void AddScore(int score)
	{
		levelScore += score;
	}

	public void AddMoney(int amount)
	{
		PlayerPrefManager.SetInt(PlayerVariable.Money, PlayerPrefManager.GetInt(PlayerVariable.Money) + amount);
	}

	/// <summary>
	/// Best saved score of a level, by level index.
	/// </summary>
	public int GetScore(int level)
	{
		return PlayerPrefManager.GetInt(PlayerVariable.LevelScore + level);
	}

	public int GetTotalScore()
	{
		return PlayerPrefManager.GetInt(PlayerVariable.TotalScore);
	}

	/// <summary>
	/// Each kill adds one; calling the partner (reset true) starts the count again.
	/// </summary>
	public void SetKilledEnemyCount(bool reset)
	{
		if (reset)
			killedEnemies = 0;
		else
			killedEnemies++;
	}

	public int GetKilledEnemies()
	{
		return killedEnemies;
	}
}

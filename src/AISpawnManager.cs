/*
 * Drives enemy spawning for a level. Start loads per-level timing tables, briefly creates each
 * enemy type of the current chapter, then starts two Invoke loops. SpawnTimer steps through
 * enemiesList, unlocking one more type per round and setting the spawn interval. InstantiateAI
 * places a random unlocked enemy off-screen on a side chosen from the player's state, then
 * reschedules itself. Enemies are tracked in spawnedEnemies so StopSpawningAI can destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

public class AISpawnManager : MonoBehaviour
{
	public bool isBonusLevel;
	[System.Serializable]
	public class AIMaterials
	{
		public Material meleeSword;
		public Material meleeKick;
		public Material meleeKnife;
		public Material rangeKnife;
		public Material rangeRevolver;
		public Material rangeRifle;
		public Material rangeShotgun;
		public Material rangeBottle;
		public Material rangeGrenade;
	}
	//Singleton Pattern
	private static AISpawnManager instance;

	/// <summary>
	/// Returns the live list, which may hold destroyed entries until the next spawn prunes them.
	/// </summary>
	public List<GameObject> SpawnedEnemies {

		get {
			return spawnedEnemies;
		}
	}

	private List<GameObject> spawnedEnemies;

	private float playerIdleTime;

	private enum SpawnDirection
	{
		LEFT,
		RIGHT
	}

	private SpawnDirection direction = SpawnDirection.RIGHT;
	private Vector3 aiSpawnPos;

	/// <summary>
	/// Seconds until the next SpawnTimer round, indexed like enemiesList; levels 0 to 2 append four
	/// entries.
	/// </summary>
	public List<float> nextEnemyTimer;
	public List<float> aiSpawnTimer;
	private float spawnTime;
	private int spawnTimerCallCount;

	/// <summary>
	/// Types unlocked so far; grows by one each round until it matches enemiesList.
	/// </summary>
	private List<AI.AIType> aiToSpawn;

	public GameObject enemyPrefab1_1;
	public GameObject enemyPrefab1_2;
	public GameObject enemyPrefab2;
	public GameObject enemyPrefab3_1;
	public GameObject enemyPrefab3_2;
	public GameObject enemyPrefab3_3;
	public GameObject enemyPrefab4_1;
	public GameObject enemyPrefab4_2;
	public GameObject enemyPrefab4_3;



	public GameObject collectablePrefab;
	public	List<AI.AIType> enemiesList;
	private bool isInvokeCalled=false;

	void Awake ()
	{
		instance = this;
		PlayerManager.GetInstance ().InitPlayer (GameManager.GetInstance ().selectedChar);
	}

	public static AISpawnManager GetInstance ()
	{
		return instance;
	}

	void Start ()
	{
		aiToSpawn = new List<AI.AIType> ();
		aiSpawnPos = Vector3.zero;
		spawnedEnemies = new List<GameObject> ();

		SetValuesBasedOnLevel ();

		switch (LevelManager.GetInstance().GetChapterNum()) {
		case 0:
			InitPrefabs(AI.AIType.MEELE_KICK);
			InitPrefabs(AI.AIType.MEELE_KNIFE);
			InitPrefabs(AI.AIType.RANGE_REVOLVER);
			InitPrefabs(AI.AIType.RANGE_KNIFE);
			break;
		case 1:
			InitPrefabs(AI.AIType.MEELE_KNIFE);
			InitPrefabs(AI.AIType.MEELE_SWORD);
			InitPrefabs(AI.AIType.RANGE_RIFLE);
			InitPrefabs(AI.AIType.RANGE_BOTTLE);
			break;
		case 2:
			InitPrefabs(AI.AIType.MEELE_SWORD);
			InitPrefabs(AI.AIType.RANGE_REVOLVER);
			InitPrefabs(AI.AIType.RANGE_RIFLE);
			InitPrefabs(AI.AIType.RANGE_GRENADE);
			break;
		case 3:
			InitPrefabs(AI.AIType.RANGE_REVOLVER);
			InitPrefabs(AI.AIType.RANGE_RIFLE);
			InitPrefabs(AI.AIType.RANGE_SHOTGUN);
			InitPrefabs(AI.AIType.MEELE_KNIFE);
			break;
		default:
			break;
		}
		SpawnTimer ();
	}
	void InitPrefabs(AI.AIType aiType){
		// On devices reporting more than 512 MB, one enemy of this type is created at the camera
		// and destroyed at once; otherwise nothing happens.
		if(SystemInfo.systemMemorySize>512){
			GameObject spawnedAI =LoadAIPrefab (aiType, Camera.main.transform.position);
			Destroy(spawnedAI);
		}
	}
	void Update ()
	{
		if (PlayerManager.GetInstance ().pControl.GetCurrentPlayerState () == PlayerState.DEAD) {
			// Only the spawn loop stops; SpawnTimer keeps rescheduling itself.
			CancelInvoke ("InstantiateAI");
		}
	}

	private void  InstantiateAI ()
	{
		// An idle player makes the side alternate each spawn; otherwise enemies enter on the side
		// the player faces, right for a positive DirectionInteger.
		if (PlayerManager.GetInstance ().pControl.GetCurrentPlayerState () == PlayerState.Idle) {
			if(direction == SpawnDirection.LEFT){
				SetSpawnDirection (SpawnDirection.RIGHT);
			}else{
				SetSpawnDirection(SpawnDirection.LEFT);
			}
		} else {
			if (PlayerManager.GetInstance ().pControl.DirectionInteger () > 0) {
				SetSpawnDirection (SpawnDirection.RIGHT);
			} else {
				SetSpawnDirection (SpawnDirection.LEFT);
			}
		}
		aiSpawnPos= new Vector3(aiSpawnPos.x,aiSpawnPos.y,0);


		GameObject spawnedAI = LoadAIPrefab(aiToSpawn[Random.Range (0, aiToSpawn.Count)], aiSpawnPos);

		// Runs backwards so RemoveAt skips nothing; destroyed enemies compare equal to null.
		for (int i = spawnedEnemies.Count - 1; i >= 0; i--) {
			if(spawnedEnemies[i]==null){
				spawnedEnemies.RemoveAt(i);
			}
		}
		spawnedEnemies.Add (spawnedAI);

		// spawnTime is read now, so a round that changed it applies from the next spawn.
		Invoke ("InstantiateAI", spawnTime);
	}

	public GameObject LoadAIPrefab (AI.AIType type, Vector3 pos)
	{
		GameObject prefab = null;
		GameObject ai =null;
		switch (type) {
		case AI.AIType.MEELE_KICK:
			prefab = enemyPrefab1_1;
			break;
		case AI.AIType.RANGE_KNIFE:
			prefab = enemyPrefab1_2;
			break;
		case AI.AIType.RANGE_REVOLVER:
			prefab = enemyPrefab2;
			break;
		case AI.AIType.MEELE_KNIFE:
			prefab = enemyPrefab3_1;
			break;
		case AI.AIType.RANGE_GRENADE:
			prefab = enemyPrefab3_2;
			break;
		case AI.AIType.RANGE_RIFLE:
			prefab = enemyPrefab3_3;
			break;
		case AI.AIType.RANGE_BOTTLE:
			prefab = enemyPrefab4_1;
			break;
		case AI.AIType.RANGE_SHOTGUN:
			prefab = enemyPrefab4_2;
			break;
		case AI.AIType.MEELE_SWORD:
			prefab = enemyPrefab4_3;
			break;
		default:
			break;
		}

		ai = Instantiate (prefab, pos, Quaternion.Euler (0, 270, 0)) as GameObject;
		ai.GetComponent<AI> ().SetAIType (type, false);
		return ai;
	}

	void SetSpawnDirection (SpawnDirection dir)
	{
		direction = dir;
		if(direction == SpawnDirection.LEFT){
			// Viewport x of -1 or 2 is one screen width past the left or right edge, at 90%
			// height.
			aiSpawnPos = Camera.main.ViewportToWorldPoint (new Vector3 (-1, 0.9f, -1));
		}else{
			aiSpawnPos = Camera.main.ViewportToWorldPoint (new Vector3 (2, 0.9f, -1));
		}
	}

	void SetValuesBasedOnLevel(){
		if (LevelManager.GetInstance ().GetLevelNum () == 0) {
			nextEnemyTimer.Add(30);
			aiSpawnTimer.Add(5);
			nextEnemyTimer.Add(30);
			aiSpawnTimer.Add(3);
			nextEnemyTimer.Add(30);
			aiSpawnTimer.Add(3);
			nextEnemyTimer.Add(6);
			aiSpawnTimer.Add(2);
		} else if(LevelManager.GetInstance ().GetLevelNum () == 1){

			nextEnemyTimer.Add(15);
			aiSpawnTimer.Add(5);
			nextEnemyTimer.Add(33);
			aiSpawnTimer.Add(3);
			nextEnemyTimer.Add(36);
			aiSpawnTimer.Add(3);
			nextEnemyTimer.Add(12);
			aiSpawnTimer.Add(2);
			
		}else if(LevelManager.GetInstance ().GetLevelNum () == 2){

			nextEnemyTimer.Add(10);
			aiSpawnTimer.Add(5);
			nextEnemyTimer.Add(33);
			aiSpawnTimer.Add(3);
			nextEnemyTimer.Add(33);
			aiSpawnTimer.Add(3);
			nextEnemyTimer.Add(20);
			aiSpawnTimer.Add(2);
			
		}
	}

	private void  SpawnTimer ()
	{
		// Wraps the round index after the last enemiesList entry, so the timing tables cycle.
		if (spawnTimerCallCount == enemiesList.Count) {
			spawnTimerCallCount = 0;
		}
		// Level 0 with four enemies: round one sets 5 s, unlocks enemiesList[0], spawns after 5 s
		// and returns after 30 s; round four sets 2 s and returns after 6 s, then wraps.
		spawnTime=aiSpawnTimer[spawnTimerCallCount];
		if (aiToSpawn.Count != enemiesList.Count) {
			aiToSpawn.Add (enemiesList [spawnTimerCallCount]);
		}
		Invoke ("SpawnTimer", nextEnemyTimer[spawnTimerCallCount]);
		if(!isInvokeCalled){
			Invoke ("InstantiateAI",spawnTime);
			isInvokeCalled=true;
		}
		spawnTimerCallCount++;
	}

	public void StopSpawningAI ()
	{
		// Destroys every tracked enemy; SpawnTimer is not cancelled.
		CancelInvoke ("InstantiateAI");
		for(int i=0;i<spawnedEnemies.Count;i++){
			Destroy(spawnedEnemies[i]);
		}
		spawnedEnemies.Clear();
	}
}

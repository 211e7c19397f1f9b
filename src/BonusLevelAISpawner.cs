/*
 * Spawns enemies for a bonus level on two self-rescheduling Invoke timers. Start fills the
 * per-level timing lists, instantiates and destroys four chapter-specific enemy types once, then
 * calls SpawnTimer. Each SpawnTimer call moves one step through enemiesList, adding a type to the
 * spawn pool and setting the spawn interval. The first call also starts the InstantiateAI loop.
 * That loop places enemies beyond the screen edge and tracks them until StopSpawningAI or the
 * player's death cancels it.
 */
using UnityEngine;
using System.Collections.Generic;


public class BonusLevelAISpawner : MonoBehaviour
{
    [System.Serializable]
	public class AIMaterials{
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
	
	private enum SpawnDirection{
		LEFT,
		RIGHT
	}
	
	private SpawnDirection direction = SpawnDirection.RIGHT;
	public bool isBonusLevel;
	/// <summary>
	/// Assigned in Awake, so the most recently awakened spawner is the one GetInstance returns.
	/// </summary>
	private static BonusLevelAISpawner instance;
	
	private List<GameObject> spawnedEnemies;
	public List<GameObject> SpawnedEnemies{
		get{
			return spawnedEnemies;
		}
	}
	
	private float playerIdleTime;
	private Vector3 aiSpawnPos;
	/// <summary>
	/// Parallel to aiSpawnTimer: index i holds the delay before the next SpawnTimer step and the
	/// interval between spawns during step i. Both are indexed up to enemiesList.Count - 1, so each
	/// needs at least that many entries.
	/// </summary>
	public List<float> nextEnemyTimer;
	public List<float> aiSpawnTimer;
	private float spawnTime;
	private int spawnTimerCallCount = 0;
	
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
	
	private bool isInvokeCalled;
	
	#region Collectables
	
	public GameObject collectablePrefab;
	
	#endregion
	
	public List<AI.AIType> enemiesList;
	
	
	void Awake () {
		instance = this;
		
		PlayerManager.GetInstance().InitPlayer(GameManager.GetInstance().selectedChar);
	}
	
	public static BonusLevelAISpawner GetInstance(){
		return instance;
	}
	
	// Use this for initialization
	void Start () {
		aiToSpawn = new List<AI.AIType>();
		
		aiSpawnPos = Vector3.zero;
		spawnedEnemies = new List<GameObject>();
		
		SetValuesBasedOnLevel();
		
		int chapter = LevelManager.GetInstance().GetChapterNum();
		
		switch(chapter){
		case 1:
			InitPrefabs(AI.AIType.MEELE_KICK);
		InitPrefabs(AI.AIType.MEELE_KNIFE);
		InitPrefabs(AI.AIType.RANGE_REVOLVER);
		InitPrefabs(AI.AIType.RANGE_KNIFE);
			break;
		case 2:
			InitPrefabs(AI.AIType.MEELE_KNIFE);
		InitPrefabs(AI.AIType.MEELE_SWORD);
		InitPrefabs(AI.AIType.RANGE_RIFLE);
		InitPrefabs(AI.AIType.RANGE_BOTTLE);		
		break;
		case 3:
			InitPrefabs(AI.AIType.MEELE_SWORD);
		InitPrefabs(AI.AIType.RANGE_REVOLVER);
		InitPrefabs(AI.AIType.RANGE_RIFLE);
		InitPrefabs(AI.AIType.RANGE_GRENADE);
		break;
		case 4:
			InitPrefabs(AI.AIType.RANGE_REVOLVER);
		InitPrefabs(AI.AIType.RANGE_RIFLE);
		InitPrefabs(AI.AIType.RANGE_SHOTGUN);
		InitPrefabs(AI.AIType.MEELE_KNIFE);
		break;
		}
		
		SpawnTimer();
	}
	
	private void InitPrefabs(AI.AIType aiType){
		// The instance is created at the camera position and destroyed at once. It is never added
		// to spawnedEnemies.
		var enemy = LoadAIPrefab(aiType, Camera.main.transform.position);
		Destroy(enemy);
	}
	
	// Update is called once per frame
	void Update () {
		// Cancelling the pending call ends the spawn loop, because only InstantiateAI reschedules
		// itself. SpawnTimer keeps running.
		if(PlayerManager.GetInstance().basantiControl.GetCurrentCharState() == CharState.Dead){
			CancelInvoke("InstantiateAI");
		}
	}
	
	private void InstantiateAI(){
		// Used as the z coordinate below, so every enemy spawns on the z = 0 plane.
		float x = 0;
		
		var playerState = PlayerManager.GetInstance().basantiControl.GetCurrentCharState();
		// An idle player gets alternating sides. Otherwise enemies come from the side the player
		// faces: a positive DirectionInteger means right, and zero or negative means left.
		if(playerState == CharState.Idle){
			if(direction == SpawnDirection.LEFT){
				SetSpawnDirection(SpawnDirection.RIGHT);
			}else{
				SetSpawnDirection(SpawnDirection.LEFT);
			}
		}else{
			if(PlayerManager.GetInstance().basantiControl.DirectionInteger() > 0){
				SetSpawnDirection(SpawnDirection.RIGHT);
			}else{
				SetSpawnDirection(SpawnDirection.LEFT);
			}
		}
		aiSpawnPos = new Vector3(aiSpawnPos.x, aiSpawnPos.y, x);
		
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count -
		// 1.
		var enemy = LoadAIPrefab(aiToSpawn[UnityEngine.Random.Range(0, aiToSpawn.Count)], aiSpawnPos);
		
		// Walking backwards lets destroyed enemies, which compare equal to null, be removed
		// without skipping entries.
		for(int i = spawnedEnemies.Count - 1; i >= 0; i--){
			if(spawnedEnemies[i] == null){
				spawnedEnemies.RemoveAt(i);
			}
		}
		
		spawnedEnemies.Add(enemy);
		
		// Uses the current spawnTime, which SpawnTimer may have changed since the last spawn.
		Invoke("InstantiateAI", spawnTime);
	}
	
	public GameObject LoadAIPrefab(AI.AIType type, Vector3 pos){
		GameObject prefabToInstantiage = null;
		GameObject enemy = null;
		
		switch(type){
		case AI.AIType.MEELE_KICK:
			prefabToInstantiage = enemyPrefab1_1;
		break;
		case AI.AIType.RANGE_KNIFE:
			prefabToInstantiage = enemyPrefab1_2;
		break;
		case AI.AIType.RANGE_REVOLVER:
			prefabToInstantiage = enemyPrefab2;
		break;
		case AI.AIType.MEELE_KNIFE:
			prefabToInstantiage = enemyPrefab3_1;
		break;
		case AI.AIType.RANGE_GRENADE:
			prefabToInstantiage = enemyPrefab3_2;
		break;
		case AI.AIType.RANGE_RIFLE:
			prefabToInstantiage = enemyPrefab3_3;
		break;
		case AI.AIType.RANGE_BOTTLE:
			prefabToInstantiage = enemyPrefab4_1;
		break;
		case AI.AIType.RANGE_SHOTGUN:
			prefabToInstantiage = enemyPrefab4_2;
		break;
		case AI.AIType.MEELE_SWORD:
			prefabToInstantiage = enemyPrefab4_3;
		break;
		}
		
		enemy = Instantiate(prefabToInstantiage, pos, Quaternion.Euler(0f, 270f, 0f)) as GameObject;
		enemy.GetComponent<AI>().SetAIType(type, false);
		
		return enemy;
	}
	
	private void SetSpawnDirection(SpawnDirection dir){
		direction = dir;
		if(direction == SpawnDirection.LEFT){
			// Viewport x of -1 or 2 lies one screen width past the left or right edge, and y 0.9
			// is near the top. The z value is replaced by 0 before spawning.
			aiSpawnPos = Camera.main.ViewportToWorldPoint(new Vector3(-1, 0.9f, -1));
		}else{
			aiSpawnPos = Camera.main.ViewportToWorldPoint(new Vector3(2, 0.9f, -1));
		}
	}
	
	private void SetValuesBasedOnLevel(){
		// Levels 0 to 2 add four steps each, and other levels add none. For level 1, step 0 spawns
		// every 5 s for 15 s, then step 1 spawns every 3 s for 33 s.
		if(LevelManager.GetInstance().GetLevelNum() == 0){
			nextEnemyTimer.Add(30);
			aiSpawnTimer.Add(5);
			
			nextEnemyTimer.Add(30);
			aiSpawnTimer.Add(3);
			
			nextEnemyTimer.Add(30);
			aiSpawnTimer.Add(3);
			
			nextEnemyTimer.Add(6);
			aiSpawnTimer.Add(2);
		}else if(LevelManager.GetInstance().GetLevelNum() == 1){
			nextEnemyTimer.Add(15);
			aiSpawnTimer.Add(5);
			
			nextEnemyTimer.Add(33);
			aiSpawnTimer.Add(3);
			
			nextEnemyTimer.Add(36);
			aiSpawnTimer.Add(3);
			
			nextEnemyTimer.Add(12);
			aiSpawnTimer.Add(2);
		}else if(LevelManager.GetInstance().GetLevelNum() == 2){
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
	
	private void SpawnTimer(){
		// Wraps the step index, so with four enemy types the steps run 0, 1, 2, 3, 0, and the
		// timings cycle.
		if(spawnTimerCallCount == enemiesList.Count){
			spawnTimerCallCount = 0;
		}
		spawnTime = aiSpawnTimer[spawnTimerCallCount];
		
		// Adds one new type per step until the pool holds as many entries as enemiesList. After
		// the wrap, nothing more is added.
		if(aiToSpawn.Count != enemiesList.Count){
		aiToSpawn.Add(enemiesList[spawnTimerCallCount]);
		}
		
		Invoke("SpawnTimer", nextEnemyTimer[spawnTimerCallCount]);
		
		// Only the first call starts the spawn loop. Later calls just change spawnTime.
		if(isInvokeCalled == false){
		Invoke("InstantiateAI", spawnTime);
			isInvokeCalled = true;
		}
		
		spawnTimerCallCount++;
	}
	
	/// <summary>
	/// Ends only the spawn loop while SpawnTimer keeps cycling. It also destroys every tracked
	/// enemy.
	/// </summary>
	public void StopSpawningAI(){
		CancelInvoke("InstantiateAI");
		for(int i = 0; i < spawnedEnemies.Count; i++){
			Destroy(spawnedEnemies[i]);
		}
		spawnedEnemies.Clear();
	}
	
}

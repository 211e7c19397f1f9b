/*
 * Throws bottles in bursts: after startingTimeInterval a bottle spawns every delay seconds for
 * duration seconds, then the wait repeats, all scheduled with Invoke. Update cancels everything
 * once the level ends or the game is over or complete.
 */
using UnityEngine;
using System;

public class BottleSpawnManager : MonoBehaviour {

	public float startingTimeInterval;
	public float delay;
	public float duration;

	private GameObject bottle;

	// Use this for initialization
	void Start () {
		bottle = (GameObject)Resources.Load("Prefabs/BottleThrow");
		Invoke("StartSpawning", startingTimeInterval);
	}
	
	// Update is called once per frame
	void Update () {
		if(GameManager.GetInstance().isReachedLevelEnd || 
		   GameManager.GetInstance().GetGameState() == GameManager.GameState.GAME_OVER ||
		   GameManager.GetInstance().GetGameState() == GameManager.GameState.LEVEL_COMPLETE) {
			StopSpawning();
		}
	}

	void StartSpawning() {
		SpawnBottle();
		Invoke("PauseSpawning", duration);
	}

	void SpawnBottle() {
		float x = 0;
		// Range(0,2) gives 0 or 1: just off the left edge at -0.1 or the right at 1.1, in the
		// upper 60% of the view.
		int flipPoint = UnityEngine.Random.Range(0,2);
		if(flipPoint == 0)
			x = -0.1f;
		else
			x = 1.1f;

		Vector3 worldPos = Camera.main.ViewportToWorldPoint(new Vector3(x, UnityEngine.Random.Range(0.4f, 1.0f), 0));
		Vector3 spawnPos = new Vector3(worldPos.x, worldPos.y, 0);
		
		GameObject thrownBottle = (GameObject) Instantiate(bottle, spawnPos, Quaternion.identity);
		if(x == 1.1f) {
			thrownBottle.transform.Rotate(Vector3.up, 180);
		}
		thrownBottle.rigidbody.AddForce(thrownBottle.transform.right * UnityEngine.Random.Range(6.0f, 12.0f), ForceMode.Impulse);
		
		// This turn comes after the impulse was applied, so it changes only how the bottle faces,
		// not its push.
		if(flipPoint != 0)
			thrownBottle.transform.Rotate(thrownBottle.transform.up, 180);
		Invoke("SpawnBottle", delay);
	}

	void PauseSpawning() {
		CancelInvoke("SpawnBottle");
		Invoke("StartSpawning", startingTimeInterval);
	}
	void StopSpawning() {
		// Every pending step, so that no later cycle starts again.
		CancelInvoke();
	}
}

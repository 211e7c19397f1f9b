/*
 * Runs the intro to a boss fight as a state machine stepped from Update: the camera focuses on the
 * boss, the boss taunts, the camera zooms out, the player walks in, then controls and music come
 * back. StartBossSequence begins it, and the boss and player scripts must set isBossAnimDone and
 * playerReached to move it on. Separate methods drop the invisible walls and AI spawning, or pin
 * the walls to the screen edges.
 */
using UnityEngine;

public class BossFightManager : MonoBehaviour {

	public bool isBossAnimDone;
	public bool playerReached;

	public GameObject bossObject;

	private BossSequenceState sequenceState;

	Transform focusPoint;
	CameraFollow camFollow;

	private static BossFightManager instance = null;

	private bool _sequenceStarted;
	private void Awake()
	{
		// Each new instance takes over GetInstance from the previous one.
		instance = this;
	}

	public static BossFightManager GetInstance(){
		return instance;
	}
	
	void Start () {
		isBossAnimDone = false;
		playerReached = false;
	}
	
	public void StartBossSequence() {
		// disabling controls
		PlayerManager.GetInstance().playerObject.GetComponent<InputController>().ShowControls = false;
		// SoundManager
		SoundManager._instance.SetMusicVolume(0.5f);

		// Needs a scene object named BossCamFocus; Find returns null otherwise and .transform
		// throws.
		focusPoint =  GameObject.Find("BossCamFocus").transform;
		camFollow = Camera.main.GetComponent<CameraFollow>();
		camFollow.BossBattleStart(focusPoint);

		//  start sequence
		sequenceState = BossSequenceState.CameraFocus;
		_sequenceStarted = true;
	}
	
	void Update () {
		if(_sequenceStarted) {
			UpdateState();
		}
	}

	#region Sequence
	void StartFight() {
	}

	void UpdateState() {
		// Each state polls its condition every frame and moves on once it holds, so a condition
		// that never holds leaves the sequence in that state.
		switch (sequenceState) {
		case BossSequenceState.CameraFocus:
			if(!camFollow.CanZoom(false)) {
				sequenceState = BossSequenceState.BossAnimation;
				bossObject.GetComponent<BossAI>().PlayTauntAnimation();
			}
			break;
		case BossSequenceState.BossAnimation:
			if(isBossAnimDone) {
				sequenceState = BossSequenceState.CameraZoomOut;
				// Resets the flag to false so a later taunt must set it again.
				isBossAnimDone = !isBossAnimDone;
			}
			break;
		case BossSequenceState.CameraZoomOut:
			if(!camFollow.CanZoom(true)) {
				sequenceState = BossSequenceState.PlayerMoveIn;
				PlayerManager.GetInstance().pControl.MovePlayer(1);
			}
			break;
		case BossSequenceState.PlayerMoveIn:
			if(playerReached) {
				sequenceState = BossSequenceState.Done;
			}
			break;
		// Done is never left; _sequenceStarted is cleared so this case runs once, and controls
		// hidden later (a death) stay hidden.
		case BossSequenceState.Done:
			camFollow.SetBossCam(false);
			// SoundManager
			SoundManager._instance.SetMusicVolume(1f);
			StartFight();
			if(!PlayerManager.GetInstance().playerObject.GetComponent<InputController>().ShowControls) {
				// Re-enabling controls
				PlayerManager.GetInstance().playerObject.GetComponent<InputController>().ShowControls = true;
			}
			_sequenceStarted = false;
			break;
		}
	}

	public BossSequenceState GetSequenceState() {
		return sequenceState;
	}

	#endregion

	public Transform wall1;
	public Transform wall2;

	#region Platform Methods

	public void DisableBossFightPlatform() {
		AISpawnManager.GetInstance().StopSpawningAI();
		// Also stores the walls that EnableBossFightPlatform moves; without this call or inspector
		// values it has none to place.
		wall1 = transform.FindChild("invisibleWall");
		wall2 = transform.FindChild("invisibleWall2");
		wall1.gameObject.SetActiveRecursively(false);
		wall2.gameObject.SetActiveRecursively(false);
	}

	public void EnableBossFightPlatform()
	{
		// locking the camera on the boss
		Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(0,0,0));
		// Viewport x 0 and 1 are the left and right screen edges, so the walls fence the current
		// view.
		wall1.position = new Vector3(pos.x, wall1.position.y ,0);
		pos = Camera.main.ViewportToWorldPoint(new Vector3(1,0,0));
		wall2.position = new Vector3(pos.x, wall2.position.y,0);

		// Camera following stops, so the walls stay at the screen edges.
		Camera.main.GetComponent<CameraFollow>().moveCamera = false;

		wall1.gameObject.SetActiveRecursively(true);
		wall2.gameObject.SetActiveRecursively(true);
	}

	#endregion

}

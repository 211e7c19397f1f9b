/*
 * Runs a boss enemy as a timed state machine. Each frame Update picks a move with DecideNextMove,
 * and SetState applies it after delayBetweenMoves. SetState sets the movement, the animation and
 * attackingTime; once attackDuration passes attackingTime, the boss drops back to IDLE and decides
 * again. Fifteen seconds into the fight, and again after each wave is cleared, the boss runs to a
 * wall and spawns five minions, waiting until all are destroyed. ReduceHealth feeds a health bar
 * drawn in OnGUI, and reaching zero health locks the boss in DEAD. The public methods are entry
 * points for other components.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossAI : MonoBehaviour
{
	public enum BossAIType
	{
		KALIA,
		SAMBA,
		GABBAR
	}

	public Transform grenadeThrowPoint;
	public Transform root;
	public Material onHitBlinkMaterial;
	public BossAIType bossType;
	/// <summary>
	/// Minions spawned by InstantiateAI; Unity-destroyed entries compare equal to null and are
	/// pruned in Update.
	/// </summary>
	private List<GameObject> normalAI;

	private enum BossStates
	{
		IDLE,
		RUN,
		ATTACK_SHOOT,
		SPECIAL_ATTACK,
		ATTACK_MEELE,
		DEAD,
		BACKUP_MODE,
		NONE
	}
	 
	
	/// <summary>
	/// Starts at NONE so that the SetState(IDLE) call in Start is not skipped as a repeat of the
	/// current state.
	/// </summary>
	BossStates bossState = BossStates.NONE;
	/// <summary>
	/// Holds the pending move for SetRequiredState; NONE means no move is pending. Only
	/// SetState(IDLE) puts it back to NONE, and that re-enables DecideNextMove.
	/// </summary>
	private BossStates stateToSet = BossStates.NONE;
	const float gravity = 27.8f;
	public float speed = 4.5f;
	private float jumpHeight = 9.2f;
	private Transform playerTransform;
	public float shootRange = 8.6f;
	public float closeShootRange = 8.6f;
	public float meeleAttackRange = 2.6f;
	private Vector3 playerPos;					
	private Vector3 moveDirection = Vector3.zero;
	private CharacterController charController;
	private float delayBetweenMoves = 0.5f;
	private Transform animationObj;
	private float time;
	private float attackDuration;
	/// <summary>
	/// Time limit of the current state in seconds. Zero means the state is not timed;
	/// attackDuration counts up against it.
	/// </summary>
	private float attackingTime;
	/// <summary>
	/// Minimum time in seconds between repeats of a shooting animation; PlayAISpecificAnimation
	/// compares it with time.
	/// </summary>
	private float shootDelay;
	private float callbackHealthLimit;
	private Transform stampingFeetFX;
	public bool allowedOnce;
	bool changeAttackAnimation;
	bool isInBackupMode;
	private float blinkTime = 0.3f;
	private float backupHealthPercent = 0.8f;
	private float totalHealth;
	private float maxWidth;
	public float health;
	public Transform bulletSpawnPoint;
	private Image healthBarBG;
	private Image healthBarFill;
	private int backupAICount;
	private bool isShooting;
	private bool finishedBackupCall;
	private bool isPlayingTauntAnim;
	private bool isReachedEnd;
	private bool startBlink;
	Material displayedMaterial;
	float blinkTexDisplayTime;

	private List<string> idleAnimationsList;
	public GameObject hitImpactParticle;

	void Awake ()
	{
		charController = transform.GetComponent<CharacterController>();
		animationObj = transform.FindChild("Base");
	}

	void Start ()
	{
		normalAI = new List<GameObject>();

		totalHealth = health;

		callbackHealthLimit = backupHealthPercent * health;

		healthBarBG = (Image)ScriptableObject.CreateInstance("Image");
		healthBarBG.Init(new Rect(329, 720, 366, 26), "Textures/UI/hudEmpty", false);

		healthBarFill = (Image)ScriptableObject.CreateInstance("Image");
		healthBarFill.Init(new Rect(332, 723, 360, 20), "Textures/UI/hud-fill", false);

		// Full fill width (360 from the rect above); SetHealthDisplayValue scales it by the health
		// fraction.
		maxWidth = healthBarFill._drawArea.width;

     	SetState(BossStates.IDLE);

		playerTransform = PlayerManager.GetInstance().GetPlayerTransform();

		idleAnimationsList = new List<string>();
		SetIdleAnimations();


		if(bossType == BossAIType.KALIA)
		{
			stampingFeetFX = transform.FindChild("Boss_final_fx");
			stampingFeetFX.gameObject.SetActiveRecursively(false);
		}


	}

	void SetIdleAnimations()
	{
		switch(bossType)
		{
		case BossAIType.GABBAR:
			{
				idleAnimationsList.Add("AI_Idle");
				idleAnimationsList.Add("AI_Idle1");
				idleAnimationsList.Add("AI_Idle2");
				break;
			}
		case BossAIType.KALIA:
			{
				idleAnimationsList.Add("AI_Idle");
				break;
			}
		case BossAIType.SAMBA:
			{
				idleAnimationsList.Add("AI_Idle");
				break;
			}
		}
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if(bossState == BossStates.BACKUP_MODE)
		{
			if(hit.transform.name == "invisibleWall2")
			{
				isReachedEnd = true;
				SetState(BossStates.IDLE);
			}
		}
	}

	void OnTriggerEnter(Collider hit)
	{
		if(hit.CompareTag("MeleeHit"))
		{
			ReduceHealth(WeaponManager.GetInstance().melee.weaponDamage);
		}
	}

	void ChangeMaterial()
	{
		displayedMaterial = root.renderer.material;
		Invoke("ChangeMaterial", 0.5f);
	}

	void Update()
	{
		// A taunt ends when AI_StampingFeet stops playing; this tells BossFightManager the intro
		// animation is done.
		if(isPlayingTauntAnim && !animationObj.animation.IsPlaying("AI_StampingFeet"))
		{
			isPlayingTauntAnim = false;
			BossFightManager.GetInstance().isBossAnimDone = true;

			if(bossType == BossAIType.GABBAR)
			{
				bulletSpawnPoint.parent.renderer.enabled = true;
				animationObj.FindChild("belt_geo").gameObject.SetActiveRecursively(false);
			}
		}

		if(bossState != BossStates.DEAD)
		{
			if(GameManager.GetInstance().GetGameState() ==  GameManager.GameState.IN_GAME && BossFightManager.GetInstance().GetSequenceState() == BossSequenceState.Done)
			{

				// On the first in-game frame, this starts the 15-second timer to the first backup
				// call.
				if(!allowedOnce)
				{
					EnableTimeForCallBack();
					allowedOnce = true;
				}

				if(startBlink)
				{
					// The sine makes one full cycle per second (360 degrees per second). At 0.25 s
					// the value is 1, so the background grows by 1 unit in width and height.
					// Subtracting half of that from x and y keeps it centred, and the fill grows
					// by half as much.
					blinkTexDisplayTime += Time.deltaTime;
					float blinkFrequency = 360.0f;
					float blinkModValue = Mathf.Sin(Mathf.Deg2Rad * blinkTexDisplayTime * blinkFrequency);
					healthBarBG.SetDrawRect(new Rect(healthBarBG._drawArea.x - blinkModValue/2, healthBarBG._drawArea.y - blinkModValue/2, healthBarBG._drawArea.width + blinkModValue, healthBarBG._drawArea.height + blinkModValue), true);
					healthBarFill.SetDrawRect(new Rect(healthBarFill._drawArea.x - blinkModValue/4, healthBarFill._drawArea.y - blinkModValue/4, healthBarFill._drawArea.width + blinkModValue/2, healthBarFill._drawArea.height + blinkModValue/2), true);

					// After blinkTime (0.3 s), both bars snap back to their resolution-scaled
					// rects.
					if(blinkTexDisplayTime > blinkTime)
					{
						blinkTexDisplayTime = 0.0f;
						healthBarBG.SetDrawRect(healthBarBG.initialRectAccToRes, true);
						healthBarFill.SetDrawRect(healthBarFill.initialRectAccToRes, true);
						startBlink = false;
					}
				}

				SetHealthDisplayValue();

				// For example, RUN sets attackingTime to 5, so the boss runs for at most 5 s
				// before IDLE clears both timers. The timer is paused during backup mode.
				if(attackingTime != 0 && !isInBackupMode)
				{
					attackDuration += Time.deltaTime;

					if(attackDuration > attackingTime)
					{
						SetState(BossStates.IDLE);
					}
				}


				if(isInBackupMode)
				{
					// Until the wall collision sets isReachedEnd, the boss keeps running and
					// ignores the player.
					if(isReachedEnd)
					{
						SetDirection(true);

						// Removes at most one destroyed minion per frame; breaking out avoids
						// skipping an index after RemoveAt.
						for(int count = 0; count < normalAI.Count; ++count)
						{
							if(normalAI[count] == null)
							{
								normalAI.RemoveAt(count);
								break;
							}
						}

						// A wave ends only when all five spawns have happened and none of them is
						// left alive. The next backup timer is then armed.
						if(normalAI.Count == 0 && finishedBackupCall)
						{
							finishedBackupCall = false;
							isInBackupMode = false;
							isReachedEnd = false;

							EnableTimeForCallBack();
							SetState(BossStates.IDLE);
						}

						if(PlayerInMeeleAttackRange())
						{
							stateToSet = BossStates.ATTACK_MEELE;
							Invoke("SetRequiredState", delayBetweenMoves);
						}

						else
						{
							// While waiting near the wall out of melee range, the boss plays a
							// random idle animation every 3 s. It shares the time counter with the
							// shooting delay.
							float idleWaitTime = 3.0f;
							if(time > idleWaitTime)
							{
								time = 0;
								PlayAnimation(idleAnimationsList[Random.Range(0, idleAnimationsList.Count)]);
							}

							else
							{
								time += Time.deltaTime;
							}
						}
					}	
				}

				else
				{
					// Decides only when no timed state is running and no move is pending.
					// DecideNextMove sets stateToSet at once, so it runs once per decision and not
					// once per frame.
					if(attackDuration == 0 && stateToSet == BossStates.NONE)	
					{
						SetDirection(true);
						DecideNextMove();
					}	
				}
			

				CheckCurrentAction(); 
			}
		}

		// Gravity of 27.8 builds up in the vertical speed while airborne. This block sits outside
		// the DEAD check, so moveDirection still moves the boss after death.
		if(!charController.isGrounded)
			moveDirection.y -= gravity * Time.deltaTime;
		charController.Move(moveDirection * Time.deltaTime);


		// Not once the boss is down or already calling his backup.
		if(Input.GetKeyUp(KeyCode.C) && bossState != BossStates.DEAD && !isInBackupMode)
		{
			CallBackup();
		}

	}

	void OnGUI()
	{
		// The bars are drawn only during play, after the intro sequence has finished.
		if(GameManager.GetInstance().GetGameState() == GameManager.GameState.IN_GAME && BossFightManager.GetInstance().GetSequenceState() == BossSequenceState.Done)
		{
			healthBarBG.DrawGUI();
			healthBarFill.DrawGUI();
		}
	}

	void CheckCurrentAction()
	{
		switch(bossState)
		{
		// Stops running once in melee range, so the next decision picks a melee attack.
		case BossStates.RUN:
			{
				if(PlayerInMeeleAttackRange())
				{
					SetState(BossStates.IDLE);
				}

				break;
			}

		case BossStates.ATTACK_SHOOT:
		case BossStates.SPECIAL_ATTACK:
			{
				// Gabbar's charge ends when the player is in melee range or the boss is within 0.2
				// on x of where the player stood when the charge began. The bash animation then
				// zeroes horizontal movement.
				if(bossType == BossAIType.GABBAR && bossState == BossStates.SPECIAL_ATTACK)
				{
					float shootRangeOffset = 0.2f;

					if(PlayerInMeeleAttackRange())
					{
						PlayAISpecificAnimation();
					}

					else if(Mathf.Abs(transform.position.x - playerPos.x)  < shootRangeOffset)
					{
						PlayAISpecificAnimation();
					}
				}

				else
				{
					// When the boss is off screen it runs instead of shooting; when the player is
					// close it switches to melee. Any other frame retries the shot, which the
					// shootDelay check throttles.
					if(!renderer.isVisible)
					{
						SetState(BossStates.RUN);
					}

					else if(PlayerInMeeleAttackRange())
					{
						SetState(BossStates.ATTACK_MEELE);
					}

					PlayAISpecificAnimation();
				}


				break;
			}

		case BossStates.ATTACK_MEELE:
			{
				// If the player steps out of melee reach but stays in shooting range, the boss
				// returns to IDLE to re-decide. The swing plays only when the heights differ by at
				// most 1.
				if(!PlayerInMeeleAttackRange() && PlayerInShootRange())
				{
					SetState(BossStates.IDLE);
				}

				if(IsInSameLevel())
				{
					PlayAISpecificAnimation();
				}

				break;
			}
		}
	}
	
	void DecideNextMove()
	{
		// Checked nearest first. The ranges compare only x distance, so with the defaults a gap of
		// 1.0 gives melee (under 2.6) and 5.0 gives ATTACK_SHOOT (under 8.6).
		if(!renderer.isVisible)
		{
			stateToSet = BossStates.RUN;
		}

		else if(PlayerInMeeleAttackRange())
		{
			stateToSet = BossStates.ATTACK_MEELE;
		}

		else if(PlayerInCloseShootRange())
		{
			stateToSet = BossStates.ATTACK_SHOOT;
		}

		else if(PlayerInShootRange())
		{
			// This is reached only when shootRange is larger than closeShootRange. The integer
			// Range excludes 4, so it yields RUN (1), ATTACK_SHOOT (2) or SPECIAL_ATTACK (3).
			stateToSet = (BossStates) Random.Range(1, 4);
		}

		else
		{
			stateToSet = BossStates.RUN;
		}

		// The chosen state is applied only after delayBetweenMoves (0.5 s), which gives a pause
		// between moves.
		Invoke("SetRequiredState", delayBetweenMoves);
	}

	bool IsInSameLevel()
	{
		float yOffset = 1.0f;
		if(Mathf.Abs(transform.position.y - PlayerManager.GetInstance().GetPlayerTransform().position.y) > yOffset)
		{
			return false;
		}

		return true;
	}

	bool PlayerInShootRange()
	{
		float distFromPlayer = Mathf.Abs(transform.position.x - playerTransform.position.x);

		if(distFromPlayer < shootRange)
		{
			return true;
		}

		return false;
	}

	bool PlayerInCloseShootRange()
	{
		float distFromPlayer = Mathf.Abs(transform.position.x - playerTransform.position.x);

		if(distFromPlayer < closeShootRange)
		{
			return true;
		}
		
		return false;
	}

	bool PlayerInMeeleAttackRange()
	{
		float distFromPlayer = Mathf.Abs(transform.position.x - playerTransform.position.x);
		
		if(distFromPlayer < meeleAttackRange)
		{
			return true;
		}
		
		return false;
	}
	/// <summary>
	/// Only after the intro sequence does Kalia's stomp shake the camera, whatever the height. The
	/// 50 damage and the foot effect need the player within 3 units vertically, and the effect
	/// switches off after 1.5 s.
	/// </summary>
	public void DoSpecialAttackDamage()
	{
		if(BossFightManager.GetInstance().GetSequenceState() == BossSequenceState.Done)
		{
			if(bossType == BossAIType.KALIA)
			{
				Camera.main.GetComponent<CameraFollow>().ExplosionShake(0.5f);

				float attackHitVerticalOffset = 3.0f;

				if(Mathf.Abs(transform.position.y - PlayerManager.GetInstance().GetPlayerTransform().position.y) > attackHitVerticalOffset)
				{
					return;
				}

				PlayerManager.GetInstance().ApplyDamage(50f, false);

				if(stampingFeetFX)
				{
					stampingFeetFX.gameObject.SetActiveRecursively(true);
					Invoke("DisableParticles", 1.5f);
				}
			}


			else if(bossType == BossAIType.GABBAR)
			{

				float attackHitVerticalOffset = 3.0f;
				
				if(Mathf.Abs(transform.position.y - PlayerManager.GetInstance().GetPlayerTransform().position.y) > attackHitVerticalOffset)
				{
					return;
				}
				
				PlayerManager.GetInstance().ApplyDamage(50f, false);
			}
		}
	}

	void DisableParticles()
	{
		stampingFeetFX.gameObject.SetActiveRecursively(false);
	}

	void SetRequiredState()
	{
		SetState(stateToSet);
	}

	void SetState(BossStates state)
	{		
		// DEAD is final. A repeated state is ignored. During backup mode, before the wall is
		// reached, only DEAD can interrupt the run.
		if(bossState == BossStates.DEAD)
		{
			return;
		}
		
		if(state != BossStates.DEAD && bossState == state)
		{
			return;
		}

		if(state != BossStates.DEAD && bossState == BossStates.BACKUP_MODE && !isReachedEnd)
		{
			return;
		}

		bossState = state;

		// Cleared so that the first PlayAISpecificAnimation call in a new shooting state only
		// starts its delay timer.
		isShooting = false;

		switch(state)
		{
		case BossStates.IDLE:
			{
				moveDirection.x = 0;
				attackDuration = 0;
				attackingTime = 0;
				stateToSet = BossStates.NONE;

				PlayAnimation("AI_Idle");
				break;
			}
		case BossStates.RUN:
			{
				attackingTime = 5.0f;

				// SetDirection sets right to (0,0,-1) when the player has greater x, so right.z is
				// -1 and x speed becomes +4.5, toward the player.
				moveDirection.x = transform.right.z * -speed;

				PlayAnimation("AI_Run");

				break;
			}
			
		case BossStates.ATTACK_SHOOT:
			{
				attackingTime = 2.0f;
				PlayAISpecificAnimation();

				break;
			}

		case BossStates.BACKUP_MODE:
			{
				// Forces right.z to -1, so the backup run always heads toward +x at speed.
				transform.right = new Vector3(0, 0, -1);

				moveDirection.x = transform.right.z * -speed;
				PlayAnimation("AI_Run");
				break;
			}

		case BossStates.ATTACK_MEELE:
			{
				attackingTime = 1.0f;
				PlayAISpecificAnimation();
				break;
			}

		case BossStates.SPECIAL_ATTACK:
			{
				// Gabbar's special attack is a charge. It stores the player's position at this
				// moment as the target that CheckCurrentAction tests.
				if(bossType == BossAIType.GABBAR)
				{
					attackingTime = 3.0f;
					SetDirection(true);

					moveDirection.x = transform.right.z * -speed;
					PlayAnimation("AI_Run");
					playerPos = playerTransform.position;
				}

				else
				{
					PlayAISpecificAnimation();
				}

				break;
			}

		case BossStates.DEAD:
			{
				GameManager.GetInstance().SetGameStateToSet(GameManager.GameState.LEVEL_COMPLETE);
				PlayerManager.GetInstance().GetPlayerTransform().GetComponent<InputController>().ShowControls = false; 
				break;
			}
		}

		Debug.Log(bossState);
	}

	public void InitBullet()
	{
		// Samba's special attack throws dynamite. Every other shot spawns a bullet at z = 0,
		// pushed forward with a force of 500.
		if(bossType == BossAIType.SAMBA && bossState == BossStates.SPECIAL_ATTACK)
		{
			ThrowProjectile();
		}
		else
		{
			Vector3 bulletSpawnPos = new Vector3(bulletSpawnPoint.position.x, bulletSpawnPoint.position.y, 0);
			GameObject bulletClone = Instantiate(WeaponManager.GetInstance().bulletPrefab, bulletSpawnPos, transform.rotation) as GameObject;
			WeaponManager.GetInstance().InitBullet(bulletClone.GetComponent<Bullet>(), WeaponManager.GetInstance().shotgun, false, false, 200, 1);
			bulletClone.rigidbody.AddForce(bulletClone.transform.forward * 500);
			shootDelay = 0;

			PlayBulletSFX();
		}
	}

	public void ThrowProjectile()
	{
		Vector3 grenadeSpawnPos = new Vector3(grenadeThrowPoint.position.x, grenadeThrowPoint.position.y, 0);

		GameObject grenadeClone = Instantiate(WeaponManager.GetInstance().bombPrefab, grenadeSpawnPos, transform.rotation) as GameObject;

		// Aims forward and half a unit upward, for an arc scaled by the player's throw force; the
		// flag marks the explosive as the boss's.
		Vector3 throwDirection = grenadeClone.transform.up * 0.5f + grenadeClone.transform.forward;

		grenadeClone.GetComponent<Dynamite>().thrownByPlayer = false;

		grenadeClone.rigidbody.AddForce(throwDirection * PlayerManager.GetInstance().throwForce);
	}

	void PlayAISpecificAnimation()
	{
		if(bossState == BossStates.ATTACK_SHOOT || bossState == BossStates.SPECIAL_ATTACK)
		{
			// In shooting states, calls return early until time reaches shootDelay. The first call
			// after SetState only sets isShooting. For example, Samba's rifle replays about every
			// 0.5 s of calls.
			if(time < shootDelay || !isShooting)
			{
				isShooting = true;
				time += Time.deltaTime;
				return;
			}

			else
				time = 0;
		}

				
		if(bossType == BossAIType.KALIA)	
		{
			switch(bossState)
			{
			case BossStates.SPECIAL_ATTACK:
				{
					// Overrides the value SetState left, so Kalia's stomp state returns to IDLE
					// after 1 s.
					attackingTime = 1.0f;

					PlayAnimation("AI_StampingFeet");
					break;
				}
			case BossStates.ATTACK_SHOOT:
				{
					attackingTime = 3.0f;
					PlayAnimation("AI_ShotGunShoot");
					break;
				}
			case BossStates.ATTACK_MEELE:
				{
					PlayAnimation("AI_Meele");
					break;
				}
			}
		}

		else if(bossType == BossAIType.SAMBA)	
		{
			switch(bossState)
			{
			case BossStates.SPECIAL_ATTACK:
				{
					attackingTime = 3.0f;
					shootDelay = 1.0f;

					PlayAnimation("AI_DynamiteThrow");
					break;
				}

			case BossStates.ATTACK_SHOOT:
				{
					attackingTime = 3.0f;
					shootDelay = 0.5f;
					PlayAnimation("AI_RiffleShoot");
					break;
				}

			case BossStates.ATTACK_MEELE:
				{
					PlayAnimation("AI_Meele2");
					break;
				}
			}
		}

		else if(bossType == BossAIType.GABBAR)	
		{
			// Gabbar uses a 0.5 s shooting delay in every state.
			shootDelay = 0.5f;

			switch(bossState)
			{
			case BossStates.SPECIAL_ATTACK:
				{
					attackingTime = 1.0f;
					PlayAnimation("AI_RunBash");
					moveDirection.x = 0; 
					break;
				}
			case BossStates.ATTACK_SHOOT:
				{
					attackingTime = 3.0f;
					PlayAnimation("AI_ShotGunShoot");
					break;
				}
			case BossStates.ATTACK_MEELE:
				{
					PlayAnimation("AI_Meele");
					break;
				}
			}
		}
	}

	/// <summary>
	/// Update watches for the stamping animation to finish and then hands control back to
	/// BossFightManager.
	/// </summary>
	public void PlayTauntAnimation()
	{
		isPlayingTauntAnim = true;


		PlayAnimation("AI_StampingFeet");
		SoundHandler._instance.Play("Sounds/laugh", false, 1);
	}

	void PlayAnimation(string animStr, bool isCrossfadeNeeded = false)
	{
		if(!isCrossfadeNeeded)
		{
			animationObj.animation.Play(animStr);
		}

		else
		{
			animationObj.animation.CrossFade(animStr);
		}
	}

	void SetDirection(bool isTowardsPlayer)
	{
		Vector3 targetDir = Vector3.zero;

		// The boss turns by setting its right axis along z; the player's side on x picks the sign.
		if(transform.position.x < playerTransform.position.x)
		{
			targetDir = new Vector3(0, 0, -1);
		}

		else
		{
			targetDir = new Vector3(0, 0, 1);
		}

		if(isTowardsPlayer)
		{
			transform.right = targetDir;
		}

		else
		{
			transform.right = -targetDir;
		}

	}

	public void ReduceHealth(float val, WeaponType weaponType = WeaponType.None)
	{			
		if(bossState != BossStates.DEAD)
		{
			// SMG hits count 5 percent, so 20 damage removes 1 health.
			if(weaponType == WeaponType.SMG)
			{
				health -= val * 0.05f;
			}

			else
			{
				health -= val;
			}

			startBlink = true;
			
			// Spawning stops before DEAD. Gabbar on level 2 runs away in +x instead of dying and
			// turns off both arena walls; the other cases award score and achievements and play a
			// death animation.
			if(health <= 0)
			{
				StopSpawningAI();
				SetState(BossStates.DEAD);
				if(bossType == BossAIType.GABBAR)
				{
					if(LevelManager.GetInstance().GetSelectedLevel() == 2)
					{
						transform.right = new Vector3(0, 0, -1);
						moveDirection.x = transform.right.z * -speed;
						PlayAnimation("AI_RunAway");
						PlayerManager.GetInstance().AddScore(250);
						BossFightManager.GetInstance().wall1.gameObject.SetActiveRecursively(false);
						BossFightManager.GetInstance().wall2.gameObject.SetActiveRecursively(false);
						AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.MASTER, 1, false);

					}

					else
					{
						PlayerManager.GetInstance().AddScore(1000);
						AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.DAREDEVIL, LevelManager.GetInstance().GetSelectedLevel(), true);
						AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.MASTER, 1, false);
						PlayAnimation("AI_Die");
					}
				}

				else if(bossType == BossAIType.KALIA)
				{
					PlayerManager.GetInstance().AddScore(700);
					AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.HERO, LevelManager.GetInstance().GetSelectedLevel(), true);
					AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.CHAMPION, 1, false);
					PlayAnimation("AI_Death");
				}

				else
				{
					PlayerManager.GetInstance().AddScore(500);
					AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.CHALLENGER, LevelManager.GetInstance().GetSelectedLevel(), true);
					AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.WINNER, 1, false);
					PlayAnimation("Sambha_Death");
				}
			}
		}
	}
	
	/// <summary>
	/// A melee hit of 35 lands only if the player is in melee range and within 1 unit of height.
	/// </summary>
	public void CheckRangeAndApplyDamage()
	{
		if(IsInSameLevel() && PlayerInMeeleAttackRange())
		{
			PlayerManager.GetInstance().ApplyDamage(35.0f, false);
		}
	}

	void CancellMovement()
	{
		moveDirection.x = 0;
	}

	void SetHealthDisplayValue()
	{
		// The fill width tracks the health fraction, so 400 of 800 health gives 180 of 360.
		healthBarFill._drawArea.width = (health/totalHealth) * maxWidth;
	}

	/// <summary>
	/// Spawns one minion at once, then every 2 s starting after 3 s. The fifth spawn comes at 9 s
	/// and stops the repeat.
	/// </summary>
	void CallBackup()
	{
		isInBackupMode = true;
		SetState(BossStates.BACKUP_MODE);

		InvokeRepeating("InstantiateAI", 3, 2);
		InstantiateAI();
	}

	void InstantiateAI()
	{
		backupAICount ++;

		Vector3 pos = Vector3.zero;

		Transform leftWall = transform.parent.FindChild("invisibleWall");
		Transform rightWall = transform.parent.FindChild("invisibleWall2");

		float distFromEndLeft = Mathf.Abs(PlayerManager.GetInstance().GetPlayerTransform().position.x - leftWall.position.x);
		float distFromEndRight = Mathf.Abs(PlayerManager.GetInstance().GetPlayerTransform().position.x - rightWall.position.x);

		AI.AIType aiToInstantiate = AISpawnManager.GetInstance().enemiesList[Random.Range(0, AISpawnManager.GetInstance().enemiesList.Count)];

		// Ranged types spawn just outside the wall farther from the player. Other types alternate:
		// odd counts on the invisibleWall2 side, even counts on the invisibleWall side. Both use
		// that wall's y and z and offset x by its scale.
		if(aiToInstantiate.ToString().Contains("RANGE"))
		{
			pos = new Vector3(leftWall.position.x - leftWall.localScale.x, leftWall.position.y, leftWall.position.z);

			if(distFromEndRight > distFromEndLeft)
			{
				pos = new Vector3(rightWall.position.x + leftWall.localScale.x, leftWall.position.y, leftWall.position.z);
			}
		}

		else
		{
			if(backupAICount % 2 == 0)
			{
				pos = new Vector3(leftWall.position.x - leftWall.localScale.x, leftWall.position.y, leftWall.position.z);	
			}
			
			else
			{
				pos = new Vector3(rightWall.position.x + leftWall.localScale.x, leftWall.position.y, leftWall.position.z);
			}
		}

		GameObject clone = AISpawnManager.GetInstance().LoadAIPrefab(aiToInstantiate, pos);
		normalAI.Add(clone);

		if(backupAICount == 5)
		{
			finishedBackupCall = true;
			CancelInvoke("InstantiateAI");
			backupAICount = 0;
		}
	}

	public void GetKicked()
	{
		// Passed as Revolver, so the SMG reduction does not apply and the full 50 counts.
		ReduceHealth(50.0f, WeaponType.Revolver);

		ShowHitParticle();
	}

	void ShowHitParticle(bool getKicked = true)
	{
		GameObject goBloodClone = null;

		// The blood effect appears 2 units up the model's up axis at z = -1 and is destroyed after
		// 0.5 s.
		Vector3 particlePos = new Vector3(animationObj.position.x, animationObj.position.y, -1);

		//blood
		if(getKicked)
		{
			goBloodClone = Instantiate(hitImpactParticle, particlePos + (animationObj.up * 2), Quaternion.identity) as GameObject;
			Destroy(goBloodClone, 0.5f);
		}
	}

	public void EnableTimeForCallBack()
	{
		Invoke("CallBackup", 15);
	}

	void OnDrawGizmosSelected()
	{
    	Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
    	Gizmos.DrawSphere(transform.position, shootRange);

		Gizmos.DrawSphere(transform.position, meeleAttackRange);

		Gizmos.DrawSphere(transform.position, closeShootRange);
	}

	/// <summary>
	/// Cancels both timers and destroys all living minions; called before death so no wave outlives
	/// the boss.
	/// </summary>
	public void StopSpawningAI()
	{
		CancelInvoke("InstantiateAI");
		CancelInvoke("CallBackup");

		for(int count = 0; count < normalAI.Count; ++count)
		{
			Destroy(normalAI[count]);
		}

		normalAI.Clear();
	}

	void PlayBulletSFX()
	{
		SoundHandler._instance.Play("Sounds/rifle_1");
	}
}

/*
 * Runs one side-view character, either an enemy or the player's backup, that moves only along x.
 * Each frame Update applies gravity, pins z and moves the CharacterController by moveDirection.
 * While the character is alive and grounded, Update calls IsPlayerInRange, which uses the
 * horizontal distance to the target and aiType to choose melee, shoot, follow or idle. SetState
 * turns each choice into an animation and a velocity, and CheckDelayNDoAction paces attack clips
 * with a timer and burst and reload counters. Health loss leads to GETHIT or DEAD. A dead
 * character drops a collectable and is destroyed once it is off-screen or its death clip is nearly
 * done. SetAIType must run first to set health, ranges and weapon.
 */
using UnityEngine;
using System.Collections;

public class AI : MonoBehaviour
{
	private CharacterController charController;
	/// <summary>
	/// DEAD is terminal: SetState and PlayAnimation both return at once after it is reached.
	/// </summary>
	public enum AIState
	{
		IDLE, FALL_BACK, FOLLOW,
		FREE_FALL, JUMP, ATTACK_SHOOT, ATTACK_MEELE, ATTACK_THROW, GETHIT, DEAD
	}
	/// <summary>
	/// Read by SetAIType, IsPlayerInRange, CheckRangeAndApplyDamage and InitBullet. PLAYER_BACKUP
	/// shoots colliders tagged "Enemy" rather than the player. NONE stays in place until SetAIType
	/// runs.
	/// </summary>
	public enum AIType
	{
		MEELE_KICK,MEELE_SWORD,MEELE_KNIFE,RANGE_REVOLVER,RANGE_RIFLE,
		RANGE_SHOTGUN,RANGE_KNIFE,RANGE_GRENADE,RANGE_BOTTLE,PLAYER_BACKUP, NONE
	}
	private AIState currentState;
	/// <summary>
	/// Written in SetState just before currentState changes, so it holds the state before the
	/// latest call.
	/// </summary>
	private AIState prevState;

	public float health;
	/// <summary>
	/// Fixed at the end of SetAIType. DisplayCollectable derives coins from it, and
	/// SetBulletNHealthValues does not change it.
	/// </summary>
	private float maxHealth;
	public float patrolStartX;
	public float patrolEndX;
	public float range; //AI range of sight
	public float rangeAI_AttackRange;
	public float meeleNPlayerAttackRange;	// AI near meele attack check if player is in this radius
	public Transform weaponJoint;
	private Transform animationObj;
	public AIType aiType = AIType.NONE;
	/// <summary>
	/// AutoDestroy reschedules itself after this many seconds for as long as the character is
	/// visible.
	/// </summary>
	private float autoDestroyTime = 10.0f;
	private float climbSpeed = 2.5f;

	public Transform meeleTrigger;	//AI Melee trigger
	public Transform baseFbxRoot;
	public Transform bulletSpawnPoint;
	private Transform playerTransform;
	public float playerActiveTime = 20.0f;
	private Weapon aiWeapon;
	private bool isClimbing = false;
	private bool alreadyEntered = false;
	/// <summary>
	/// Set to 0.3 by JUMP. Update counts time up to it before it lets the grounded branch run
	/// again.
	/// </summary>
	private float jumpCheckDelay = 0;
	private float time = 0.0f;
	/// <summary>
	/// Grows by deltaTime on each call to CheckDelayNDoAction until it reaches attackDelay, and
	/// then the attack clip plays.
	/// </summary>
	private float shootDelay = 0.0f;
	private float attackDelay = 0.0f;
	public Transform leftArm;
	private Vector3 barrelPos;
	private GameObject barrel;
	/// <summary>
	/// Subtracted from moveDirection.y each second while the character is airborne and not
	/// climbing.
	/// </summary>
	private float gravity = 10.45f;
	public float speed = 3.0f;
	private float jumpDistance = 4.0f;
	private float jumpHeight = 6.0f;
	/// <summary>
	/// A velocity in units per second that Update scales by deltaTime. States and clips set x;
	/// jumps, climbing and gravity set y.
	/// </summary>
	private Vector3 moveDirection = Vector3.zero;
	private bool isInRange;
	private bool isInShootRange;
	private bool isInMeeleRange;
	private bool isPlayingDeadAnim = false;
	private int ammoToAdd = 0;
	/// <summary>
	/// Counts the shots in the current burst and wraps to 0 when it reaches bulletsFireCount.
	/// </summary>
	private int firedBulletCount;
	public int bulletsFireCount;
	public float bulletFireDelay;   // Time delay between firing bullets
	public float reloadDelay;       // Time delay for reloading
	public float backupPlayerTime = 5.0f;
	public GameObject scoreText;
	public Renderer shadowRenderer;
	public GameObject gunImpactParticle;
	public GameObject hitImpactParticle;
	/// <summary>
	/// Sampled every 2 s by CheckIfStuck.
	/// </summary>
	private Vector3 stuckPosition;

	private string currentDeadAnimation = "AI_Death0";
	#region UnityCallbacks
	/// <summary>
	/// Caches the controller and the "Base" child whose Animation holds every clip. Stopping it
	/// leaves nothing playing until a state picks a clip.
	/// </summary>
	void Awake()
	{
		charController = transform.GetComponent<CharacterController>();
		animationObj = transform.FindChild("Base");
		shadowRenderer = transform.FindChild("Base/Shadow").renderer;
		animationObj.animation.Stop();
	}
	void Start ()
	{
		// Every type targets the player. The backup aims its shots at a nearby enemy instead, in
		// IsPlayerInRange.
		SetAttackTarget(PlayerManager.GetInstance().playerObject.transform);
		if(aiType == AIType.PLAYER_BACKUP)
		{
			aiWeapon = WeaponManager.GetInstance().revolver;
			// With the default speed of 3 the backup runs at 6.
			speed *= 2.0f;
			InitWeapon();
		}
		else
		{
			// Only non-backup characters time out and check for being stuck. The first stuck check
			// comes 2 s in, then one every 2 s.
			Invoke("AutoDestroy", autoDestroyTime);
			stuckPosition = transform.position;
			InvokeRepeating("CheckIfStuck", 2.0f, 2.0f);
		}
	}
	public void SetAttackTarget(Transform target)
	{
		playerTransform = target;
	}
	void OnBecameVisible()
	{
		// The entry clip plays only on the first visibility. FallBack clears the flag, so a later
		// return plays it again.
		if(aiType == AIType.PLAYER_BACKUP && alreadyEntered == false)
		{
		    alreadyEntered = true;
			PlayAnimation("AI_BackupEntry", true);
		}
	}
	void Update()
	{
		if(currentState != AIState.DEAD)
		{
			// For 0.3 s after a jump starts, the grounded branch is skipped. Its IsPlayerInRange
			// call turns JUMP into IDLE, so without this window the jump could end right at
			// launch.
			if(currentState == AIState.JUMP && time <= jumpCheckDelay)
			{
				time += Time.deltaTime;				
			}
			else if (charController.isGrounded == true)
			{
				if(shadowRenderer)
				{
				   shadowRenderer.enabled = true;
				}
				time = 0;
				jumpCheckDelay = 0;
				IsPlayerInRange();
			}
			//Cowboy specific
			if(aiType == AIType.PLAYER_BACKUP)
			{
			   // Once PlayerManager marks the backup gone, it runs off and is destroyed when it
			   // leaves the screen.
			   if(PlayerManager.GetInstance().isBackupGone == true)
			   {
				  SetState(AIState.FALL_BACK);
			   }
			   if(!renderer.isVisible && currentState == AIState.FALL_BACK)
			   {
		          Destroy(gameObject);
			   }			
			}
		}
		else if(renderer.isVisible == false || animationObj.animation["AI_GetKicked"].normalizedTime > 0.9f 
		   || animationObj.animation[currentDeadAnimation].normalizedTime > 0.9f)
		{
			// Reached only in DEAD, once the object is off-screen or the kick or death clip has
			// passed 90% of its length.
			Destroy(gameObject);
		}
		// Gravity builds up in every state, DEAD included. Climbing suspends it, so Climb's upward
		// speed stays constant.
		if (!charController.isGrounded && !isClimbing)
		{
			moveDirection.y -= gravity * Time.deltaTime;
			if(shadowRenderer)
			{
			  shadowRenderer.enabled = false;
			}
	    }
		// Pins z to 1 before the move, so the character stays on one depth plane.
		transform.position = new Vector3(transform.position.x, transform.position.y, 1);
		charController.Move(moveDirection*Time.deltaTime);
	}
	#endregion
	#region AIMovement
	/// <summary>
	/// Only a real change of state acts: a repeat of the current state returns after recording
	/// prevState, so per-frame calls don't restart clips or velocities.
	/// </summary>
	public void SetState(AIState state)
	{
		if(currentState == AIState.DEAD)
		{
			return;
		}
		prevState = currentState;
		currentState = state;
		if (currentState == prevState)
		{
			return;
		}
		switch (state)
		{
			case AIState.IDLE:
			SetIdle();				
			break;
			case AIState.FOLLOW:
			// Non-backup types only go idle here. Their running comes later from
			// SetAIAttackAnimation, which plays AI_Run on paced calls while the state stays
			// FOLLOW.
			if(aiType != AIType.PLAYER_BACKUP)
			{
				SetIdle();
			    break;
			}
			PlayAnimation("AI_Run");
			break;
			case AIState.FREE_FALL:
			PlayAnimation("AI_FreeFall");
			break;
			case AIState.JUMP:
			// transform.right.z is ±1 from the facing code. Facing +x (z = -1) gives x = -1 × -4 =
			// +4.
			moveDirection.x = transform.right.z * -jumpDistance;
			moveDirection.y=jumpHeight;
			PlayAnimation("AI_Jump");
			// Opens the 0.3 s window that Update waits out before it checks the ground.
			jumpCheckDelay = 0.3f;
			break;
			case AIState.ATTACK_SHOOT:
			// The attack clip itself comes from SetAIAttackAnimation through CheckDelayNDoAction;
			// here the character only stops.
			case AIState.ATTACK_MEELE:
			SetIdle();				
			break;
			case AIState.GETHIT:
			// StopMovement zeroes velocity only on the ground, so a character hit in the air keeps
			// its arc.
			StopMovement();
			PlayAnimation("AI_HitReaction");
			break;
			case AIState.FALL_BACK:
			FallBack();
			PlayAnimation("AI_Run");
			break;
			case AIState.DEAD:
			// Horizontal motion stops, but gravity still applies in Update. Clearing the tag stops
			// tag checks such as the "Enemy" test in IsPlayerInRange from matching this body. The
			// drop spawns 0.3 s later.
			moveDirection.x = 0.0f;
			gameObject.tag = "Untagged";
			Invoke("DisplayCollectable", 0.3f);
			break;
		}
	}
	/// <summary>
	/// Shifts the controller's centre along z by facing: with right.z = 1, centre.z becomes -1.2,
	/// or -0.2 for shotgun and grenade types.
	/// </summary>
	private void MoveControllerCollider()
	{
		switch(aiType)
		{
		case AIType.MEELE_KICK:
		case AIType.MEELE_SWORD:
		case AIType.MEELE_KNIFE:
		case AIType.RANGE_REVOLVER:
		case AIType.RANGE_RIFLE:
		case AIType.RANGE_KNIFE:
		case AIType.RANGE_BOTTLE:
			//controller animation was not being played correctly, manual move in z direction for gunshot action
			charController.center = new Vector3(charController.center.x, charController.center.y, transform.right.z * -1.2f);
			break;
			case AIType.RANGE_SHOTGUN:
			case AIType.RANGE_GRENADE:
			charController.center = new Vector3(charController.center.x, charController.center.y, transform.right.z * -0.2f);
			break;
		}	
	}
	#endregion
	#region AI_Animations
	/// <summary>
	/// Builds the child path from the weapon type, for example Revolver gives
	/// "Revolver/GunFlashRevolver", and shows that renderer for 0.1 s.
	/// </summary>
	private IEnumerator ShowGunFlash()
	{
        Debug.Log(aiWeapon.weaponType.ToString() + "/GunFlash" + aiWeapon.weaponType.ToString());
		Renderer flash = weaponJoint.FindChild(aiWeapon.weaponType.ToString() + "/GunFlash" + aiWeapon.weaponType.ToString()).renderer;
	    flash.enabled = true;
		yield return new WaitForSeconds(0.1f);
		flash.enabled = false;
	}
	/// <summary>
	/// Reads currentState at call time. In IsPlayerInRange that is still the state from before that
	/// frame's SetState call.
	/// </summary>
	private void SetAIAttackAnimation()
	{
		switch (aiType)
		{
		  case AIType.MEELE_KNIFE:
		      if(currentState == AIState.ATTACK_MEELE)
			  {
				 PlayAnimation("AI_KnifeStab");
			  }
			  else if(currentState == AIState.FOLLOW)
			  {
				  PlayAnimation("AI_Run");
			  }
			break;
		  case AIType.MEELE_SWORD:
		     if(currentState == AIState.ATTACK_MEELE)
			  {
				 PlayAnimation("AI_SwordHit_01");
			  }
			  else if(currentState == AIState.FOLLOW)
			  {
				  PlayAnimation("AI_Run");
			  }
			break;
			case AIType.MEELE_KICK:
			case AIType.RANGE_REVOLVER:
			case AIType.RANGE_RIFLE:
			case AIType.RANGE_SHOTGUN:
			case AIType.RANGE_KNIFE:
			case AIType.RANGE_GRENADE:
			case AIType.RANGE_BOTTLE:
			case AIType.PLAYER_BACKUP:
			  if(currentState == AIState.ATTACK_MEELE) //kick
			  {
				  // Integer Random.Range excludes its maximum, so the clip is AI_Meele1 or
				  // AI_Meele2.
				  string randomAttack = "AI_Meele" + UnityEngine.Random.Range(1,3);
				 PlayAnimation(randomAttack);
			  }
			  else if(currentState == AIState.FOLLOW)
			  {
				  PlayAnimation("AI_Run");
			  }
			  else if(currentState == AIState.ATTACK_SHOOT || currentState == AIState.ATTACK_THROW)
			  {
				  // aiWeapon must be non-null here. IsPlayerInRange sets ATTACK_SHOOT only for
				  // ranged and backup types, which get a weapon from SetAIType or Start.
				  switch(aiWeapon.weaponType)
				  {
				  case WeaponType.Revolver:
					  if(aiType != AIType.PLAYER_BACKUP)
					  {
						  // Play switches straight to the clip with no blend, unlike the CrossFade
						  // default.
						  PlayAnimation("AI_RevolverShoot", false);
					  }
					  else
					  {
					      PlayAnimation("AI_RevolverShoot", false);
					  }
				      break;
				  case WeaponType.Rifle:
					  PlayAnimation("AI_RiffleShoot", false);
				      break;
				  case WeaponType.Shotgun:
					  PlayAnimation("AI_ShotGunShoot");
				      break;
				  case WeaponType.KNIFE:
				  case WeaponType.BOTTLE:
					  PlayAnimation("AI_DaggerThrow");
				      break;
				  case WeaponType.GRENADE:
					  PlayAnimation("AI_DynamiteThrow");
				      break;
			      case WeaponType.SMG:
				      break;
				  }
			  }
			break;
		}
	}
	#endregion
	#region AIPlayAnimation
	/// <summary>
	/// Playing AI_Run or AI_BarrelThrow_01 also sets velocity or schedules the throw. Because calls
	/// are ignored in DEAD, a death clip must be played before SetState(DEAD).
	/// </summary>
	public void PlayAnimation(string animStr, bool isCrossFadeNeeded = true)
	{
		if(currentState == AIState.DEAD)
		{
			return;
		}
		if(animStr == "AI_BarrelThrow_01")
		{
			// ThrowBarrel runs 0.5 s into the clip.
			Invoke("ThrowBarrel", 0.5f);
		}
		// While AI_HitReaction plays, every clip except the kick and death clips is refused and
		// movement stops, so the reaction finishes uninterrupted.
		if(animStr != "AI_GetKicked" && animStr != currentDeadAnimation &&
		   animationObj.animation.IsPlaying("AI_HitReaction"))
		{
			StopMovement();
			return;
		}
		switch(animStr)
		{
			case "AI_Run":
				// The run velocity follows facing: with right.z = -1 and speed 3, x becomes +3.
				moveDirection.x = transform.right.z * -speed;
				break;
	        case "AI_KnifeStab":
				SoundHandler._instance.Play("sword", false, 1.0f);
				break;
	        case "AI_SwordHit_01":
				SoundHandler._instance.Play("sword", false, 1.0f);
				break;
	        case "AI_Meele":
				SoundHandler._instance.Play("sword", false, 1.0f);
				break;
		    case "AI_RevolverShoot":
				break;
		    case "AI_RiffleShoot":
				break;
		    case "AI_ShotGunShoot":
				break;
		}
		if(isCrossFadeNeeded)
		{
			animationObj.animation.CrossFade(animStr);
		}
		else
		{
			animationObj.animation.Play(animStr);
		}
	}
	#endregion
	#region PlayerChecks_n_ApplyDamage
	/// <summary>
	/// A clip counts as playing only between its start and 90% of its length; the last tenth reads
	/// as finished.
	/// </summary>
	private bool IsAnimationPlaying(string animString)
	{
		float normalizedTime = animationObj.animation[animString].normalizedTime;
		if(normalizedTime > 0 && normalizedTime < 0.9f)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Called once per grounded frame through IsPlayerInRange. Example: 3 shots per burst, a 0.3 s
	/// gap and a 2 s reload. Shots fire at 0.3 s intervals, the third switches attackDelay to 2,
	/// the next shot comes 2 s later and switches it back to 0.3.
	/// </summary>
	private void CheckDelayNDoAction()
	{
		if (shootDelay >= attackDelay)
		{
		   // The backup holds its next shot until the current revolver clip passes 90%.
		   if(aiType == AIType.PLAYER_BACKUP &&
			  IsAnimationPlaying("AI_RevolverShoot") == true)
		   {
			    return;
		   }
		   SetAIAttackAnimation();
		   shootDelay = 0.0f;
		   
		   // A bulletsFireCount of 0 skips the burst counting and leaves attackDelay to
		   // IsPlayerInRange.
		   if(bulletsFireCount != 0)
		   {
			   // Exact equality works because attackDelay was assigned reloadDelay itself, so it
			   // marks the shot that ends a reload.
			   if(attackDelay == reloadDelay)
			   {
				  attackDelay = bulletFireDelay;
			   }
			   firedBulletCount++;
			   if(firedBulletCount == bulletsFireCount)
			   {
				  firedBulletCount = 0;
				  attackDelay = reloadDelay;
			   }
		   }
	    }
		else
		{
		   shootDelay += Time.deltaTime;
	    }
	}
	/// <summary>
	/// Spawns the bomb at the weapon joint with z = 0 and pushes it along forward plus half of up,
	/// scaled by the player's throwForce. thrownByPlayer = false marks it as an enemy throw.
	/// </summary>
	public void ThrowProjectile()
	{
		Vector3 position = new Vector3(weaponJoint.position.x, weaponJoint.position.y, 0);
		GameObject dynamite =	Instantiate(WeaponManager.GetInstance().bombPrefab, position, transform.rotation) as GameObject;
		Vector3 direction = (dynamite.transform.up * 0.5f) + dynamite.transform.forward;
		dynamite.GetComponent<Dynamite>().thrownByPlayer = false;
		dynamite.rigidbody.AddForce( direction * PlayerManager.GetInstance().throwForce);
	}
	/// <summary>
	/// The prefab is chosen by aiType, and every spawn sits at z = 0. The gun flash and sound play
	/// only for plain bullets. The backup always fires revolver data with both flags true.
	/// </summary>
	public void InitBullet()
	{
		if(aiType == AIType.RANGE_GRENADE)
		{
			ThrowProjectile();
		}
		else if(aiType == AIType.RANGE_BOTTLE)
		{
		   Vector3 bottlePosition = new Vector3(bulletSpawnPoint.position.x, bulletSpawnPoint.position.y, 0);
	       GameObject bullet = Instantiate(WeaponManager.GetInstance().bottlePrefab, bottlePosition, transform.rotation) as GameObject;
		   WeaponManager.GetInstance().InitBullet(bullet.GetComponent<Bullet>(),
		   WeaponManager.GetInstance().bottle, false, false);
		}
		else if(aiType == AIType.RANGE_KNIFE)
		{
		   Vector3 knifePosition = new Vector3(bulletSpawnPoint.position.x, bulletSpawnPoint.position.y, 0);
	       GameObject bullet =  Instantiate(WeaponManager.GetInstance().knifePrefab, knifePosition,  
		   transform.rotation) as GameObject;
		   WeaponManager.GetInstance().InitBullet(bullet.GetComponent<Bullet>(),
		   WeaponManager.GetInstance().knife, false, false);
		}
		else
		{
			Vector3 bulletPosition = new Vector3(bulletSpawnPoint.position.x, bulletSpawnPoint.position.y, 0);
            GameObject bullet =  Instantiate(WeaponManager.GetInstance().bulletPrefab, bulletPosition,  
		    transform.rotation) as GameObject;
			if(aiType == AIType.PLAYER_BACKUP)
			{
				WeaponManager.GetInstance().InitBullet(bullet.GetComponent<Bullet>(), 
				   WeaponManager.GetInstance().revolver, true, true);
			}
			else
			{
		       WeaponManager.GetInstance().InitBullet(bullet.GetComponent<Bullet>(), 
				 aiWeapon, false, false);
			}
			StartCoroutine(ShowGunFlash());
			PlayBulletSFX();
		}
	}
	/// <summary>
	/// Runs the range check again, which can also change state and pacing, and then deals melee
	/// damage. Ranged types hit with knife damage, and the backup never sets isInMeeleRange, so it
	/// deals none.
	/// </summary>
	public void CheckRangeAndApplyDamage()
	{
		IsPlayerInRange();
		if (isInMeeleRange)
		{
			switch (aiType)
			{
				case AIType.MEELE_SWORD:
					PlayerManager.GetInstance().ApplyDamage(WeaponManager.GetInstance().meeleSwordDamage, true);
					break;
				case AIType.MEELE_KICK:
					PlayerManager.GetInstance().ApplyDamage(WeaponManager.GetInstance().meeleKickDamage, true);
					break;
				case AIType.MEELE_KNIFE:
					PlayerManager.GetInstance().ApplyDamage(WeaponManager.GetInstance().meeleKnifeDamage, true);
					break;
				case AIType.RANGE_REVOLVER:
				case AIType.RANGE_RIFLE:
				case AIType.RANGE_SHOTGUN:
				case AIType.RANGE_KNIFE:
				case AIType.RANGE_GRENADE:
				case AIType.RANGE_BOTTLE:
			          PlayerManager.GetInstance().ApplyDamage(WeaponManager.GetInstance().meeleKnifeDamage, true);
					break;
			}
		}
	}
	/// <summary>
	/// Unparenting lets the barrel fly on its own. It aims at the target's position at this moment.
	/// </summary>
	public void ThrowBarrel()
	{
		barrel.transform.parent = null;
		barrel.GetComponent<Projectile>().TraceCurve(playerTransform.position);
	}
	#endregion
	#region SetDirection
	/// <summary>
	/// Facing lives in transform.right: z = -1 faces +x and z = 1 faces -x. Equal x faces -x.
	/// </summary>
	private void SetAIDirectionTowardsObject(Vector3 objPos)
	{
		if(transform.position.x < objPos.x)
		{
			transform.right = new Vector3(0, 0, -1);
		}
		else
		{
			transform.right = new Vector3(0, 0, 1);
		}
	}
	/// <summary>
	/// Only horizontal distance counts toward range. Running every grounded frame, this method
	/// drives both state changes and attack pacing.
	/// </summary>
	private void IsPlayerInRange()
	{
		isInRange = false;
		isInShootRange = false;
		isInMeeleRange = false;
		float distance = Mathf.Abs(transform.position.x - playerTransform.position.x);
		if (distance < range)
		{
			isInRange = true;
		}
		//Make sure this AI dont interrupt while the sequence inside update
		if(currentState == AIState.JUMP)
		{
			// A landed jump always returns to IDLE and skips targeting for this frame.
			SetState(AIState.IDLE);
			return;
		}
		switch (aiType)
		{
			case AIType.MEELE_KICK:
			case AIType.MEELE_SWORD:
			case AIType.MEELE_KNIFE:
				// Melee types on a different level, more than 3 units apart vertically, follow
				// instead of attacking.
				if (distance < meeleNPlayerAttackRange)
				{
					float yDiff = 3.0f;
			        if(Mathf.Abs(transform.position.y - PlayerManager.GetInstance().GetPlayerTransform().position.y) > yDiff)
					{
						SetState(AIState.FOLLOW);
						break;
					}
					isInMeeleRange = true;
					// With a delay of 0, CheckDelayNDoAction plays the attack clip on every
					// grounded frame in range.
					attackDelay = 0.0f;
					SetAIDirectionNCheckDelay(playerTransform.position);
					SetState(AIState.ATTACK_MEELE);
				}
				else if(isInRange)
				{
					attackDelay = 0.2f;
					SetAIDirectionNCheckDelay(playerTransform.position);
					SetState(AIState.FOLLOW);
				}
				else
				{
					SetState(AIState.IDLE);
				}
				break;
			case AIType.RANGE_REVOLVER:
			case AIType.RANGE_KNIFE:
			case AIType.RANGE_BOTTLE:
		    case AIType.RANGE_RIFLE:
			case AIType.RANGE_SHOTGUN:
			case AIType.RANGE_GRENADE:
				if (distance < meeleNPlayerAttackRange)
				{
					// Ranged types allow only a 1-unit vertical gap, tighter than the melee types'
					// 3.
					float yDiff = 1.0f;
			        if(Mathf.Abs(transform.position.y - PlayerManager.GetInstance().GetPlayerTransform().position.y) > yDiff)
					{
						SetState(AIState.FOLLOW);
						break;
					}
					isInMeeleRange = true;
					attackDelay = 0.2f;
					SetAIDirectionNCheckDelay(playerTransform.position);
					SetState(AIState.ATTACK_MEELE);
				}
				else if(distance < rangeAI_AttackRange && renderer.isVisible == true)
				{
					// Reached only within rangeAI_AttackRange (7 after SetAIType) and while on
					// screen, so off-screen enemies don't shoot.
					float yDiff = 1.0f;
			        if(Mathf.Abs(transform.position.y - PlayerManager.GetInstance().GetPlayerTransform().position.y) > yDiff)
					{
						// On a different level, pacing runs on a 0.5 s delay while the character
						// follows.
						attackDelay = 0.5f;
					    CheckDelayNDoAction();
						SetState(AIState.FOLLOW);
						break;
					}
					// Only on starting to shoot: while shooting, the burst and reload delays stand.
					if(currentState != AIState.ATTACK_SHOOT)
						attackDelay = 0.0f;
					SetAIDirectionNCheckDelay(playerTransform.position);
					SetState(AIState.ATTACK_SHOOT);
					// Comes after SetState so that any run velocity is cleared while shooting on
					// the ground.
					StopMovement();
				}
				else if(isInRange)
				{
					attackDelay = 0.5f;
					SetAIDirectionNCheckDelay(playerTransform.position);
					SetState(AIState.FOLLOW);
				}				
				else
				{
					SetState(AIState.IDLE);
				}
			    break;
			case AIType.PLAYER_BACKUP:
			    // The backup marks itself active once seen, unless it has already been dismissed.
			    if(renderer.isVisible == true)
				{
				   if(!PlayerManager.GetInstance().isBackupGone)
				   {
				      PlayerManager.GetInstance().isBackupActive = true;
				   }
				}
				// A retreating backup ignores all targets.
				if(currentState == AIState.FALL_BACK)
				{
				  return;
				}				
				// The backup idles only once it is past this point. A player at x = 10 with
				// x-scale 1 gives 11.
				float extraDist = playerTransform.position.x + playerTransform.localScale.x;
				// When the loop breaks, neigbor is the matching visible enemy; it is read only
				// when isInShootRange is set.
				Collider[] neighbors = Physics.OverlapSphere(transform.position, meeleNPlayerAttackRange);
				Collider neigbor = null;
			    foreach( Collider col in neighbors)
				{
					neigbor = col;
				    if (col.tag == "Enemy" && col.renderer != null 
					    && col.renderer.isVisible == true)
				    {
				      isInShootRange = true;
					  break;
				    }
				}
				// Out of sight range of the player, the backup runs back toward the player
				// whatever enemies are near.
				if(!isInRange)
				{
					SetAIDirectionTowardsObject(playerTransform.position);
					SetState(AIState.FOLLOW);
					break;
				}
				else if(isInShootRange)
				{
				  // Shots are 0.1 s apart, further held by the revolver-clip check in
				  // CheckDelayNDoAction.
				  attackDelay = 0.1f;
				  SetAIDirectionNCheckDelay(neigbor.transform.position);
				  SetState(AIState.ATTACK_SHOOT);
				}
				else if (charController.isGrounded)
				{
					// Grounded with no enemy near and ahead of the player, the backup stops;
					// behind the player it keeps its state.
					if(transform.position.x > extraDist)
					{
				       SetState(AIState.IDLE);
				    }
				}
				break;
		}
	}
	private void SetAIDirectionNCheckDelay(Vector3 faceTowards)
	{
		SetAIDirectionTowardsObject(faceTowards);
		CheckDelayNDoAction();
	}
	#endregion
	#region AIActions
	private void SetIdle()
	{
		StopMovement();
		PlayAnimation("AI_Idle");
	}
	/// <summary>
	/// Damage is ignored while the character is off-screen or dead. The death clip plays before
	/// SetState(DEAD), since PlayAnimation refuses calls afterwards.
	/// </summary>
	public void ReduceHealth(float val, Vector3 bulletPos, bool getKicked = false, WeaponType type = WeaponType.None)
	{
		if(renderer.isVisible == false || currentState == AIState.DEAD)
		{
			return;
		}
		SoundHandler._instance.Play("Sounds/aiimpact_2", false, 1.0f);
		health -= val;
		ShowHitParticle(bulletPos, getKicked);
		if (health <= 0)
		{
			if(getKicked == true)
			{
			  PlayAnimation("AI_GetKicked");
			}
			else
			{
			  PlayAnimation(currentDeadAnimation);
			}
			PlayerManager.GetInstance().SetKilledEnemyCount(false);
			AddScore();
			// Only hits that name a weapon type count toward achievements.
			if(type != WeaponType.None)
			{
				IncreaseWeaponBasedKillCount(type);
			}
			SetState(AIState.DEAD);
		}
		else
		{
			SetState(AIState.GETHIT);
		}
	}
	/// <summary>
	/// Only kicked hits spawn a particle, 1.5 units along Base's up axis, removed after 0.5 s.
	/// </summary>
	private void ShowHitParticle(Vector3 bulletPos, bool getKicked = true)
	{
		GameObject hitParticle = null;
		Vector3 position = new Vector3(animationObj.position.x, animationObj.position.y, 0);
		if(getKicked == true)
		{
			hitParticle = Instantiate(hitImpactParticle, position + (animationObj.up * 1.5f),
			   Quaternion.identity) as GameObject;		
			Destroy(hitParticle, 0.5f);
		}
	}
	/// <summary>
	/// The score is twice the damage this character deals: a damage of 15 adds and shows 30.
	/// Unarmed types outside the three melee types score 0.
	/// </summary>
	private void AddScore()
	{
		int damage = 0;
		if(aiWeapon != null)
		{
		   damage = WeaponManager.GetInstance().GetAIDamage(aiWeapon);
		}
		else
		{
		  switch (aiType)
			{
				case AIType.MEELE_SWORD:
					damage = WeaponManager.GetInstance().meeleSwordDamage;
					break;
				case AIType.MEELE_KICK:
					damage = WeaponManager.GetInstance().meeleKickDamage;
					break;
				case AIType.MEELE_KNIFE:
					damage = WeaponManager.GetInstance().meeleKnifeDamage;
					break;
			}
		}
		PlayerManager.GetInstance().AddScore(damage * 2);
		Vector3 position = new Vector3(animationObj.transform.position.x, 
		    animationObj.transform.position.y + charController.height, 
		    animationObj.transform.position.z);
		GameObject scoreObj = Instantiate(scoreText, position, Quaternion.identity) as GameObject;
		scoreObj.GetComponent<TextMesh>().text = (damage * 2).ToString(); 
	}
	/// <summary>
	/// Only five weapon types feed an achievement; others add nothing.
	/// </summary>
	private void IncreaseWeaponBasedKillCount(WeaponType type)
	{
		switch (type)
		{
		  case WeaponType.Revolver:
		   	   AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.ACE, 1);
			   break;
		  case WeaponType.Rifle:
		  	   AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.ELIMINATOR, 1);
			   break;
		  case WeaponType.Shotgun:
		  	   AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.DISTINGUISHED, 1);
			   break;
		   case WeaponType.SMG:
		  	   AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.EXPERT, 1);
			   break;
		   case WeaponType.GRENADE:
		  	   AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.BOMBER, 1);
			   break;
		}
	}
	private void ResetTimeScale()
	{
		Time.timeScale = 1.0f;
	}
	/// <summary>
	/// Applies only on the ground, so an airborne character keeps its arc.
	/// </summary>
	private void StopMovement()
	{
		if (charController.isGrounded == true)
		{
		   moveDirection.x = 0;
		   moveDirection.y = 0;
	    }
	}
	/// <summary>
	/// isClimbing suspends gravity in Update, so the climb rises at a steady 2.5 units per second.
	/// </summary>
	public void Climb()
	{
		isClimbing = true;
		moveDirection.x = 0;
		moveDirection.y = climbSpeed;
		PlayAnimation("AI_LadderClimb");
	}
	public void ClimbEnd()
	{
		isClimbing = false;
		// x is +speed whatever the facing. jumpHeight is the last value a jump trigger set.
		moveDirection.x = speed;
		moveDirection.y = jumpHeight;
		PlayAnimation("AI_LadderJump");
	}
	/// <summary>
	/// Turns around past either bound; between them it keeps its facing.
	/// </summary>
	private void CheckPatrolLimit()
	{
		if(transform.position.x < patrolStartX)
		{
			transform.right = new Vector3(0, 0, -1);
		}
		else if(transform.position.x > patrolEndX)
		{
			transform.right = new Vector3(0, 0, 1);
		}
		moveDirection.x = transform.right.z * -speed;
	}
	/// <summary>
	/// weaponJoint must be assigned. Health and ranges are reset per type, and the knife type also
	/// shrinks its melee range to 2.5. Bottle and grenade types hide the whole weapon joint.
	/// </summary>
	public void SetAIType(AIType type, bool isBonusLevel = false)
	{
		aiType = type;
		switch (aiType)
		{
			case AIType.MEELE_SWORD:
				health = 150.0f;
				weaponJoint.FindChild("Sword").renderer.enabled = true;
				ammoToAdd = WeaponManager.GetInstance().meeleSwordDamage;
				break;
			case AIType.MEELE_KICK:
				health = 50.0f;
				ammoToAdd = WeaponManager.GetInstance().meeleKickDamage;
				break;
			case AIType.MEELE_KNIFE:
				health = 100.0f;
				weaponJoint.FindChild("Dagger").renderer.enabled = true;
				meeleNPlayerAttackRange = 2.5f;
				ammoToAdd = WeaponManager.GetInstance().meeleKnifeDamage;
				break;
			case AIType.RANGE_KNIFE:
				health = 200.0f;
				rangeAI_AttackRange = 7.0f;
				SetAIWeapon(WeaponManager.GetInstance().knife);
				break;
			case AIType.RANGE_REVOLVER:
				health = 100.0f;
				rangeAI_AttackRange = 7.0f;
				SetAIWeapon(WeaponManager.GetInstance().revolver);
				break;
			case AIType.RANGE_RIFLE:
				health = 200.0f;
				rangeAI_AttackRange = 7.0f;
				SetAIWeapon(WeaponManager.GetInstance().rifle);
				break;
			case AIType.RANGE_SHOTGUN:
				health = 300.0f;
				rangeAI_AttackRange = 7.0f;
				SetAIWeapon(WeaponManager.GetInstance().shotgun);
				break;
			case AIType.RANGE_BOTTLE:
				health = 300.0f;
				rangeAI_AttackRange = 7.0f;
				weaponJoint.gameObject.SetActiveRecursively(false);
				SetAIWeapon(WeaponManager.GetInstance().bottle);
				break;
		    case AIType.RANGE_GRENADE:
				health = 400.0f;
				rangeAI_AttackRange = 7.0f;
				weaponJoint.gameObject.SetActiveRecursively(false);
				SetAIWeapon(WeaponManager.GetInstance().grenade);
				break;
		}
		// A ranged type's drop gives the ammo of the weapon its case has just set.
		if(aiWeapon != null)
		{
		   ammoToAdd = WeaponManager.GetInstance().GetAIDamage(aiWeapon);
		}
		maxHealth = health;
	}
	/// <summary>
	/// Uses the bonus-level spawner's prefab when that spawner exists. Coins are maxHealth / 2.5
	/// truncated: 150 gives 60. The first child must carry Collectables.
	/// </summary>
	private void DisplayCollectable()
	{
		float yOffset = 1.2f;
		Vector3 position = new Vector3(transform.position.x, 
			transform.position.y + yOffset, 0);
		GameObject item = Instantiate(BonusLevelAISpawner.GetInstance() != null ? BonusLevelAISpawner.GetInstance().collectablePrefab : AISpawnManager.GetInstance().collectablePrefab,
			position, Quaternion.identity) as GameObject;
		item.transform.GetChild(0).GetComponent<Collectables>().collectableCoins =
		(int)(maxHealth/2.5f);
		item.transform.GetChild(0).GetComponent<Collectables>().collectableAmmo = ammoToAdd;
	}
	#endregion
	/// <summary>
	/// Passing the full health makes the hit lethal whenever ReduceHealth accepts it. It plays the
	/// kick clip and counts no weapon achievement.
	/// </summary>
	public void GetKicked()
	{
		moveDirection = Vector3.zero;
		transform.right = -transform.right;
		ReduceHealth(health, Vector3.zero, true);
	}
	#region CowboyMethods
	/// <summary>
	/// Faces -x, so the backup's speed of 6 gives x = -6.
	/// </summary>
	private void FallBack()
	{
		transform.right = new Vector3(0, 0, 1);
		moveDirection.x = transform.right.z * -speed;
		alreadyEntered = false;
	}	
	#endregion
	private void OnDrawGizmosSelected()
    {
	    Gizmos.color = new Color(1, 0, 0, 0.5f);
	    Gizmos.DrawSphere(transform.position, rangeAI_AttackRange);
	    Gizmos.DrawSphere(transform.position, range);
	    Gizmos.DrawSphere(transform.position, meeleNPlayerAttackRange);
    }
	/// <summary>
	/// Call it after SetAIType, which would otherwise overwrite health. maxHealth keeps its earlier
	/// value.
	/// </summary>
	public void SetBulletNHealthValues(int firecount, float firedelay, 
	       float reloaddelay, float ai_health)
	{
		bulletsFireCount = firecount;
		bulletFireDelay = firedelay;
		reloadDelay = reloaddelay;
		health = ai_health;
	}
	public void SetAIWeapon(Weapon gun)
	{
		aiWeapon = gun;
		InitWeapon();
	}
	/// <summary>
	/// A knife keeps whatever bulletSpawnPoint was already set. Types with no case show no model.
	/// </summary>
	private void InitWeapon()
	{
		switch(aiWeapon.weaponType)
		{
			case WeaponType.Revolver:
			  weaponJoint.FindChild("Revolver").renderer.enabled = true;
			  bulletSpawnPoint = weaponJoint.FindChild("Revolver/bulletSpawnPoint");
			  break;
			case WeaponType.Rifle:
			  weaponJoint.FindChild("Rifle").renderer.enabled = true;
			  bulletSpawnPoint = weaponJoint.FindChild("Rifle/bulletSpawnPoint");
			  break;
			case WeaponType.Shotgun:
			  weaponJoint.FindChild("Shotgun").renderer.enabled = true;
			  bulletSpawnPoint = weaponJoint.FindChild("Shotgun/bulletSpawnPoint");
			  break;
		    case WeaponType.KNIFE:
			  weaponJoint.FindChild("Dagger").renderer.enabled = true;
			  break;
		    case WeaponType.SMG:
			  break;
		}
	}
	#region CowboyGetters
	public AIState GetAIState()
	{
		return currentState;
	}
	#endregion
	private void OnTriggerEnter(Collider hit)
	{
		// Destroy takes effect at the end of the frame, so the checks below still run.
		if(hit.name == "DeathTrigger")
		{
			Destroy(gameObject);
		}
		if(hit.tag == "jump1")
		{
			jumpHeight = 6.0f;
			SetState(AIState.JUMP);
		}
		else if(hit.tag == "jump2")
		{
			// jump2 launches higher. The same height also feeds ClimbEnd.
			jumpHeight = 10.0f;
			SetState(AIState.JUMP);
		}
		else if(aiType != AIType.PLAYER_BACKUP && hit.CompareTag("MeleeHit"))
		{
			ReduceHealth(WeaponManager.GetInstance().melee.weaponDamage, transform.position, true);
		}
	}
	private void PlayBulletSFX()
	{
		switch(aiWeapon.weaponType)
		{
			case WeaponType.Revolver:
			   SoundHandler._instance.Play("Sounds/revolver_1", false, 1.0f);
			   break;
			case WeaponType.SMG:
				 SoundHandler._instance.Play("Sounds/machinegun_1", false, 1.0f);
			   break;
			case WeaponType.Rifle:
			   SoundHandler._instance.Play("Sounds/rifle_1", false, 1.0f);
			   break;
		    case WeaponType.KNIFE:
			   SoundHandler._instance.Play("Sounds/sword", false, 1.0f);
			   break;
		    case WeaponType.Shotgun:
			   break;
		}
	}
	/// <summary>
	/// Unity's Vector3 equality allows tiny differences, so any real movement in 2 s breaks the
	/// match.
	/// </summary>
	private void CheckIfStuck()
	{
		if(currentState == AIState.FOLLOW && stuckPosition == transform.position)
		{
			SetState(AIState.JUMP);
		}
		stuckPosition = transform.position;
	}
	private void AutoDestroy()
	{
	  // A visible character gets another 10 s.
	  if(renderer.isVisible == true)
	  {
		 Invoke("AutoDestroy", autoDestroyTime);
	  }
	  else
	  {
	     Destroy(gameObject);
	  }
	}
}

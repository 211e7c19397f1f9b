/*
 * Drives a side-on player character through a CharacterController. Input calls such as MovePlayer,
 * Jump, Attack and StopAttacking set flags and a velocity in moveDirection, and each frame Update
 * applies gravity, landing and the attack cooldown before moving the controller. Every clip change
 * goes through ChangeAnimState, which records currentCharState, and other methods check that field
 * so they don't restart clips. IsGrounded is written from outside; Start hands this controller to
 * the GroundChecker on grounderTransform. Trigger contacts with collectables pay out health, coins
 * or ammo and send a popup toward the HUD.
 */
using UnityEngine;
using System.Collections.Generic;

using Utils;

[RequireComponent (typeof (CharacterController))]
public class BasantiController : MonoBehaviour
{
	CharacterController charController;
	Transform closestAI;

	public Transform grounderTransform;
	public Transform whipTransform;
	public GameObject hitImpactParticle;
	public Renderer shadowRenderer;
	public Transform baseFBX;

	public float moveSpeed = 7;
	public float jumpHeight = 7;
	public float fallAcceleration = 3;
	public float reactionTime = 0.5f;
	public float gravityFactor = 10.4f;
	public float closeRange = 5;

	CharState currentCharState;
	Vector3 moveDirection = Vector3.zero;

	/// <summary>
	/// Seconds the character has spent airborne since the jump began, counted only outside the
	/// fast-fall branch. Landing ends a jump only once this reaches jumpDelayOffset.
	/// </summary>
	float jumpDelay;
	float jumpDelayOffset = 0.15f;
	/// <summary>
	/// Time since StopAttacking ran. While it is below 0.3 s and _stoppingAttack is set, Attack is
	/// refused.
	/// </summary>
	float attackDelay;

	bool _isGrounded;
	bool _canReact = true;
	bool _facingLeft;
	bool _isJumping;
	bool _isMoving;
	bool _isAttacking;
	bool _insideFire;
	bool _stoppingAttack;

    static Dictionary<string, int> al;

	public bool IsJumping {
		get {
			return this._isJumping;
		}
	}

	public bool IsMoving {
		get {
			return this._isMoving;
		}
	}

	public bool FacingLeft {
		get {
			return this._facingLeft;
		}
	}

	public bool IsAttacking {
		get {
			return this._isAttacking;
		}
	}

	public bool IsGrounded {
		get {
			return this._isGrounded;
		}
		set { 
			this._isGrounded = value;
		}
	}
	
	void Start ()
	{
		charController = GetComponent<CharacterController> ();
		grounderTransform.GetComponent<GroundChecker> ().InitController (this);
		ChangeAnimState (CharState.Idle);
	}
	
	void Update ()
	{

		// Once inside fire, _canReact is cleared, and nothing in this class sets it back.
		if (_insideFire && _canReact) {
			_canReact = false;
		}
		
		// StopAttacking sets _stoppingAttack, and this branch then adds frame time until
		// attackDelay reaches 0.3 s. After that the else branch clears both, so a new Attack is
		// accepted about 0.3 s after the last one stopped.
		if (_stoppingAttack && attackDelay < 0.3f) {
			attackDelay += Time.deltaTime;
		} else {
			_stoppingAttack = false;
			attackDelay = 0;
		}

		if (!IsGrounded) {
			shadowRenderer.enabled = false;
			// While descending during a jump, gravity is multiplied by fallAcceleration. With the
			// defaults 10.4 and 3, vertical speed drops by 31.2 per second instead of 10.4, so the
			// character falls faster than it rises.
			if (_isJumping && moveDirection.y <= 0) {
				moveDirection.y -= gravityFactor * Time.deltaTime * fallAcceleration;
			} else {
				moveDirection.y -= gravityFactor * Time.deltaTime;
				jumpDelay += Time.deltaTime;
			}
		} else {
			// jumpDelay keeps a jump from ending on the frames where IsGrounded still reads true
			// just after takeoff. Rising from 7 at 10.4 per second takes about 0.67 s, well past
			// the 0.15 s gate.
			if (_isJumping && jumpDelay >= jumpDelayOffset) {
				EndJump ();
				jumpDelay = 0;
			}
			shadowRenderer.enabled = true;
		}
		// z is forced back to 0 every frame, keeping the character on one plane. Move takes a
		// displacement, so the per-second velocity is scaled by frame time.
		transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
		charController.Move (moveDirection * Time.deltaTime);
	}

	public void ShowHitParticle ()
	{
		GameObject hitParticle = null;	
		// The hit effect spawns at z -1 and 2 units along the character's up axis, and is
		// destroyed after half a second.
		Vector3 hitPos = new Vector3 (transform.position.x, transform.position.y, -1f);
		hitParticle = Instantiate (hitImpactParticle, hitPos + transform.up * 2, Quaternion.identity) as GameObject;
		Destroy (hitParticle, 0.5f);
	}

	public void ResetPlayerAnims ()
	{
		if (!_isMoving)
			ChangeAnimState (CharState.Idle, true);
		else
			MovePlayer (DirectionInteger ());
	}

	public short DirectionInteger ()
	{
		// Maps facing to a sign: -1 for left, +1 for right. It never returns 0, so it can be
		// multiplied straight into speed.
		return (short)(_facingLeft ? -1 : 1);
	}

	public void MovePlayer (short direction)
	{			
		// Direction 0 stops a moving player. Repeating the current direction while already moving
		// returns without touching rotation or animation.
		if (direction == 0 && _isMoving) {
			ResetMoveDirection ();
			return;
		} else if (_isMoving && direction == DirectionInteger () && moveDirection.x != 0) {
			return;
		}
		
		_isMoving = true;
		// The run clip is not started in mid-jump; EndJump switches to it on landing.
		if (!_isJumping && currentCharState != CharState.Move)
			ChangeAnimState (CharState.Move, true);
		float finalDirection = 0;
		RotatePlayer (direction);		
		finalDirection = DirectionInteger ();
		
		// Horizontal speed is the facing sign times moveSpeed, for example -7 when facing left
		// with the default speed.
		moveDirection.x = finalDirection * moveSpeed;
	}

	void RotatePlayer (short direction)
	{
		// Turns 180 degrees around the up axis only when the facing actually changes, which keeps
		// _facingLeft and the transform's yaw in step. Any other direction value leaves both
		// unchanged.
		if (direction == -1) {
			if (!_facingLeft) {
				_facingLeft = true;
				transform.Rotate (Vector3.up, 180);
			}
		} else if (direction == 1 && _facingLeft) {
			_facingLeft = false;
			transform.Rotate (Vector3.up, 180);
		}
	}

	public void ResetMoveDirection ()
	{
		_isMoving = false;
		moveDirection.x = 0;
		// Idle is not played mid-jump or after death, so those clips aren't cut off.
		if (!_isJumping && currentCharState != CharState.Dead)
			ChangeAnimState (CharState.Idle, true);
	}

	public void Jump ()
	{
		// Only one jump runs at a time. The flag is cleared by EndJump when Update sees the
		// landing.
		if (!_isJumping) {
			_isJumping = true;
			// A fall without a jump may have left time here; each jump counts from its start.
			jumpDelay = 0;
			moveDirection.y = jumpHeight;
			ChangeAnimState (CharState.Jump, true);
		}
	}

	void EndJump ()
	{
		_isJumping = false;
		// Zeroing y keeps the accumulated fall speed from carrying over, since Update doesn't
		// touch y while grounded.
		moveDirection.y = 0;

		if (_isMoving) {
			ChangeAnimState (CharState.Move);
			// MovePlayer returns at once if horizontal speed survived the jump; otherwise it
			// restores that speed in the facing direction.
			MovePlayer (DirectionInteger ());
		} else
			ChangeAnimState (CharState.Idle, true);
	}

	public void Attack ()
	{
		// Refused while an attack is running or during the cooldown after StopAttacking.
		if (!_isAttacking && !_stoppingAttack) {
            Debug.Log("Attack signal");
			_isAttacking = true;
			ChangeAnimState (CharState.Attack);
		}
	}

	public void StopAttacking ()
	{
		// Reached through BasantiEventHandler.StopAttackEvent and from ChangeAnimState before the
		// dead clip. It starts the cooldown counted in Update.
		if (_isAttacking) {
			_isAttacking = false;
			_stoppingAttack = true;
			if (_isMoving)
				ChangeAnimState (CharState.Move, true);
			else
				ChangeAnimState (CharState.Idle, true);
		}
	}

	void OnTriggerEnter (Collider other)
	{
		// Only objects whose name contains "collectable" are checked. Their tag then selects the
		// payout, and any other tag does nothing.
		if (other.name.Contains ("collectable"))
			CheckForCollectable (other.gameObject);
	}

	void OnTriggerExit (Collider other)
	{
	}
	
	// Returns the current state of the player character
	public CharState GetCurrentCharState ()
	{
		return this.currentCharState;
	}

	// Play the required animation based on the state
	public void ChangeAnimState (CharState nextState, bool shouldCrossfade = false)
	{						
		// Requesting the current state again is ignored so its clip doesn't restart. Idle is the
		// exception and may be replayed.
		if (this.currentCharState == nextState && nextState != CharState.Idle)
			return;

		string animName = string.Empty;
		switch (nextState) {
		case CharState.Idle:
                animName = "Basanti_Idle";
			break;
		case CharState.Move:
                animName = "Basanti_Run";
			break;
		case CharState.Jump:
                animName = "Basanti_Jump";
			break;
		case CharState.Attack:
                animName = "Basanti_WhipAttack";
			break;
		case CharState.Dead:
			// StopAttacking calls back into this method with Move or Idle. The dead clip is still
			// played below, and Dead ends up as the current state.
			if (_isAttacking)
				StopAttacking ();
                animName = "Basanti_Dead";
			break;
		}			

		// CrossFade blends into the new clip over 0.3 s, while Play switches at once.
		if (shouldCrossfade)
            baseFBX.animation.CrossFade (animName, 0.3f);
		else
			baseFBX.animation.Play (animName);
		// The whip reaches out only in its clip.
		whipTransform.gameObject.SetActive (nextState == CharState.Attack);
		
		currentCharState = nextState;
	}

	void CheckForCollectable (GameObject obj)
	{
		// The Collectables script sits on the first child of the touched object. It supplies the
		// coin and ammo amounts and the pickup particles.
		Collectables colScript = obj.transform.GetChild (0).GetComponent<Collectables> ();
		switch (obj.tag) {
			case "FullHealth":
			case "HealthKit":
				// FullHealth restores maxHealth, while a HealthKit restores medikitValue.
				if (obj.tag == "FullHealth")
					PlayerManager.GetInstance ().ConsumeHealth ((int)PlayerManager.GetInstance ().maxHealth);
				else
					PlayerManager.GetInstance ().ConsumeHealth (PlayerManager.GetInstance ().medikitValue);
					
				colScript.EnablePickUpParticles ();
				SoundHandler._instance.Play ("Sounds/collectible", false, 1f);
				
				// The popup starts at head height at z -2 and is parented to the camera so it
				// moves with the view. BoomText then tweens it to the HUD point, whose y is
				// mirrored against Screen.height and whose depth sits 2 units past the near clip
				// plane.
				Vector3 popupPos = new Vector3 (transform.position.x, transform.position.y + charController.height, -2);
				GameObject healthPopup = Resources.Load ("Prefabs/FX/HealthPopup") as GameObject;
				GameObject tempPopup = Instantiate (healthPopup, popupPos, Quaternion.identity) as GameObject;
				tempPopup.transform.parent = Camera.main.transform;

				Vector2	healthPos = GameObject.Find ("HUD").GetComponent<HUD> ().HealthPos;
				tempPopup.GetComponent<BoomText> ().tweens = TweenType.MoveToGUI;
				tempPopup.GetComponent<BoomText> ().Init (new Vector3 (healthPos.x, Screen.height - healthPos.y, (Camera.main.nearClipPlane + 2)));
				break;
			case "Coin":
				int coins = colScript.collectableCoins;
				PlayerManager.GetInstance ().levelCoins += coins;
			
				colScript.EnablePickUpParticles ();
				SoundHandler._instance.Play ("Sounds/collectible", false, 1f);
				
				Vector3 coinsPopupPos = new Vector3 (transform.position.x, transform.position.y + charController.height, -2);
				GameObject coinsPopup = Resources.Load ("Prefabs/FX/CoinsPopup") as GameObject;
				GameObject tempCoinsPopup = Instantiate (coinsPopup, coinsPopupPos, Quaternion.identity) as GameObject;
				tempCoinsPopup.transform.parent = Camera.main.transform;
				
				Vector2	coinsPos = GameObject.Find ("HUD").GetComponent<HUD> ().CoinsPos;
				tempCoinsPopup.GetComponent<BoomText> ().tweens = TweenType.MoveToGUI;
				tempCoinsPopup.GetComponent<BoomText> ().Init (new Vector3 (coinsPos.x, Screen.height - coinsPos.y, (Camera.main.nearClipPlane + 2)));
				tempCoinsPopup.GetComponent<TextMesh>().text = coins.ToString();
				break;
			case "AmmoRevolver":
			case "AmmoSMG":
			case "AmmoShotgun":
			case "AmmoRifle":
				int ammo = colScript.collectableAmmo;
				
				// The tag picks which weapon receives collectableAmmo.
				if (obj.tag == "AmmoSMG")
					WeaponManager.GetInstance ().AddAmmunition (WeaponManager.GetInstance ().subMachineGun, ammo);
				else if (obj.tag == "AmmoShotgun")
					WeaponManager.GetInstance ().AddAmmunition (WeaponManager.GetInstance ().shotgun, ammo);
				else if (obj.tag == "AmmoRifle")
					WeaponManager.GetInstance ().AddAmmunition (WeaponManager.GetInstance ().rifle, ammo);
				else if (obj.tag == "AmmoRevolver")
					WeaponManager.GetInstance ().AddAmmunition (WeaponManager.GetInstance ().revolver, ammo);
				
				colScript.EnablePickUpParticles ();
				SoundHandler._instance.Play ("Sounds/collectible", false, 1f);

				Vector3 ammoPopupPos = new Vector3 (transform.position.x, transform.position.y + charController.height, -2);
				GameObject ammoPopup = Resources.Load ("Prefabs/FX/AmmoPopup") as GameObject;
				GameObject tempAmmoPopup = Instantiate (ammoPopup, ammoPopupPos, Quaternion.identity) as GameObject;
				tempAmmoPopup.transform.parent = Camera.main.transform;
				
				Vector2	ammoPos = GameObject.Find ("HUD").GetComponent<HUD> ().AmmoPos;
				tempAmmoPopup.GetComponent<BoomText> ().tweens = TweenType.MoveToGUI;
				tempAmmoPopup.GetComponent<BoomText> ().Init (new Vector3 (ammoPos.x , Screen.height - ammoPos.y, (Camera.main.nearClipPlane + 2)));
				tempAmmoPopup.GetComponent<TextMesh>().text = ammo.ToString();
				AchievementsManager.GetInstance ().SetAchievedCount (ACHIEVEMENTS_LIST.FIRE_POWER, 1, false);
			break;
		}
	}
}

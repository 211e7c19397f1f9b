/*
 * Drives a player character on a CharacterController in the x–y plane. Public calls such as
 * MovePlayer, Jump, Shoot and ThrowDynamite set flags and the moveDirection velocity, and Update
 * adds gravity, moves the controller each frame and pins z to 0. Visual changes pass through
 * ChangeAnimState, which picks a clip for a PlayerState (often through AnimationList for the
 * WeaponManager's active weapon) and records the state that most other methods branch on. Timers
 * kept in fields and advanced in Update end aiming, start the idle special, end hit reactions,
 * detect landing and pace rapid fire. Trigger callbacks handle level end, death, boss-fight
 * staging, fire damage and pickups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour {

	public float moveSpeed = 5.0f;
	public float jumpHeight = 0.5f;
	public float fallAcceleration = 3.0f;
	public float doubleJumpHeight = 1.0f;
	public float lungeKickDistance = 3.0f;
	public float reactionTime = 0.5f;
	public float gravityFactor = 0.098f;
	public float closeRange = 5.0f;
	public float aimTime = 1.5f;

	public Transform gunTransform;
	public Transform gunPoint;
	public Renderer flashRenderer;

	public GameObject boomPrefab;
	public Texture2D[] boomTextures;
	public float boomOffset = 0.1f;

	public GameObject hitImpactParticle;
	public Transform leftHand;
	public Renderer shadowRenderer;

	CharacterController charController;
	ComboController comboController;

	Transform closestAI;
	PlayerState currentPlayerState;

	/// <summary>
	/// Velocity in units per second; Update multiplies it by Time.deltaTime before calling Move. x
	/// is set from facing times moveSpeed (or the lunge distance), and y is set by jumps and then
	/// reduced by gravity.
	/// </summary>
	Vector3 moveDirection = Vector3.zero;

	bool _facingLeft = false;
	bool _isJumping = false;
	bool _isMoving = false;
	bool _isShooting = false;
	bool _holdAim = false;

	/// <summary>
	/// Set while inside a "Fire"-tagged trigger. _canReact makes the entry hit land only once per
	/// stay; OnTriggerStay then deals the repeating damage.
	/// </summary>
	bool _insideFire = false;

	bool _canReact = true;
	bool _canShoot = true;

	static Dictionary<string, int> am;

	/// <summary>
	/// Number of shots between muzzle "boom" effects. It starts at 4 and is re-rolled after each
	/// boom.
	/// </summary>
	private int boomShotDiff = 4;

	/// <summary>
	/// Counts up toward the weapon's fire rate only while ShootProjectile is being called. Shoot
	/// and the shotgun's second shot preset it to the full fire rate so the next call fires at
	/// once.
	/// </summary>
	float shotDelay = 0.0f;
	float aimDelay = 0.0f;
	float idleTime = 0.0f;
	/// <summary>
	/// Seconds since the current jump began. Update only checks for landing after this passes 0.5,
	/// or while falling.
	/// </summary>
	float doubleJumpDelay = 0.0f;
	float reactionDelay = 0.0f;
	int shotCount = 0;
	/// <summary>
	/// Counts extra shotgun pellets fired in one trigger pull. It goes 0 → 1 → reset to 0, giving
	/// two shots in all.
	/// </summary>
	int shotgunCount = 0;
	float fireDamageDelay = 0;


	public bool IsJumping { get { return _isJumping; } }
	public bool IsMoving { get { return _isMoving; } }
	public bool FacingLeft { get { return _facingLeft; } }
	public bool IsShooting { get { return _isShooting; } }

	public bool CanShoot { get { return _canShoot; } set { _canShoot = value; } }

	/// <summary>
	/// Awake runs before any Start, so the animation table is ready when Start calls
	/// ChangeAnimState(Idle).
	/// </summary>
	void Awake(){
		//Init animation list
		AnimationList.InitAnimations ();
	}

	void Start () {
		charController = GetComponent<CharacterController> ();
		//Set the gun transfor in script
		WeaponManager.GetInstance ().InitGunTransform (gunTransform);

		comboController = GetComponent<ComboController> ();

		// Overwrites any inspector value for leftHand with the wrist bone found by path.
		// Transform.Find returns null if the path is absent, and ThrowProjectile reads
		// leftHand.position.
		leftHand = transform.Find ("Root_J/Spline_01_J/Spline_02_J/Chest_J/L_Clavicle_J/L_Arm_J/L_Elbow_J/L_ProWrist_J/L_Wrist_J");

		//Speed ups for certain animations
		animation ["Player_DynamiteThrow"].speed = 1.8f;
		animation ["Player_DoubleJump"].speed = 1.3f;
		animation["Player_PunchLeft"].speed = 1.5f;
		animation["Player_PunchRight"].speed = 1.5f;
		animation["Player_Kick360"].speed = 1.5f;
		animation["Player_KickNormal"].speed = 1.5f;
		animation["Player_KickLunge"].speed = 1.5f;

		// Sets the first state. Because Idle bypasses the same-state guard in ChangeAnimState,
		// this plays even if currentPlayerState already defaults to Idle.
		ChangeAnimState (PlayerState.Idle);

	}
	
	void Update () {

		#region SHOOT_MOVING_RESET
		//End move shoot if animation reaches the end
		if (currentPlayerState == PlayerState.Move_Shoot) {

			// Move_Shoot is one-shot: once its weapon clip's normalizedTime reaches 1, the state
			// drops back to Move and shooting ends. For SMG, ChangeAnimState plays no clip for
			// this state.
			string moveShootAnim = AnimationList.GetWeaponAnimation(WeaponManager.GetInstance().GetActiveWeaponType(), currentPlayerState);

			if(animation[moveShootAnim].normalizedTime >= 1.0f){
				ChangeAnimState(PlayerState.Move);
				StopShooting();
			}
		}
		#endregion

		#region PLAYER_TIMED_ORIGIN_ANIMATION_(Idle_Aim & SpecialAct)
		if (currentPlayerState == PlayerState.Idle_Aim) {

			// Aim is held for aimTime seconds after a non-rapid shot. With the default 1.5, about
			// 90 frames at 60 fps pass before StopAiming returns to the base pose.
			if(_holdAim){
				if(aimDelay < aimTime){
					aimDelay += Time.deltaTime;
				}else{
					StopAiming();
				}
			}

		} else if (currentPlayerState == PlayerState.Idle) {

			//If player is not shooting, start idle timer
			if(!_isShooting && _canShoot){
				// If the player is idle for a given time, play special act animation
				if(idleTime >= 6.0f){
					ChangeAnimState(PlayerState.Idle_Special);
					idleTime = 0.0f;
				}else{
					idleTime += Time.deltaTime;
				}
			}

		}else if(currentPlayerState == PlayerState.React){
			// After reactionTime seconds of React, a moving player resumes walking. A still player
			// stays in React, and the timer restarts from 0.
			if(reactionDelay >= reactionTime){
				if(_isMoving){
					ChangeAnimState(PlayerState.Move);
					MovePlayer(DirectionInteger());
				}
				reactionDelay = 0.0f;
			}else{
				reactionDelay += Time.deltaTime;
			}
		}
		#endregion

		if (_insideFire && _canReact) {
			_canReact = false;
			PlayerManager.GetInstance().ApplyDamage(WeaponManager.GetInstance().fireDamage, false);
		}

		//End jump or free fall once the player lands
		if (doubleJumpDelay > 0.5f || currentPlayerState == PlayerState.Fall) {
			if (_isJumping || currentPlayerState == PlayerState.Fall) {
				if (charController.isGrounded) {
					doubleJumpDelay = 0.0f;
					Camera.main.GetComponent<CameraFollow>().freezeY = false;
					EndJump();
				}
			}
		} else if (_isJumping) {
			doubleJumpDelay += Time.deltaTime;
		}
		
		if (_isShooting) {
			
			// Rapid-fire weapons fire from here every frame that _isShooting holds, until the clip
			// is empty. ShootProjectile itself spaces the shots by the fire rate.
			if(WeaponManager.GetInstance().IsRapidFireWeapon()){

				if(WeaponManager.GetInstance().IsClipEmpty()){
					StopShooting();
				}else{
					ShootProjectile();
				}

			}else if(WeaponManager.GetInstance().GetActiveWeaponType() == WeaponType.Shotgun){
				// A shotgun shot ends when the idle-shoot clip finishes. While in Move_Shoot, the
				// Move_Shoot check above handles the end instead.
				if(currentPlayerState != PlayerState.Move_Shoot && animation[AnimationList.GetWeaponAnimation(WeaponType.Shotgun, PlayerState.Idle_Shoot)].normalizedTime >= 1.0f){
					StopShooting();
				}
			}

		}

		// Apply gravity
		if(!charController.isGrounded){
			shadowRenderer.enabled = false;

			// Descending during a jump falls fallAcceleration times faster. With the defaults,
			// each second of ascent removes 0.098 from y speed, and each second of jump descent
			// removes 0.294.
			if(_isJumping && moveDirection.y <= 0){
				moveDirection.y -= gravityFactor * Time.deltaTime * fallAcceleration;
			}else{
				moveDirection.y -= gravityFactor * Time.deltaTime;
			}
		} else {
			shadowRenderer.enabled = true;
		}
		
		//Move the player
		charController.Move (moveDirection * Time.deltaTime);
		
		// Fix z position of player
		transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
	}

	#region PLAYER_CONTROL

	public void React(){

	}

	void EndReact(){
		ResetPlayerAnims ();
	}
	/// <summary>
	/// Picks the right resting state after a one-shot action: Fall if airborne, otherwise Idle or
	/// walking again in the current facing. The crossfade flag softens the cut.
	/// </summary>
	public void ResetPlayerAnims(){
		if (!charController.isGrounded) {
			ChangeAnimState (PlayerState.Fall, true);
		} else {

			if (!_isMoving) {
				ChangeAnimState (PlayerState.Idle, true);
			} else {
				MovePlayer(DirectionInteger());
			}
		}
	}

	public void ShowHitParticle(){
		GameObject obj = null;
		// The effect spawns at z −1, two units above the character's origin, and is destroyed
		// after half a second.
		Vector3 pos = new Vector3 (transform.position.x, transform.position.y, -1);
		// Hit Impact
		obj = Instantiate(hitImpactParticle, pos+transform.up*2.0f, Quaternion.identity) as GameObject;		
		Destroy(obj, 0.5f);
	}

	/// <summary>
	/// Returns −1 when facing left and +1 when facing right. It serves as the sign for speed,
	/// lunge, raycast offset and boom placement.
	/// </summary>
	public short DirectionInteger(){
		return (short)(_facingLeft?-1:1);
	}

	public void MovePlayer(short direction){

		//If so, move player in the same direction
		if (direction == 0 && _isMoving) { 
			ResetMoveDirection();
			return;
		}
		// Ignores repeats of the current walk, and ignores all movement while the combo controller
		// is busy with an attack.
		if ((_isMoving && direction == DirectionInteger() && moveDirection.x != 0) || comboController.GetState () != ComboState.WaitForInput) {return;}

		_isMoving = true;

		//If player in on fall / jump, don't change animation
		if (!_isJumping && currentPlayerState != PlayerState.Fall && currentPlayerState != PlayerState.Move) {
			ChangeAnimState(PlayerState.Move, true);
		}

		float newDirectionInteger = 0.0f;

		RotatePlayer (direction);


		// Update new direction
		newDirectionInteger = DirectionInteger ();
		// Move player
		moveDirection.x = newDirectionInteger * moveSpeed;
	}

	/// <summary>
	/// Flips 180° about up only when the facing actually changes. Values other than ±1 do nothing.
	/// </summary>
	void RotatePlayer(short direction){
		//If player is changing direction, rotate it based on direction
		if (direction == -1) {			
			if (!_facingLeft){
				_facingLeft = true;	
				transform.Rotate(Vector3.up, 180);
			}
		} else if (direction == 1) {
			if (_facingLeft){
				_facingLeft = false;
				transform.Rotate(Vector3.up, 180);
			}
		}
	}

	/// <summary>
	/// Stops horizontal motion. The Idle pose is skipped while jumping, reacting, falling or dead,
	/// so those animations are not cut off.
	/// </summary>
	public void ResetMoveDirection(){
		_isMoving = false;

		//Player is not moving, update walk axis
		moveDirection.x = 0;
		
		//If player not in air, move to idle
		if(!_isJumping && currentPlayerState != PlayerState.React && currentPlayerState != PlayerState.Fall && currentPlayerState != PlayerState.DEAD){
			ChangeAnimState(PlayerState.Idle, true);
		}
	}

	public void Jump(){
		if (charController.isGrounded) {
			_isJumping = true;

			// Cancels the Backup pose before the jump so the following state change starts from a
			// normal state.
			if(currentPlayerState == PlayerState.Backup){

				ResetPlayerAnims();
			}

			moveDirection.y = jumpHeight;

			ChangeAnimState(PlayerState.Jump, true);

			//Freeze camera Y on jump
			Camera.main.GetComponent<CameraFollow>().freezeY = true;
		}
		// If player is already jumping, check for double jump
		else if (_isJumping && currentPlayerState == PlayerState.Jump && comboController.GetState () == ComboState.WaitForInput) {
			//Freeze camera Y on jump
			Camera.main.GetComponent<CameraFollow>().freezeY = true;
			
			ChangeAnimState(PlayerState.DoubleJump);

			Debug.Log("JUMP damn you!!!");
			//Do the actual double jump
			moveDirection.y = doubleJumpHeight;
		}
	}

	/// <summary>
	/// Called on landing. It clears vertical speed, enters DEAD if health is gone, and otherwise
	/// returns to walking or idle and releases the camera's Y freeze.
	/// </summary>
	void EndJump(){

		_isJumping = false;
		moveDirection.y = 0.0f;

		if (PlayerManager.GetInstance ().playerHealth <= 0.0f) {
			moveDirection.x = 0.0f;
			ChangeAnimState(PlayerState.DEAD);

		}else{
			if (_isMoving) {
				//if the player is still moving, go back to walk animation
				ChangeAnimState(PlayerState.Move);
				MovePlayer(DirectionInteger());
			} else {
				//Go back to idle animation
				ChangeAnimState(PlayerState.Idle, true);
			}
			
			//Unfreeze camera
			Camera.main.GetComponent<CameraFollow>().freezeY = false;
		}
	}

	public void Shoot(){

		// Shooting is refused during kicks and double jumps, and when CanShoot is false.
		if (!_canShoot || currentPlayerState == PlayerState.KickAttack || currentPlayerState == PlayerState.DoubleJump) {return;}

		if (!_isShooting) {

			// An enemy within closeRange in front turns the shot into a kick (CheckSpecialMove
			// switches state itself). An empty clip refuses the shot.
			if(!CheckSpecialMove() && !WeaponManager.GetInstance().IsClipEmpty()){

				_isShooting = true;
				
				//To prevent more than one bullet at the same time
				shotDelay = WeaponManager.GetInstance().GetFireRate(null);
			}else{
				return;
			}

			// The jump and idle branches only change animation. Rapid-fire weapons then fire from
			// Update, while the moving branch schedules its own shot.
			if (_isJumping) {
				ChangeAnimState(PlayerState.Jump_Shoot);
			} else if (_isMoving) {
				if(currentPlayerState != PlayerState.Move_Shoot){
					ChangeAnimState(PlayerState.Move_Shoot, true);
				}
				//Delay shoot projectile while rifle raises
				Invoke("ShootProjectile", 0.3f);
			} else {
				ChangeAnimState(PlayerState.Idle_Shoot);
			}
			
			if(_holdAim){
				_holdAim = false;
			}
		}
	}

	/// <summary>
	/// Delivers the kick to the enemy found by CheckSpecialMove, trying the regular AI component
	/// first and then BossAI, then clears the target.
	/// </summary>
	void KickAttack(){
		if (closestAI.GetComponent<AI> () != null) {
			closestAI.GetComponent<AI>().GetKicked();//Gets kicked instantly
			closestAI = null;
		} else if (closestAI.GetComponent<BossAI> () != null) {
			closestAI.GetComponent<BossAI>().GetKicked();
			closestAI = null;
		}
	}

	/// <summary>
	/// Takes a string so it can be driven by a single argument. "false" stops the lunge and turns
	/// off the lunge trigger; any other value sets speed to lungeKickDistance per second in the
	/// facing direction.
	/// </summary>
	public void LungeKick(string start){
		if (start == "false") {
			moveDirection.x = 0;
			GetComponent<ComboController>().lungeKickTrigger.active = false;
		} else {
			moveDirection.x = lungeKickDistance * DirectionInteger();
		}
	}
	
	void ShootProjectile(){
		// Each call either fires or adds one frame of time. With a fire rate of 0.2 and 60 fps,
		// about twelve non-firing calls pass between shots.
		if (shotDelay >= WeaponManager.GetInstance().GetFireRate(null)) {
		
			Vector3 newPos = new Vector3(gunPoint.position.x,gunPoint.position.y,0);
			
			GameObject obj = Instantiate (WeaponManager.GetInstance().bulletPrefab, newPos, transform.rotation) as GameObject;
			// The bullet's z is forced to 0 to match the play plane, and its orientation follows
			// the player's facing.
			WeaponManager.GetInstance().InitBullet(obj.GetComponent<Bullet>(), null, true, false, 0.0f, 0);
			shotDelay = 0.0f;
			
			StartCoroutine(ShowGunFlash());

			PlayBulletSFX();

			if(WeaponManager.GetInstance().GetActiveWeaponType() == WeaponType.Shotgun){
				//For shotgun, shooting involves 2 shots
				if(WeaponManager.GetInstance().shotgun.ammunition > 1 && shotgunCount < 1){
					shotDelay = WeaponManager.GetInstance().GetFireRate(null);
					Invoke("ShootProjectile", 0.05f);
					shotgunCount++;
				}else{
					shotgunCount = 0;
					StopShooting();		
				}
			}
		} else {
			shotDelay += Time.deltaTime;
		}
	}

	public void StopShooting(){

		//Check if rapid fired weapon is shooting
		if (_isShooting && WeaponManager.GetInstance ().IsRapidFireWeapon ()) {			
			_isShooting = false;
			
			if(_isJumping){
				ChangeAnimState(PlayerState.Jump);
			}else if(_isMoving){
				ChangeAnimState(PlayerState.Move, true);
			}else{
				ChangeAnimState(PlayerState.Idle, true);
			}

		//Check if fire shooting weapon is shooting without holding aim
		}else if(_isShooting && !_holdAim){
			
			if(_isJumping){
				ChangeAnimState(PlayerState.Jump_Aim);
			}else if(_isMoving){
				// While Move_Shoot plays, this returns early and leaves _isShooting set. Update
				// calls this again after switching to Move once the clip ends.
				if(currentPlayerState == PlayerState.Move_Shoot){
					return;
				}
			}else{
				ChangeAnimState(PlayerState.Idle_Aim);
			}
			
			_holdAim = true;
		}

		_isShooting = false;

	}

	void StopAiming(){
		//Reset aim 
		if (_holdAim) {

			aimDelay = 0.0f;
			_holdAim = false;
			
			if(_isJumping){
				ChangeAnimState(PlayerState.Jump);
			}else if(_isMoving){
				ChangeAnimState(PlayerState.Move);
			}else{
				ChangeAnimState(PlayerState.Idle, true);
			}
		}
	}

	bool CheckSpecialMove()
	{
		// The ray starts at mid-height and is moved back, against the facing, by 90% of the
		// controller radius. With radius 0.5 facing right, it starts 0.45 units behind centre, so
		// an enemy overlapping the player is still hit.
		Vector3 rayOrigin = transform.position + transform.up * charController.height / 2.0f;
		rayOrigin.x -= DirectionInteger() * charController.radius * 0.9f;


		RaycastHit hit;
		hit = new RaycastHit();

		if (Physics.Raycast (new Ray(rayOrigin, transform.forward), out hit, closeRange) && hit.collider.CompareTag("Enemy")) {
			//Get closest AI
			closestAI = hit.collider.transform;
			ChangeAnimState(PlayerState.KickAttack);

			return true;
		}else{
			Debug.Log("Hit "+hit.collider);
		}
		return false;
	}

	IEnumerator ShowGunFlash(){

		// shotCount is checked before it is incremented, so the first boom comes on the fifth
		// shot. After that, a boom comes every boomShotDiff shots, re-rolled to 1–4 (the int
		// overload excludes 5).
		if (shotCount >= boomShotDiff) {
			// Places the boom about 3 units ahead and 5 up, jittered by ±boomOffset, at z −8 in
			// front of the scene.
			Vector3 boomPos = new Vector3(
				Random.Range(transform.position.x + 3*DirectionInteger()-boomOffset, transform.position.x + 3*DirectionInteger()+boomOffset),
				Random.Range(transform.position.y+5.0f-boomOffset, transform.position.y+5.0f+boomOffset), 
				-8.0f);

			GameObject boomObject = Instantiate(boomPrefab, boomPos,Quaternion.Euler(0,180,0)) as GameObject;			
			boomObject.renderer.material.mainTexture = boomTextures[Random.Range(0, boomTextures.Length)];
			boomShotDiff = Random.Range(1,5);
			shotCount = 0;
		}

		shotCount++;
		
		// The muzzle flash shows for 0.1 s of scaled time per shot.
		flashRenderer.enabled = true;
		yield return new WaitForSeconds (0.1f);
		flashRenderer.enabled = false;
	}

	public void ThrowDynamite(){

		// Throwing needs shooting allowed, dynamite left and no shot in progress. A walking player
		// is halted for the throw animation.
		if (_canShoot && WeaponManager.GetInstance().dynamiteCount > 0 && !_isShooting) {

			if (_isMoving) {
				//If player is moving to throw, start new animation
				moveDirection.x = 0;
			}

			ChangeAnimState(PlayerState.Throw);
		}
	}

	public void ThrowProjectile(){
		if (WeaponManager.GetInstance().dynamiteCount > 0) {
			GameObject obj = Instantiate(WeaponManager.GetInstance().bombPrefab, leftHand.position, transform.rotation) as GameObject;
			// The push is mostly forward (1.61) with a slight lift (0.06), both scaled by the
			// PlayerManager's throwForce.
			Vector3 force = obj.transform.up * 0.06f + obj.transform.forward * 1.61f;

			obj.rigidbody.AddForce(force * PlayerManager.GetInstance().throwForce);
			WeaponManager.GetInstance().dynamiteCount--;
		}
		//Back to move animation, if moving
		if(_isMoving){
			MovePlayer(DirectionInteger());
		}
	}

	public void EndThrow(){
		ResetPlayerAnims ();
	}
	#endregion

	#region COLLISION
	void OnControllerColliderHit (ControllerColliderHit hit)
	{
	}

	/// <summary>
	/// Triggers are told apart mostly by object name. Fire uses a tag, and pickups match any name
	/// containing "collectable".
	/// </summary>
	void OnTriggerEnter(Collider other){
		//If player reached end of level
		if (other.name == "LevelEndTrigger") {
			AISpawnManager.GetInstance().StopSpawningAI();
			
			GameManager.GetInstance().isReachedLevelEnd = true;
			GameManager.GetInstance().SetGameStateToSet(GameManager.GameState.LEVEL_COMPLETE);
			GetComponent<InputController>().ShowControls = false;
			// Input is hidden and the player walks right on their own into the level end.
			MovePlayer(1);// Walk to level end
		}else if(other.name == "DeathTrigger" && GameManager.GetInstance().GetGameState() != GameManager.GameState.GAME_OVER && GameManager.GetInstance().GetGameState() != GameManager.GameState.LEVEL_COMPLETE){//If player fell to death

			//Disable Inputs
			transform.GetComponent<InputController>().ShowControls = false;

			//Stop moving camera
			Camera.main.GetComponent<CameraFollow>().moveCamera = false;

			//Set GameOver
			GameManager.GetInstance().SetGameStateToSet(GameManager.GameState.GAME_OVER);

			//Hide player
			gameObject.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
			
		}else if(other.name == "FreezeCamTrigger"){//Boss fight Start
			//Stop moving camera
			Camera.main.GetComponent<CameraFollow>().moveCamera = false;
		}else if(other.name == "BossFightTrigger"){
			//Trigger boss fight after normal platform
			GameManager.GetInstance().isReachedLevelEnd = true;
			
			BossFightManager.GetInstance().DisableBossFightPlatform();
			GameObject.Find("BossFight").GetComponent<BossFightManager>().StartBossSequence();
			// Boss triggers destroy themselves so the sequence cannot restart.
			Destroy(other.gameObject);
			
		}else if(other.name == "PlayerStopTrigger"){
			ResetMoveDirection();
			
			BossFightManager.GetInstance().EnableBossFightPlatform();
			GameObject.Find("BossFight").GetComponent<BossFightManager>().playerReached = true;
			Destroy (other.gameObject);
		}else if(other.CompareTag("Fire")){
			_insideFire = true;
		}else if(other.name.Contains("collectable")){
			CheckForCollectable(other.gameObject);
		}
	}

	void OnTriggerStay(Collider other){
		if (other.CompareTag ("Fire")) {
			// Staying in fire deals damage every 1.5 s on top of the single hit taken on entry.
			// Leaving the fire resets both timers.
			if(fireDamageDelay >= 1.5f){
				PlayerManager.GetInstance ().ApplyDamage (WeaponManager.GetInstance ().fireDamage, false);
				fireDamageDelay = 0.0f;
			}else{
				fireDamageDelay += Time.deltaTime;
			}
		}
	}

	void OnTriggerExit(Collider other){

		//Unfreeze camera when boss fight trigger exits
		if (other.name == "FreezeCamTrigger") {
			Camera.main.GetComponent<CameraFollow>().moveCamera = true;
		}else if (other.CompareTag ("Platform")) {
			ChangeAnimState(PlayerState.Fall);
		}else if(other.CompareTag("Fire")){
			_insideFire = false;
			_canReact = true;
			fireDamageDelay = 0;
		}
	}
	#endregion

	#region ANIMATION_LOGIC
	public PlayerState GetCurrentPlayerState(){
		return currentPlayerState;
	}

	public void ChangeAnimState(PlayerState nextState, bool shouldCrossfade = false){

		//if state is the same as current state, don't do anything
		if (currentPlayerState == nextState && nextState != PlayerState.Idle && nextState != PlayerState.React) {return;}

		//End aming mode if we are not idle in aim (aim animation will mean we should start aiming)
		if (nextState != PlayerState.Idle_Aim) {_holdAim = false;}

		string animName = string.Empty;

		switch(nextState){

		case PlayerState.Idle:
		case PlayerState.Idle_Shoot:
		case PlayerState.Idle_Aim:
		case PlayerState.Move:
		case PlayerState.Move_Shoot:
		case PlayerState.Move_Aim:
		case PlayerState.Jump:
		case PlayerState.Jump_Shoot:

			// Entering Idle with no weapon turns on melee and turns off shooting. Any other
			// weapon-driven state turns melee off, while Idle with a weapon leaves melee alone.
			if(nextState == PlayerState.Idle){
				if(WeaponManager.GetInstance().GetActiveWeaponType() == WeaponType.None){
					comboController.EnableMelee(true);
					_canShoot = false;
				}
			}else{
				comboController.EnableMelee(false);
			}

			animName = AnimationList.GetWeaponAnimation(WeaponManager.GetInstance().GetActiveWeaponType(), nextState);

			// For SMG Move_Shoot the state is still recorded below, but no clip plays.
			if(WeaponManager.GetInstance().GetActiveWeaponType() == WeaponType.SMG && nextState == PlayerState.Move_Shoot){
				//No animation is played for SMG move shoot
			}else {
				//Check if animation should be crossfaded
				if(shouldCrossfade)
					this.animation.CrossFade(animName);
				else
					this.animation.Play(animName);
			}
			break;
		case PlayerState.Fall:
			//Crossfade better for downturn
			this.animation.CrossFade("FreeFall_02", 0.5f, PlayMode.StopAll);
			break;
		case PlayerState.Throw:
			this.animation.Play("Player_DynamiteThrow", PlayMode.StopAll);
			break;
		case PlayerState.React:
			//Interrupt all animations for Bullet hit animation
			this.animation.Play("BulletHit_01", PlayMode.StopAll);
			break;
		case PlayerState.KickAttack:
			// Airborne or walking kicks use the jump kick, and standing kicks use the ground kick.
			if(_isJumping || _isMoving){
				this.animation.Play("Player_JumpKick", PlayMode.StopAll);
			}else{
				this.animation.Play("Kick_02", PlayMode.StopAll);
			}
			break;
		case PlayerState.DoubleJump:
			this.animation.Play("Player_DoubleJump", PlayMode.StopAll);
			break;
		case PlayerState.Backup:
			this.animation.Play("CallBack_01", PlayMode.StopAll);
			break;
		case PlayerState.Idle_Special:
			this.animation.CrossFade("Jai_SpecialIdle", 1, PlayMode.StopAll);
			break;
		case PlayerState.DEAD:
			// Shooting is stopped first so its own state changes happen before DEAD is recorded.
			if(_isShooting){
				StopShooting();
			}

			this.animation.Play("Player_Exhausted_03");
			break;
		// States with no case here, such as Jump_Aim, only update currentPlayerState.
		default:
			break;
		}

		currentPlayerState = nextState;
	}

	#endregion
	#region SOUND
	void PlayBulletSFX(){
		
		// Weapons without a case here, such as no weapon, play no sound.
		switch (WeaponManager.GetInstance ().GetActiveWeaponType ()) {
		case WeaponType.Revolver:
			SoundHandler._instance.Play("Sounds/revolver_1", false, 1.0f);
			break;
		case WeaponType.SMG:
			SoundHandler._instance.Play("Sounds/machinegun_1", false, 1.0f);
			break;
		case WeaponType.Shotgun:
			SoundHandler._instance.Play("Sounds/shotgun_1", false, 1.0f);
			break;
		case WeaponType.Rifle:
			SoundHandler._instance.Play("Sounds/rifle_1", false, 1.0f);
			break;
			
		}
	}
	#endregion

	#region COLLECTABLES
	void CheckForCollectable(GameObject obj){
		// The Collectables script is read from the pickup's first child, and the tag picks the
		// effect.
		Collectables collectableScript = obj.transform.GetChild (0).GetComponent<Collectables> ();
		
		switch (obj.tag) {
		case "FullHealth":
		case "HealthKit":
			
			// FullHealth restores maxHealth, while HealthKit restores medikitValue.
			if(obj.tag == "FullHealth"){
				PlayerManager.GetInstance().ConsumeHealth((int)PlayerManager.GetInstance().maxHealth);
			}else{
				PlayerManager.GetInstance().ConsumeHealth(PlayerManager.GetInstance().medikitValue);
			}

			EnablePickUpParticles(obj, collectableScript);
			
			SoundHandler._instance.Play("Sounds/collectible", false, 1.0f);
			
			//Show Health Popup
			Vector3 pos = new Vector3(transform.position.x, transform.position.y+charController.height, -2.0f);
			GameObject popUpRes = Resources.Load("Prefabs/FX/HealthPopup") as GameObject;
			GameObject popUpTextObj = Instantiate(popUpRes, pos, Quaternion.identity) as GameObject;
			popUpTextObj.transform.parent = Camera.main.transform;
			Vector2 screenPos = GameObject.Find("HUD").GetComponent<HUD>().HealthPos;
			popUpTextObj.GetComponent<BoomText>().tweens = TweenType.MoveToGUI;
			// The HUD position is turned into screen space by flipping y against Screen.height.
			// The popup aims just beyond the camera's near clip plane.
			popUpTextObj.GetComponent<BoomText>().Init(new Vector3(screenPos.x, Screen.height-screenPos.y, Camera.main.nearClipPlane+2));
			
			break;
		case "Coin":
			
			int coins = collectableScript.collectableCoins;
			PlayerManager.GetInstance().levelCoins += coins;
			
			EnablePickUpParticles(obj, collectableScript);
			
			SoundHandler._instance.Play("Sounds/collectible", false, 1.0f);
			
			//Show Coins popup
			Vector3 coinpos = new Vector3(transform.position.x, transform.position.y+charController.height, -2.0f);
			GameObject coinPopUpRes = Resources.Load("Prefabs/FX/CoinsPopup") as GameObject;
			GameObject coinsPopUpTextObj = Instantiate(coinPopUpRes, coinpos, Quaternion.identity) as GameObject;
			coinsPopUpTextObj.transform.parent = Camera.main.transform;
			Vector2 coinscreenPos = GameObject.Find("HUD").GetComponent<HUD>().CoinsPos;
			coinsPopUpTextObj.GetComponent<BoomText>().tweens = TweenType.MoveToGUI;
			coinsPopUpTextObj.GetComponent<BoomText>().Init(new Vector3(coinscreenPos.x, Screen.height-coinscreenPos.y, Camera.main.nearClipPlane+2));
			
			coinsPopUpTextObj.GetComponent<TextMesh>().text = coins.ToString();
			
			//Update medals
			AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.GOLD_DIGGER, 1, false);
			
			break;
		case "AmmoRevolver":
		case "AmmoSMG":
		case "AmmoShotgun":
		case "AmmoRifle":
			int ammo = collectableScript.collectableAmmo;
			
			if(obj.tag == "AmmoSMG"){
				WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().subMachineGun, ammo);
			}else if(obj.tag == "AmmoShotgun"){
				WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().shotgun, ammo);
			}else if(obj.tag == "AmmoRifle"){
				WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().rifle, ammo);
			}else if(obj.tag == "AmmoRevolver"){
				WeaponManager.GetInstance().AddAmmunition(WeaponManager.GetInstance().revolver, ammo);
			}
			
			EnablePickUpParticles(obj, collectableScript);
			
			SoundHandler._instance.Play("Sounds/collectible", false, 1.0f);
			
			//Show Ammo popup
			Vector3 ampos = new Vector3(transform.position.x, transform.position.y+charController.height, -2.0f);
			GameObject amPopUpRes = Resources.Load("Prefabs/FX/AmmoPopup") as GameObject;
			GameObject amPopUpTextObj = Instantiate(amPopUpRes, ampos, Quaternion.identity) as GameObject;
			amPopUpTextObj.transform.parent = Camera.main.transform;
			Vector2 amscreenPos = GameObject.Find("HUD").GetComponent<HUD>().AmmoPos;
			amPopUpTextObj.GetComponent<BoomText>().tweens = TweenType.MoveToGUI;
			amPopUpTextObj.GetComponent<BoomText>().Init(new Vector3(amscreenPos.x, Screen.height-amscreenPos.y, Camera.main.nearClipPlane+2));
			
			amPopUpTextObj.GetComponent<TextMesh>().text = ammo.ToString();
			
			//Update medals
			AchievementsManager.GetInstance().SetAchievedCount(ACHIEVEMENTS_LIST.FIRE_POWER, 1, false);
			break;
		}
	}

	/// <summary>
	/// The pickup is hidden at once and destroyed 0.5 s later. In between, its pickup particle
	/// object, if any, is switched back on.
	/// </summary>
	void EnablePickUpParticles(GameObject obj, Collectables script){
		Destroy (obj, 0.5f);
		obj.SetActiveRecursively (false);
		if (script.pickedup_particles != null) {
			script.pickedup_particles.gameObject.SetActiveRecursively (true);
		}
	}
	#endregion
}

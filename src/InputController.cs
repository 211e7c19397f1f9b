using UnityEngine;
using System.Collections;

/// <summary>
/// Input controller.
/// </summary>
/// This script controls all we need the player to do through touch controls
/// We can have the following buttons:
/// Move(Left/Right)
/// Call backup
/// Jump
/// Switch weapon
/// Shoot/throw (Depending on whether user has selected melee/ranged combat from the menu)
/// Melee attacks
public class InputController : MonoBehaviour
{
	private Hashtable touchIndexList;
	
	public Texture2D leftNormalTexture;
	
	public Texture2D leftTouchTexture;
	
	public Texture2D rightNormalTexture;
	
	public Texture2D rightTouchTexture;
	
	public Texture2D jumpNormalTexture;
	
	public Texture2D jumpTouchTexture;
	
	public Texture2D shootNormalTexture;
	
	public Texture2D shootTouchTexture;
	
	public Texture2D throwNormalTexture;
	
	public Texture2D throwTouchTexture;
	
	public Texture2D switchNormalTexture;
	
	public Texture2D switchTouchTexture;
	
	public Texture2D punchNormalTexture;
	
	public Texture2D punchTouchTexture;
	
	public Texture2D kickNormalTexture;
	
	public Texture2D kickTouchTexture;
	
	private PlayerController playerController;
	
	private CameraFollow cameraFollow;
	
	private ComboController comboController;
	
	private CustomButton leftButton;
	
	private CustomButton rightButton;
	
	private CustomButton jumpButton;
	
	private CustomButton rollButton;
	
	private CustomButton shootButton;
	
	private CustomButton throwButton;
	
	private CustomButton weaponSwitch;
	
	private CustomButton kickButton;
	
	private CustomButton punchButton;
	
	public Vector2 buttonSize;
	
	private Image backupFillBG;
	
	private Image callForBackupDisableTex;
	
	private CustomButton callForBackup;
	
	private float backupActivateTimer = 15;
	
	private float callbackupCoolDownTimer = 10;
	
	private float timer;
	
	private GameObject AI_backupChar;
	
	private float maxWidth;
	
	private bool isCalledBackup;
	
	private bool isBackupReady;
	
	private float inputAxis;
	
	//determines whether we shoudl show controls or not
	//we may not want to show them in the boss battles, or the vehicle levels
	private bool canShowControls = true;
	
	private bool meleeMode = true;
	
	public bool ShowControls
	{
		set
		{
			//reset player states so that we dont leave him jogging/shooting after exiting controls
			canShowControls = value;
			// Hiding the controls also stops movement and shooting, so the hero does not keep
			// jogging or firing with no button to release.
			if(!value)
			{
				StopPlayerActions();
			}
		}
		get
		{ 
			return canShowControls;
		}
	}

		
	// Use this for initialization
	void Start () 
	{
		touchIndexList = new Hashtable();
		
		playerController = GetComponent<PlayerController>();
		
		comboController = GetComponent<ComboController>();
		
		GameObject.Find("HUD").GetComponent<HUD>().Init();
		
		InitButtons();
		
		cameraFollow = Camera.main.GetComponent<CameraFollow>();
	}
	
	/// <summary>
	/// Inits the buttons.
	/// </summary>
	private void InitButtons()
	{	
		//create custom styles
		GUIStyle leftButtonStyle = new GUIStyle();
		leftButtonStyle.normal.background = leftNormalTexture;
		leftButtonStyle.active.background = leftTouchTexture;
		
		GUIStyle rightButtonStyle = new GUIStyle();
		rightButtonStyle.normal.background = rightNormalTexture;
		rightButtonStyle.active.background = rightTouchTexture;
		
		GUIStyle shootButtonStyle = new GUIStyle();
		shootButtonStyle.normal.background = shootNormalTexture;
		shootButtonStyle.active.background = shootTouchTexture;

		GUIStyle jumpButtonStyle = new GUIStyle();
		jumpButtonStyle.normal.background = jumpNormalTexture;
		jumpButtonStyle.active.background = jumpTouchTexture;
		
		GUIStyle throwButtonStyle = new GUIStyle();
		throwButtonStyle.normal.background = throwNormalTexture;
		throwButtonStyle.active.background = throwTouchTexture;
		
		GUIStyle switchButtonStyle = new GUIStyle();
		switchButtonStyle.normal.background = switchNormalTexture;
		switchButtonStyle.active.background = switchTouchTexture;
		
		GUIStyle punchButtonStyle = new GUIStyle();
		punchButtonStyle.normal.background = punchNormalTexture;
		punchButtonStyle.active.background = punchTouchTexture;
		
		GUIStyle kickButtonStyle = new GUIStyle();
		kickButtonStyle.normal.background = kickNormalTexture;
		kickButtonStyle.active.background = kickTouchTexture;
		
		//create shoot button
		shootButton = ScriptableObject.CreateInstance("CustomButton") as CustomButton;

		// Layout uses a fixed 1024x768 reference space anchored to the right and bottom edges by
		// buttonSize multiples.
		Rect inputButtonRect = new Rect(1024 - (buttonSize.x*1.2f), 768 - (buttonSize.y*2.5f) , buttonSize.x, buttonSize.y);
		
		shootButton.Init(inputButtonRect, string.Empty, shootButtonStyle, true, CustomButton.ButtonType.FIXED_MODEL,
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		leftButton = ScriptableObject.CreateInstance("CustomButton") as CustomButton;

		inputButtonRect = new Rect(buttonSize.x*0.2f, 768 - buttonSize.y*2.1f , buttonSize.x, buttonSize.y);

		leftButton.Init(inputButtonRect, string.Empty, leftButtonStyle, true, CustomButton.ButtonType.FIXED_MODEL,
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		rightButton = ScriptableObject.CreateInstance("CustomButton") as CustomButton;

		inputButtonRect = new Rect(buttonSize.x*1.4f, 768 - buttonSize.y*1.4f, buttonSize.x, buttonSize.y);

		rightButton.Init(inputButtonRect, string.Empty, rightButtonStyle, true, CustomButton.ButtonType.FIXED_MODEL, 
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		jumpButton = ScriptableObject.CreateInstance("CustomButton") as CustomButton;

		inputButtonRect = new Rect(1024 - (buttonSize.x*1.5f), 768 - (buttonSize.y*1.4f), buttonSize.x, buttonSize.y);

		jumpButton.Init(inputButtonRect, string.Empty, jumpButtonStyle, false, CustomButton.ButtonType.FIXED_MODEL, 
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		throwButton = ScriptableObject.CreateInstance("CustomButton") as CustomButton;

		inputButtonRect = new Rect(1024 - (buttonSize.x*2.65f), 768 - (buttonSize.y * 1.4f), buttonSize.x, 
			buttonSize.y);
		
		throwButton.Init(inputButtonRect, string.Empty, throwButtonStyle, true, CustomButton.ButtonType.FIXED_MODEL, 
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		weaponSwitch = ScriptableObject.CreateInstance("CustomButton") as CustomButton;
		
		inputButtonRect = new Rect(25, 100,85,85);
		
		weaponSwitch.Init(inputButtonRect, string.Empty, switchButtonStyle, true, CustomButton.ButtonType.FIXED_MODEL, 
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		punchButton = ScriptableObject.CreateInstance("CustomButton") as CustomButton;
		
		// Same rect as the throw button; kick likewise matches shoot, which works only because
		// mode decides which one is drawn.
		inputButtonRect = new Rect(1024 - (buttonSize.x*2.65f), 768 - (buttonSize.y*1.4f) , buttonSize.x, buttonSize.y);
		
		punchButton.Init(inputButtonRect, string.Empty, punchButtonStyle, true, CustomButton.ButtonType.FIXED_MODEL, 
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		kickButton = ScriptableObject.CreateInstance("CustomButton") as CustomButton;
		
		inputButtonRect = new Rect(1024 - (buttonSize.x*1.2f), 768 - (buttonSize.y*2.5f) , buttonSize.x, buttonSize.y);
		
		kickButton.Init(inputButtonRect, string.Empty, kickButtonStyle, true, CustomButton.ButtonType.FIXED_MODEL, 
			CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		//call for backup button
		callForBackupDisableTex = ScriptableObject.CreateInstance("Image") as Image;
		
		GUIStyle backupStyle = new GUIStyle();
		if(GameManager.GetInstance().selectedChar.name =="Player_Veeru")
		{
			backupStyle.normal.background = Resources.Load("Textures/UI/JayhealthBG") as Texture2D;
			backupStyle.hover.background = Resources.Load("Textures/UI/backupJayH") as Texture2D;
			callForBackupDisableTex.Init(new Rect(110,100,213,73), "Textures/UI/jaiDisable", true);
			AI_backupChar = Resources.Load("Prefabs/AI/AI_Jai") as GameObject;
		}
		else
		{
			backupStyle.normal.background = Resources.Load("Textures/UI/VeeruhealthBG") as Texture2D;
			backupStyle.hover.background = Resources.Load("Textures/UI/backupVeeruH") as Texture2D;
			callForBackupDisableTex.Init(new Rect(110,100,213,73), "Textures/UI/veeruDisable", true);
			AI_backupChar = Resources.Load("Prefabs/AI/AI_Veeru") as GameObject;
		}
		
		callForBackup = ScriptableObject.CreateInstance<CustomButton>();
		
		callForBackup.Init(new Rect(110,100,213,73), string.Empty, 
			backupStyle, true, CustomButton.ButtonType.FIXED_MODEL, CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
		
		//if ads are enabled we need to change the backup position coz ad button is at the back
		if(GameManager.GetInstance().isAdsEnabled)
		{
			// With ads on, the weapon switch and backup widgets move down by 93 units together, so
			// the disabled image and the button stay aligned.
			weaponSwitch.SetDrawRect(new Rect(25, 193, 85, 85), false);
			callForBackupDisableTex.SetDrawRect(new Rect(110,193,213,73), false);
			callForBackup.SetDrawRect(new Rect(110,193,213,73),false);
		}
		//backup fill init
		backupFillBG = ScriptableObject.CreateInstance("Image") as Image;
		
		backupFillBG.Init(new Rect(172, 110, 110, 25), "Textures/UI/backupfill", true);
		
		// The fill bar is placed relative to the backup image's final rect, so this must run after
		// any ads shift above.
		backupFillBG.SetDrawRect(new Rect(callForBackupDisableTex._drawArea.x + 
			(callForBackupDisableTex._drawArea.width * 0.334f), 
			callForBackupDisableTex._drawArea.y + (callForBackupDisableTex._drawArea.height*0.3f),
			callForBackupDisableTex._drawArea.width * 0.597f, 
			callForBackupDisableTex._drawArea.height * 0.439f), true);
		
		// Width at full charge, kept so the bar can be rescaled every frame.
		maxWidth = backupFillBG._drawArea.width;
	}
	
	public void UpdateButtonTextures(Texture2D normal, Texture2D touch)
	{
		GUIStyle switchButtonStyle = new GUIStyle();
		switchButtonStyle.normal.background = normal;
		switchButtonStyle.active.background = touch;
		
		weaponSwitch.UpdateButtonStyle(switchButtonStyle);
		// Melee mode follows the active weapon: no weapon means fists, so the punch/kick pair is
		// shown.
		if(WeaponManager.GetInstance().GetActiveWeaponType() == WeaponType.None)
		{
			meleeMode = true;
		}
		else
		{
			meleeMode = false;
		}
	}
	
	private void WeaponSwitch()
	{
		// Switching is refused mid-shot or mid-combo so that an attack keeps the weapon it started
		// with.
		if(playerController.IsShooting || comboController.GetState() != ComboState.WaitForInput) return;
		
		WeaponManager.GetInstance().SwitchWeapon();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// One shared timer drives two phases, partner present and then recharging; each phase
		// resets it to 0 so the next phase and the fill bar start from zero.
		if(PlayerManager.GetInstance().isBackupActive)
		{
			timer += Time.deltaTime;

			if(timer >= callbackupCoolDownTimer)
			{
				timer = 0;
				PlayerManager.GetInstance().isBackupGone = true;
				PlayerManager.GetInstance().isBackupActive = false;
				callForBackup.IsHoverTextureVisible(false);
				isCalledBackup = false;
			}
		}
		else if(!isCalledBackup)
		{
			timer += Time.deltaTime;

			if(timer >= backupActivateTimer)
			{
				timer = 0;
				isBackupReady = true;
				callForBackup.IsHoverTextureVisible ( true );
			}
		}
		
		// Eases the camera swing toward the move direction by 0.1 per frame within -1..1; with no
		// direction it snaps back to 0.
		if(cameraFollow.swingDirection == -1)
		{
			CameraFollow.cameraSwing = Mathf.Clamp(CameraFollow.cameraSwing - 0.1f, -1, 1); 
		}
		else if(cameraFollow.swingDirection == 1)
		{
			CameraFollow.cameraSwing = Mathf.Clamp(CameraFollow.cameraSwing + 0.1f, -1, 1);
		}
		else
		{
			CameraFollow.cameraSwing = 0;
		}
		
		if(canShowControls)
		{
			// The cast truncates toward zero, so only a full axis value of 1 or -1 moves the hero;
			// partial values from smoothed input count as 0.
			short horAxis = (short)Input.GetAxis("Horizontal");
			//check for player movement
			if(horAxis < 0)
			{
				playerController.MovePlayer(-1);
				cameraFollow.swingDirection = -1;
			}
			else if(horAxis > 0)
			{
				playerController.MovePlayer(1);
				cameraFollow.swingDirection = 1;
			}
			else if(Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp (KeyCode.LeftArrow))
			{
				
				cameraFollow.swingDirection = 0;
				this.SendMessage("ResetMoveDirection");
			}
			
			//check for actions
			if(Input.GetKeyDown(KeyCode.LeftShift))//call backup
			{
				BackupCallback();
			}
			else if(Input.GetKeyDown(KeyCode.UpArrow))//jump
			{
				playerController.Jump();
			}
			else if(Input.GetKeyDown(KeyCode.LeftAlt))//throw
			{
				playerController.ThrowDynamite();
			}
			else if(Input.GetKeyDown(KeyCode.Space))//shoot
			{
				playerController.Shoot();
			}
			else if(Input.GetKeyUp(KeyCode.LeftControl))//switch
			{
				WeaponSwitch();
			}
			// Apart from the chain above, so a key pressed in the same frame never keeps the
			// hero firing.
			if(Input.GetKeyUp(KeyCode.Space))//shoot stop
			{
				playerController.StopShooting();
			}
		}
	}
	
	void OnGUI()
	{
		// Controls are neither drawn nor polled for touches outside play or while hidden, so
		// touches in those states never reach ProcessTouchEvent.
		if((GameManager.GetInstance().GetGameState() != GameManager.GameState.IN_GAME) || !canShowControls)
		{
			return;
		}
		
		weaponSwitch.DrawButton();
		
		if(isBackupReady)
		{
			//we only show call for backup when player is ready
			callForBackup.DrawButton();
		}
		else
		{
			callForBackupDisableTex.DrawGUI();
		}
		
		//show the fill bar only if we are not in backup mode, or backup is at cool down mode.
		if(!PlayerManager.GetInstance().isBackupActive && !isBackupReady && !isCalledBackup)
		{
			// Charging: the bar grows from empty to maxWidth over backupActivateTimer, e.g. 7.5 of
			// 15 seconds gives half width.
			backupFillBG._drawArea.width = maxWidth * (timer/backupActivateTimer);
		}
		else if(PlayerManager.GetInstance().isBackupActive)
		{
			// While the partner is out the bar drains over callbackupCoolDownTimer, e.g. 2.5 of 10
			// seconds leaves three quarters.
			backupFillBG._drawArea.width = maxWidth- (maxWidth * (timer/callbackupCoolDownTimer));
		}
		
		backupFillBG.DrawGUI();
		
		leftButton.DrawButton();
		rightButton.DrawButton();
		
		
		jumpButton.DrawButton();
		
		//we may not wanr this depending on which mode we are at
		if(!meleeMode)
		{
			shootButton.DrawButton();
			throwButton.DrawButton();
		}
		else
		{
			kickButton.DrawButton();
			punchButton.DrawButton();
		}
		
		//lets check for button presses only if we have touches
		if(Input.touchCount > 0)
			ProcessTouchEvent();
		
	}
	
	/// <summary>
	/// Stops all player actions - invoked 
	/// after hitting a wall or when game paused
	/// </summary>
	private void StopPlayerActions()
	{
		//following if we want to stop player if he is moving
		if(playerController.IsMoving)
		{
			playerController.ResetMoveDirection();
		}
		// Fingers held now are not released to these buttons; they count as new touches later.
		playerController.StopShooting();
		inputAxis = 0;
		touchIndexList.Clear();
	}
	
	/// <summary>
	/// Gets the response rect.
	/// </summary>
	/// <returns>The response rect.</returns>
	/// <param name="drawRect">Draw rect.</param>
	private Rect GetResponseRect(Rect drawRect)
	{
		// Enlarges a rect by 35% of its size on each side, e.g. 100x100 at (200,300) becomes
		// 170x170 at (165,265).
		Rect responseRect = new Rect(drawRect.x - (drawRect.width* 0.35f), drawRect.y - (drawRect.height * 0.35f), 
			drawRect.width + (drawRect.width *0.7f), drawRect.height + (drawRect.height *0.7f));
		return responseRect;
	}
	
	/// <summary>
	/// Processes the touch event.
	/// </summary>
	private void ProcessTouchEvent()
	{
		//process multi touch
		//loop through touch count to get all touch events
		foreach(Touch touch in Input.touches)
		{
			Vector2 rtTouchPos;
			
			// IMGUI rects have y growing downward while touch positions have y growing upward, so
			// the touch is flipped before hit-testing against any draw area.
			rtTouchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
			
			TouchAction action = TouchAction.Idle;
			
			// A finger keeps the action it got on its first frame, so sliding onto another button
			// never starts a second action; on the ending frame this stored action drives the
			// release handling below.
			if(touchIndexList.Contains(touch.fingerId))
			{
				action = (TouchAction)touchIndexList[touch.fingerId];
			}
			else if(touch.phase == TouchPhase.Began)
			{
				if(weaponSwitch.GetDrawArea().Contains(rtTouchPos))
				{
					WeaponSwitch();
					touchIndexList.Add(touch.fingerId, TouchAction.GunSwitch);
				}
				else if(callForBackup.GetDrawArea().Contains(rtTouchPos))
				{
					BackupCallback();
					touchIndexList.Add(touch.fingerId, TouchAction.Backup);
				}
				else if(jumpButton.GetDrawArea().Contains(rtTouchPos))
				{
					playerController.Jump();
					touchIndexList.Add(touch.fingerId, TouchAction.Jump);
				}
				else 
				{
					if(!meleeMode && shootButton.GetDrawArea().Contains(rtTouchPos))
					{
						touchIndexList.Add(touch.fingerId, TouchAction.Shoot);
						playerController.Shoot();
					}
					else if(leftButton.GetDrawArea().Contains(rtTouchPos))
					{
						// Pressing the opposite direction first cancels the current one; in every
						// case a single press reaches -0.5, so any left touch moves the hero one
						// way.
						if(inputAxis > 0)
						{
							inputAxis = 0;
						}
						else
						{
							inputAxis = Mathf.Clamp(inputAxis - 0.5f, -1, 0);
						}
						
						//now add the move touch to has table
						if(!touchIndexList.ContainsKey(touch.fingerId))
							touchIndexList.Add(touch.fingerId, TouchAction.Move);	
					}
					else if(rightButton.GetDrawArea().Contains(rtTouchPos))
					{
						if(inputAxis < 0)
						{
							inputAxis = 0;
						}
						else
						{
							// Clamped to 0..1, mirroring the left button, so repeated touches
							// never push the axis past full speed.
							inputAxis = Mathf.Clamp(inputAxis + 0.5f, 0, 1);
						}	
						//now add the move touch to has table
						if(!touchIndexList.ContainsKey(touch.fingerId))
							touchIndexList.Add(touch.fingerId, TouchAction.Move);	
					}
					else if(!meleeMode && WeaponManager.GetInstance().dynamiteCount > 0 && 
						throwButton.GetDrawArea().Contains(rtTouchPos))
					{
						playerController.ThrowDynamite();
						touchIndexList.Add(touch.fingerId, TouchAction.Throw);
					}
					else if(meleeMode && punchButton.GetDrawArea().Contains(rtTouchPos))
					{
						touchIndexList.Add(touch.fingerId, TouchAction.Punch);
						comboController.Punch(PlayerState.Idle);
					}
					else if(meleeMode && kickButton.GetDrawArea().Contains(rtTouchPos))
					{
						touchIndexList.Add(touch.fingerId, TouchAction.Kick);
						comboController.KickInput(PlayerState.Idle);
					}
				}
			}
			
			// Every action's finger is removed here on end or cancel, even actions needing no
			// release work, so the same finger id can start a new action later.
			if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
			{
				switch(action)
				{
					case TouchAction.Shoot:
						playerController.StopShooting();
						break;
					case TouchAction.Move:
						inputAxis = 0;
						cameraFollow.swingDirection = 0;
						playerController.ResetMoveDirection();
						break;
					default:
						break;
						
				}
				//remove it from the touch table
				touchIndexList.Remove(touch.fingerId);
			}
		}
		
		// Runs every frame touches exist, not only on Began, so holding a move button keeps the
		// hero moving until that finger ends.
		if(inputAxis < 0)
		{
			playerController.MovePlayer(-1);
			cameraFollow.swingDirection = -1;
		}
		else if(inputAxis > 0)
		{
			playerController.MovePlayer(1);
			cameraFollow.swingDirection = 1;
		}
	}
	
	private void BackupCallback()
	{
		// Does nothing until the charge fills, so both the keyboard and touch paths can call this
		// freely.
		if(!isBackupReady) return;
		
		// Viewport x of -0.1 is just past the left screen edge and y of 1 is the top, so the
		// partner enters from off-screen top left; z is then flattened to 0 for the play plane.
		Vector3 placePosition = Camera.main.ViewportToWorldPoint(new Vector3(-0.1f,1,0));
		
		placePosition = new Vector3(placePosition.x, placePosition.y, 0);
		
		GameObject backupChar;
		
		backupChar = Instantiate(AI_backupChar, placePosition, Quaternion.Euler(0,90,0)) as GameObject;
		
		backupChar.GetComponent<AI>().SetAIType(AI.AIType.PLAYER_BACKUP, false);
		
		backupChar.tag = "Player";
		
		callForBackup.IsHoverTextureVisible(false);
		//init backup properties
		isCalledBackup = true;
		isBackupReady = false;
		// Restarting the timer here makes the partner's stay count from the call.
		timer = 0;
		
		PlayerManager.GetInstance().isBackupGone = false;
		
		//set them as called
		PlayerManager.GetInstance().SetKilledEnemyCount(true);
	}
}

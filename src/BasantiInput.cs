/*
 * Drives the player's BasantiController from the keyboard and from four on-screen touch buttons:
 * left, right, whip and jump. Start builds the buttons from the textures and buttonSize. Update
 * polls the arrow keys and Space each frame. OnGUI draws the buttons and, during play, hands
 * touches to ProcessTouchEvent. Touch state lives in touchIndexList, which maps each finger id to
 * the action it began with, and in inputAxis, which keeps steering the player between frames while
 * a move finger is held. Hiding the controls through ShowControls gates both paths and stops
 * movement.
 */
using System;
using System.Collections;
using UnityEngine;

public class BasantiInput : MonoBehaviour
{
	/// <summary>
	/// Maps a finger id to the TouchAction it started on, so a later frame knows what to undo when
	/// that finger lifts.
	/// </summary>
	Hashtable touchIndexList;

	private bool canShowControls = true;

	public bool ShowControls
	{
		get
		{
			return canShowControls;
		}
		set 
		{
			canShowControls = value;

			// Hiding the controls halts any movement in progress, since Update and OnGUI stop
			// processing input and no key-up or touch-end will be handled to stop it.
			if(value == false)
			{
				StopPlayerActions ();
			}
		}

	}

	public Texture2D leftNormalTexture;
	public Texture2D leftTouchTexture;
	public Texture2D rightNormalTexture;
	public Texture2D rightTouchTexture;
	public Texture2D jumpNormalTexture;
	public Texture2D jumpTouchTexture;
	public Texture2D whipNormalTexture;
	public Texture2D whipTouchTexture;

	BasantiController basantiController;

	CustomButton leftButton;
	CustomButton rightButton;
	CustomButton jumpButton;
	CustomButton whipButton;

	public Vector2 buttonSize;
	float inputAxis = 0.0f;

	/// <summary>
	/// Button rectangles are laid out in this fixed 1024 by 768 space.
	/// </summary>
	const float SCREEN_WIDTH = 1024f;
	const float SCREEN_HEIGHT = 768f;

	void Start()
	{
		touchIndexList = new Hashtable ();
		basantiController = GetComponent<BasantiController>();
		InitButtons ();
	}

	void InitButtons()
	{
		GUIStyle leftNormalImage = new GUIStyle ();
		leftNormalImage.normal.background = leftNormalTexture;
		leftNormalImage.active.background = leftTouchTexture;
		
		GUIStyle rightNormalImage = new GUIStyle ();
		rightNormalImage.normal.background = rightNormalTexture;
		rightNormalImage.active.background = rightTouchTexture;
		
		GUIStyle whipNormalImage = new GUIStyle ();
		whipNormalImage.normal.background = whipNormalTexture;
		whipNormalImage.active.background = whipTouchTexture;
		
		GUIStyle jumpNormalImage = new GUIStyle ();
		jumpNormalImage.normal.background = jumpNormalTexture;
		jumpNormalImage.active.background = jumpTouchTexture;

		whipButton = (CustomButton)ScriptableObject.CreateInstance("CustomButton");
		// With buttonSize 100 by 100, whip sits at x 904, y 518; left at 20, 558; right at 140,
		// 628; jump at 874, 628.
		Rect whipButtonRect = new Rect(SCREEN_WIDTH - (buttonSize.x*1.2f), SCREEN_HEIGHT - (buttonSize.y*2.5f), buttonSize.x, buttonSize.y);
		whipButton.Init(whipButtonRect, string.Empty, whipNormalImage, true, CustomButton.ButtonType.FIXED_MODEL, CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);

		leftButton = (CustomButton)ScriptableObject.CreateInstance("CustomButton");
		Rect leftButtonRect = new Rect(buttonSize.x*0.2f, SCREEN_HEIGHT - (buttonSize.y*2.1f), buttonSize.x, buttonSize.y);
		leftButton.Init(leftButtonRect, string.Empty, leftNormalImage, true, CustomButton.ButtonType.FIXED_MODEL, CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);

		rightButton = (CustomButton)ScriptableObject.CreateInstance("CustomButton");
		Rect rightButtonRect = new Rect(buttonSize.x*1.4f, SCREEN_HEIGHT - (buttonSize.y*1.4f), buttonSize.x, buttonSize.y);
		rightButton.Init(rightButtonRect, string.Empty, rightNormalImage, true, CustomButton.ButtonType.FIXED_MODEL, CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);

		jumpButton = (CustomButton)ScriptableObject.CreateInstance("CustomButton");
		Rect jumpButtonRect = new Rect(SCREEN_WIDTH - (buttonSize.x*1.5f), SCREEN_HEIGHT - (buttonSize.y*1.4f), buttonSize.x, buttonSize.y);
		jumpButton.Init(jumpButtonRect, string.Empty, jumpNormalImage, false, CustomButton.ButtonType.FIXED_MODEL, CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
	}
	
	void Update()
	{
		if(canShowControls == true)
		{
			short axis = 0;

			// Casting to short truncates toward zero, so only a full axis value of -1 or 1 moves
			// the player; a partial 0.7 becomes 0.
			axis = (short)Input.GetAxis("Horizontal");

			if(axis < 0)
			{
				basantiController.MovePlayer(-1);
			}
			else if(axis > 0)
			{
				basantiController.MovePlayer(1);
			}
			else if(Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow))
			{
				SendMessage("ResetMoveDirection");
			}
			else if(Input.GetKeyDown(KeyCode.Space) && basantiController.IsAttacking == false)
			{
				basantiController.Attack();
			}

			// Jump is tested apart from the chain above, so it also works while moving.
			if(Input.GetKeyDown(KeyCode.UpArrow))
			{
				basantiController.Jump();
			}
		}
	}

	void OnGUI()
	{
		// As InputController: drawn and polled for touches only in play while shown.
		if((GameManager.GetInstance().GetGameState() != GameManager.GameState.IN_GAME) || !canShowControls)
		{
			return;
		}

		leftButton.DrawButton();
		rightButton.DrawButton();
		whipButton.DrawButton();
		jumpButton.DrawButton();

		if(Input.touchCount > 0)
			ProcessTouchEvent();
	}

	void StopPlayerActions()
	{
		if(basantiController.IsMoving == true)
		{
			basantiController.ResetMoveDirection();
		}
	}
	
	/// <summary>
	/// Grows a rect by 35 percent of its size on each side: a 100 by 100 rect at (200, 300) becomes
	/// 170 by 170 at (165, 265).
	/// </summary>
	Rect GetResponseRect(Rect drawRect)
	{
		Rect responseRect = new Rect(drawRect.x - (drawRect.width*0.35f), drawRect.y - (drawRect.height*0.35f), drawRect.width + (drawRect.width*0.7f), drawRect.height + (drawRect.height*0.7f));
		return responseRect;
	}
	
	void ProcessTouchEvent()
	{
		foreach (Touch touch in Input.touches) 
		{
			// Touch positions count y from the bottom of the screen and GUI rects from the top, so
			// y is flipped.
			Vector2 touchPosition = new Vector2(touch.position.x, Screen.height - touch.position.y);
			TouchAction currentTouchAction = TouchAction.Idle;

			// A known finger keeps its first action; only unregistered fingers in their Began
			// phase are tested against the buttons.
			if(touchIndexList.Contains(touch.fingerId))
			{
				currentTouchAction = (TouchAction)(int)touchIndexList[touch.fingerId];
			}
			else if (touch.phase == TouchPhase.Began)
			{
				if(jumpButton.GetDrawArea().Contains(touchPosition))
				{
					basantiController.Jump();
					touchIndexList.Add(touch.fingerId, TouchAction.Jump);
				}
				else if(whipButton.GetDrawArea().Contains(touchPosition))
				{
					touchIndexList.Add(touch.fingerId, TouchAction.Shoot);
					basantiController.Attack();
				}
				else if(leftButton.GetDrawArea().Contains(touchPosition))
				{
					// Pressing left while moving right cancels to 0; otherwise each press steps
					// 0.5 further left, capped at -1: 0 becomes -0.5, then -1.
					inputAxis = (inputAxis > 0)?(0):(Mathf.Clamp(inputAxis - 0.5f, -1.0f, 0.0f));

					if(touchIndexList.ContainsKey(touch.fingerId) == false)
					{
						touchIndexList.Add(touch.fingerId, TouchAction.Move);
					}
				}
				else if(rightButton.GetDrawArea().Contains(touchPosition))
				{
					// Mirror of the left case: from -0.5 a right press gives 0, and from 0 it
					// gives 0.5, then 1.
					inputAxis = (inputAxis < 0)?(0):(Mathf.Clamp(inputAxis + 0.5f, 0.0f, 1.0f));

					if(touchIndexList.ContainsKey(touch.fingerId) == false)
					{
						touchIndexList.Add(touch.fingerId, TouchAction.Move);
					}
				}
			}

			// On release only Shoot and Move have anything to undo; a Jump finger is just dropped
			// from the table.
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				switch(currentTouchAction)
				{
					case TouchAction.Shoot:
					{
						basantiController.StopAttacking();
						break;
					}
					case TouchAction.Move:
					{
						inputAxis = 0.0f;
						basantiController.ResetMoveDirection();
						break;
					}
				}

				touchIndexList.Remove(touch.fingerId);
			}
		}

		// inputAxis persists across frames, so the player keeps moving on each touch pass until
		// the move finger lifts and resets it.
		if(inputAxis < 0)
		{
			basantiController.MovePlayer(-1);
		}
		else if(inputAxis > 0)
		{
			basantiController.MovePlayer(1);
		}
	}
}

/*
 * Runs the player's melee state machine: punches, a normal kick, and lunge or spin kicks chosen by
 * how many kick taps arrive in a short window. KickInput starts a timed coroutine on the first tap
 * and counts later taps; when the window closes, the count picks the next state. ChangeState
 * enables the matching hit trigger and trail and plays the animation and sound. Update returns to
 * WaitForInput once the current animation passes 90 percent. processKickInput blocks new kicks
 * after a punch or a combo finisher until WaitForInput is reached again.
 */
using System;
using System.Collections;
using UnityEngine;

public class ComboController : MonoBehaviour 
{
	public GameObject meleeTrigger;
	public GameObject lungeKickTrigger;
	public GameObject spinKickTrigger;
	public GameObject spinKickTrail;
	public GameObject lungeKickTrail;

	ComboState currentState;
	float tapCount;
	public bool meleeMode = true;
	bool processKickInput = true;
	string currentPunch = string.Empty;

	const float COMBO_WAIT_TIME = 0.5f;

	void Start()
	{
		currentState = ComboState.WaitForInput;

		meleeTrigger.SetActiveRecursively(false);
		lungeKickTrigger.SetActiveRecursively(false);
		spinKickTrigger.SetActiveRecursively(false);
		spinKickTrail.SetActiveRecursively(false);
		lungeKickTrail.SetActiveRecursively(false);
	}

	public void EnableMelee(bool enable = true)
	{
		// Enabling sets WaitForInput directly, without ChangeState, so animations and triggers are
		// not reset here. Disabling hides the triggers and trails but leaves currentState
		// unchanged.
		meleeMode = processKickInput = enable;
		if(enable)
		{
			currentState = ComboState.WaitForInput;
		}
		else
		{
			meleeTrigger.SetActiveRecursively(false);
			lungeKickTrigger.SetActiveRecursively(false);
			spinKickTrigger.SetActiveRecursively(false);
			
			lungeKickTrail.SetActiveRecursively(false);
			spinKickTrail.SetActiveRecursively(false);
		}
	}

	void Update()
	{
		if(meleeMode == true)
		{
			switch(currentState)
			{
				case ComboState.Punch:
				{
					if(IsAnimationCompleted(currentPunch))
					{
						ChangeState(ComboState.WaitForInput);
					}
					break;
				}
				case ComboState.Kick_360:
				{
					if(IsAnimationCompleted("Player_Kick360"))
					{
						spinKickTrail.SetActiveRecursively(false);
						ChangeState(ComboState.WaitForInput);
					}
					break;
				}
				case ComboState.Kick_Lunge:
				{
					if(IsAnimationCompleted("Player_KickLunge"))
					{
						ChangeState(ComboState.WaitForInput);
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Taps counted during the 0.5 second window decide the finisher: 2 gives a lunge kick, 3 a
	/// spin kick, and 1 just ends the combo.
	/// </summary>
	IEnumerator StartCombo()
	{
		yield return new WaitForSeconds(COMBO_WAIT_TIME);
		if(tapCount == 2)
		{
			ChangeState(ComboState.Kick_Lunge);
		}
		else if(tapCount == 3)
		{
			ChangeState(ComboState.Kick_360);
		}
		else
		{
			ChangeState(ComboState.WaitForInput);
		}

		ResetCombo();
	}

	void ResetCombo()
	{
		tapCount = 0;
		currentPunch = string.Empty;
		meleeTrigger.SetActiveRecursively(false);
	}

	public ComboState GetState()
	{
		return currentState;
	}

	void ChangeState(ComboState nextState)
	{
		// Repeat requests are ignored, so a second Punch while already punching does not restart
		// the animation.
		if(currentState == nextState)
		{
			return;
		}

		switch(nextState)
		{
			case ComboState.WaitForInput:
			{
				GetComponent<PlayerController>().ResetPlayerAnims();

				processKickInput = true;
				meleeTrigger.SetActiveRecursively(false);
				lungeKickTrigger.SetActiveRecursively(false);
				spinKickTrigger.SetActiveRecursively(false);
				spinKickTrail.SetActiveRecursively(false);
				lungeKickTrail.SetActiveRecursively(false);
				currentPunch = string.Empty;

				break;
			}
			case ComboState.Kick_Normal:
			{
				meleeTrigger.SetActiveRecursively(false);

				animation.CrossFade("Player_KickNormal", 0.1f);
				SoundHandler._instance.Play("Sounds/punch_1", false, 1.0f);
				meleeTrigger.SetActiveRecursively(true);
				break;
			}
			case ComboState.Kick_Lunge:
			{
				processKickInput = false;
				lungeKickTrigger.SetActiveRecursively(true);

				animation.CrossFade("Player_KickLunge", 0.1f);
				SoundHandler._instance.Play("Sounds/punch_1", false, 1.0f);
				lungeKickTrail.SetActiveRecursively(true);
				break;
			}
			case ComboState.Kick_360:
			{
				spinKickTrigger.SetActiveRecursively(true);
				processKickInput = false;
				
				animation.CrossFade("Player_Kick360", 0.1f);
				SoundHandler._instance.Play("Sounds/punch_1", false, 1.0f);
				spinKickTrail.SetActiveRecursively(true);
				break;
			}
			case ComboState.Punch:
			{
				meleeTrigger.SetActiveRecursively(false);
				// Range with int bounds excludes the upper bound, so this is 0 or 1, picking the
				// left or right punch evenly.
				int randomValue = UnityEngine.Random.Range(0, 2);
				string animationPlayed = string.Empty;
				if(randomValue == 0)
				{
					animationPlayed = "Player_PunchLeft";
				}
				else
				{
					animationPlayed = "Player_PunchRight";
				}
				animation.Play(animationPlayed);
				SoundHandler._instance.Play("Sounds/punch_1", false, 1.0f);
				meleeTrigger.SetActiveRecursively(true);

				// Stored so Update can watch this clip's progress.
				currentPunch = animationPlayed;
				break;
			}
		}
		currentState = nextState;
	}

	public void Punch(PlayerState currentPlayerState = PlayerState.Idle)
	{
		if(meleeMode == true)
		{
			ChangeState(ComboState.Punch);
			processKickInput = false;
		}
	}

	public void KickInput(PlayerState currentPlayerState = PlayerState.Idle)
	{
		if(processKickInput == false)
		{
			return;
		}
		if(currentState == ComboState.WaitForInput)
		{
			StartCoroutine(StartCombo());
			ChangeState(ComboState.Kick_Normal);
			tapCount += 1;
		}
		else if(tapCount < 3)
		{
			tapCount += 1;
		}
	}

	bool IsAnimationCompleted(string animationName)
	{
		// An empty name counts as finished, so a Punch state without a stored clip ends at once.
		if(animationName != string.Empty)
		{
			return animation[animationName].normalizedTime > 0.9f;
		}

		return true;
	}

	void ApplyAreaDamage()
	{
	}

	void ApplyForwardDamage()
	{
	}
}

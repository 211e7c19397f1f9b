/*
 * When this child trigger leaves a Platform-tagged collider, it puts the parent's player into the
 * Fall state or its AI into FREE_FALL, unless that one is jumping.
 */
using UnityEngine;

public class FallTrigger : MonoBehaviour 
{
	PlayerController pControl;
	AI aiScript;

	/// <summary>
	/// Either script may be absent; a null reference turns off its branch in OnTriggerExit.
	/// </summary>
	void Start()
	{
		if(transform.parent.GetComponent<PlayerController>() != null)
		{
			pControl = transform.parent.GetComponent<PlayerController>();
		}
		
		if(transform.parent.GetComponent<AI>() != null)
		{
			aiScript = transform.parent.GetComponent<AI>();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if(pControl != null && pControl.IsJumping == false && other.CompareTag("Platform"))
		{
			pControl.ChangeAnimState(PlayerState.Fall, false);
		}

		if(aiScript != null && aiScript.GetAIState() != AI.AIState.JUMP && other.CompareTag("Platform"))
		{
			aiScript.SetState(AI.AIState.FREE_FALL);
		}
	}
}

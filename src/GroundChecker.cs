using UnityEngine;

/// <summary>
/// Trigger on the player's feet that sets the controller's grounded flag on entering or leaving a
/// "Platform" collider.
/// </summary>
public class GroundChecker : MonoBehaviour 
{
	BasantiController controller;
	// The platforms the feet touch now; the flag clears only when the last one is left.
	int platforms;

	/// <summary>
	/// Must be called before any trigger fires, because the handlers use controller without a null
	/// check.
	/// </summary>
	public void InitController(BasantiController controllerParam)
	{
		controller = controllerParam;
	}

	void OnTriggerEnter(Collider other)
	{
		Debug.Log ("Enter : " + other.name);
		if(other.CompareTag("Platform"))
			platforms++;
		if(other.CompareTag("Platform") && controller.IsGrounded == false)
		{
			controller.IsGrounded = true;
			Debug.Log("Grounded");
		}
	}

	/// <summary>
	/// Leaving the last platform that still touches clears the grounded flag.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		Debug.Log ("Exit : " + other.name);
		if(other.CompareTag("Platform"))
			platforms--;
		if(other.CompareTag("Platform") && controller.IsGrounded == true && platforms <= 0)
		{
			controller.IsGrounded = false;
			Debug.Log("Not Grounded");
		}
	}
}

/*
 * Moves the main camera's vertical offset to yOffset while the player is inside this trigger, and
 * back to zero on exit.
 */
using UnityEngine;

public class CameraPan : MonoBehaviour {

	public float yOffset;

	void OnTriggerEnter(Collider other) 
	{
		if(other.transform.CompareTag("Player"))
		{
			Camera.main.GetComponent<CameraFollow>().PanCameraY(yOffset);
		}
	}

	void OnTriggerExit(Collider other) 
	{
		if(other.transform.CompareTag("Player"))
		{
			Camera.main.GetComponent<CameraFollow>().PanCameraY(0);
		}
	}
}

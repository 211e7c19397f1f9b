/*
 * Plays the Animation only while the object's renderer is visible to a camera.
 */
using UnityEngine;

[RequireComponent (typeof (Animation))]
public class WheelAnimator : MonoBehaviour
{
	void OnBecameVisible ()
	{
		if(!animation.isPlaying)
			animation.Play ();
	}

	void OnBecameInvisible ()
	{
		if(animation.isPlaying)
			animation.Stop ();
	}
}

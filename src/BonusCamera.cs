/*
 * Shakes the camera around its start position: StartExplosionShake sets a radius that drains by
 * one each second, each frame picks a random point within it, and Lerp with moveSpeed eases the
 * camera toward that target.
 */
using UnityEngine;

public class BonusCamera : MonoBehaviour {

	public float moveSpeed;

	private Vector3 initialPos;

	// Use this for initialization
	void Start ()
	{
		initialPos = transform.position;
		newPos = initialPos;
	}

	float shakeIntensity;

	public void StartExplosionShake(float intensity)
	{
		shakeIntensity = intensity;
	}

	Vector3 newPos;

	void Update()
	{
		if(shakeIntensity > 0)
		{
			Vector2 circlePos = Random.insideUnitCircle;
			newPos = new Vector3(initialPos.x + circlePos.x * shakeIntensity, initialPos.y + circlePos.y * shakeIntensity, transform.position.z);
			
			shakeIntensity -= Time.deltaTime;
			
			if(shakeIntensity <= 0)
			{
				newPos = initialPos;
			}
		}
		
		transform.position = Vector3.Lerp(transform.position, newPos, moveSpeed);

	}

}

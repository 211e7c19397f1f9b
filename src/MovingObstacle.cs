/*
 * Pushes itself forward when it becomes visible, damages the player on trigger contact and
 * destroys itself one second after leaving view.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class MovingObstacle : MonoBehaviour {
	public float damage;
	public float speed = 8.0f;
	
	 void OnBecameVisible()
	{
		rigidbody.AddForce(transform.forward * speed);	
	}
	
	void OnTriggerEnter(Collider hit)
	{
		if (hit.CompareTag("Player"))
		{
			PlayerManager.GetInstance().ApplyDamage(damage, false);
		}
	}
     
    void OnBecameInvisible()
    {
        Destroy(gameObject, 1);
    }
}

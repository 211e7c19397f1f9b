/*
 * Explosive that blows up on its first collision or when sent a GoBoom message. It hides itself,
 * spawns a blast effect and damages what lies inside blastRadius, then removes itself a second
 * later. Player throws hurt only enemies, and other throws hurt only the player.
 */
using UnityEngine;

public class Dynamite : MonoBehaviour {
	public float damage = 0;
	public float blastRadius;
	public GameObject boomFX;
	public bool isBottle = false;
	public bool thrownByPlayer = true;

	public static bool canShake = true;
	
	void OnCollisionEnter(Collision hit){
		GoBoom();		
	}
	
	void OnDrawGizmosSelected () {	// Marks the affected area visually
		Color gizmoColor = Color.red;
		gizmoColor.a = 0.2f;
		Gizmos.color = gizmoColor;
		Gizmos.DrawSphere(transform.position, blastRadius);	
			
	}
	
	void GoBoom(){ 	//instantiate the boom and damage all effected enemies	
		
		//turn off renderer (the physical dynamite)
		gameObject.renderer.enabled = false;
				
		GameObject boomObj = Instantiate(boomFX, transform.position, transform.rotation) as GameObject;
		// Parenting the effect makes it go when this object is destroyed one second later.
		boomObj.transform.parent = transform;
		
		Collider[] blastArea = Physics.OverlapSphere (transform.position, blastRadius);
	
		// Damage is dealt once for each Enemy-tagged collider found in the sphere.
		foreach(Collider col in blastArea){
			
			if(thrownByPlayer)
			{
				if(col.CompareTag("Enemy")){
					
					if(col.transform.GetComponent<AI>() != null)
						col.transform.GetComponent<AI>().ReduceHealth(damage, col.transform.position, false, WeaponType.GRENADE);
					else if(col.transform.GetComponent<BossAI>() != null)
						col.transform.GetComponent<BossAI>().ReduceHealth(damage, WeaponType.Revolver);
				}
			}
			else if(col.CompareTag("Player")){
				// The player takes the weapon manager's grenade damage, not this object's damage
				// field.
				PlayerManager.GetInstance().ApplyDamage(WeaponManager.GetInstance().rangeGrenadeDamage, false);
			}
			
		}

		if(isBottle){
			Transform bottle = transform.FindChild("Bottle");
			bottle.renderer.enabled = false;
		}
		
		// Removing the rigidbody stops the hidden object moving during its last second.
		Destroy(rigidbody);
		Destroy(gameObject, 1.0f);
		
	}
}

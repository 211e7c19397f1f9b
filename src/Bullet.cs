/*
 * Projectile that damages whichever side did not fire it when its trigger touches them, sets off
 * anything tagged Explosive whoever fired it, and removes itself once no camera renders it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public WeaponType weaponType;
	[HideInInspector]public short bossShotThis;
	public float damage = 10.0f;
	public float speed = 12.0f;
	public bool playerShotThis = true;
	
	void Update () {
		
		if(!renderer.isVisible)
			Destroy(gameObject, 0.1f);
		
	}
	
	void OnTriggerEnter(Collider hit){
		
		// Destroy is deferred to the end of the frame, so the GoBoom message is still sent after
		// this call.
		if(hit.CompareTag("Explosive")){
			Destroy(gameObject);
			hit.gameObject.SendMessage("GoBoom");
		}
		else if(playerShotThis){
			
			if(hit.CompareTag("Enemy")){
				
				if( hit.transform.GetComponent<AI>() != null)
					hit.transform.GetComponent<AI>().ReduceHealth(damage, transform.position, false, weaponType);
				else if(hit.transform.GetComponent<BossAI>() != null)
					hit.transform.GetComponent<BossAI>().ReduceHealth(damage, weaponType);
				
				Destroy(gameObject);
			}
			else if(hit.collider.CompareTag("Player")){
				return;
			}
		}else{
			
			if(hit.CompareTag("Player")){
				Destroy(gameObject);
				// The second argument is true when bossShotThis is nonzero.
				PlayerManager.GetInstance().ApplyDamage(damage, bossShotThis != 0);
			}
			else if(hit.CompareTag("Enemy")){
				return;
			}
		}
	}
}

/*
 * Damages nearby enemies and the player when GoBoom runs, at most once per object because the
 * blasted flag turns later calls into no-ops. The blast hides the mesh, spawns the effect, shakes
 * the main camera, then applies damage to colliders tagged Enemy or Player inside blastRadius. In
 * the editor, the same radius is drawn as a translucent red sphere when the object is selected.
 */
using UnityEngine;

public class Explosive : MonoBehaviour {

	public float damage;
	public float blastRadius;
	public GameObject boomFX;
	[HideInInspector]
	public bool blasted = false;


	void OnDrawGizmosSelected () {
		Color gizmosColor = Color.red;
		gizmosColor.a = 0.2f;
		Gizmos.color = gizmosColor;
		Gizmos.DrawSphere (transform.position, blastRadius);	
	}

	public void GoBoom()
	{
		// A second call returns here, so one explosive never deals damage twice.
		if (blasted)
						return;
		gameObject.renderer.enabled = false;
		Debug.Log ("Barrel position : "+transform.position);
		GameObject boom = Instantiate (boomFX, transform.position, transform.rotation) as GameObject;
		// Parenting the effect to this object means the delayed Destroy at the end removes the
		// effect as well.
		boom.transform.parent = transform;
		blasted = true;

		Camera.main.GetComponent<CameraFollow> ().ExplosionShake (0.2f);

		Collider[] hitColliders = Physics.OverlapSphere(transform.position, blastRadius);
      	
		foreach (Collider collider in hitColliders) {
						if (collider.CompareTag ("Enemy")) {
								// Enemies with AI take damage at their own position; enemies with
								// only BossAI have the hit reported as Revolver damage.
								if (collider.transform.GetComponent <AI> () != null) {
										collider.transform.GetComponent <AI> ().ReduceHealth (damage, collider.transform.position, false, WeaponType.None);
								} else if (collider.transform.GetComponent<BossAI> () != null) {
										collider.transform.GetComponent<BossAI> ().ReduceHealth (damage, WeaponType.Revolver);
								}
							} 
						else if(collider.CompareTag("Player"))
							{
							PlayerManager.GetInstance().ApplyDamage(damage, false);
							}
				}
		// The one-second delay keeps the object, and with it the effect, alive briefly after the
		// blast.
		Object.Destroy (this.gameObject,1f);
	}

}

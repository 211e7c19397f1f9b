/*
 * A barrel gets a forward push when it becomes visible, then explodes after timer seconds or on
 * touching the player, whichever comes first.
 */
using UnityEngine;

[RequireComponent (typeof(CapsuleCollider))]
[RequireComponent (typeof(Rigidbody))]
public class RollingBarrel : MonoBehaviour
{
    public float damage;
	public float blastRadius;
	public GameObject boomFX;

	public float speed = 8;
	public float timer = 3;

	void OnBecameVisible() {
		rigidbody.AddForce(transform.forward * speed);
		Invoke("GoBoom", timer);
	}

	void OnTriggerEnter( Collider hit ) {
		if (hit.CompareTag("Player")) {
			this.GoBoom();
		}
	}

	bool hasBlown;

	void GoBoom() {
		// One blast only, whether the fuse or a touch comes first.
		if (hasBlown) return;
		hasBlown = true;
		// The blast hides the barrel mesh and damages the player if within blastRadius. The object
		// stays alive one more second so the effect can play.
		transform.Find("RollingBarrel/L1_Barrel").gameObject.renderer.enabled = false;

		SoundHandler._instance.Play("Sounds/dynamite", false, 1);
		GameObject boom = Instantiate(boomFX, transform.position, transform.rotation) as GameObject;
		boom.transform.parent = transform;

		Collider[] hitColliders = Physics.OverlapSphere(transform.position, blastRadius);
		foreach ( Collider hit in hitColliders )
		{
			if(hit.CompareTag("Player")) {
				PlayerManager.GetInstance().ApplyDamage(damage, false);
			}
		}

		Destroy(gameObject, 1);
	}

	void OnBecameInvisible ()
	{
		// Leaving the view destroys the barrel at once, with no blast.
		Destroy(gameObject);
	}
}

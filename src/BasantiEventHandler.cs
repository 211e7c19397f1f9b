/*
 * Forwards StopAttackEvent to the BasantiController on the parent object.
 */
using UnityEngine;

public class BasantiEventHandler : MonoBehaviour
{
	BasantiController charController;

	void Start() {
		charController = transform.parent.GetComponent<BasantiController>();
	}

	public void StopAttackEvent() {
		charController.StopAttacking();
	}
}

/*
 * Short-lived effect that, until its age reaches lifeTime, grows and fades, drifts upward, or
 * eases toward a screen point, then destroys its own object. For MoveToGUI, Init must be called
 * before the first Update.
 */
using UnityEngine;

public class BoomText : MonoBehaviour {
	
	public TweenType tweens;
	float age = 0;
	public float lifeTime = 0.5f;
	Vector3 target;
		
	/// <summary>
	/// Only MoveToGUI uses the point; without this call the target stays at the world origin.
	/// </summary>
	public void Init(Vector3 targetPos)
	{
		if(tweens == TweenType.MoveToGUI)
			target = Camera.main.ScreenToWorldPoint(targetPos);
	}

	void Update () {
		
		if( age >= lifeTime ){
			Destroy(this.gameObject);
			return;
		}
		
		if(tweens == TweenType.ScaleUp){
			transform.localScale = new Vector3(transform.localScale.x + lifeTime * Time.deltaTime, transform.localScale.y + lifeTime * Time.deltaTime, 1);
			renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, renderer.material.color.a - (lifeTime * Time.deltaTime * 2) );
		}
		else if(tweens == TweenType.Translate){
			transform.position = new Vector3(transform.position.x, transform.position.y + age * 0.5f, 1);
		}
		else if(tweens == TweenType.MoveToGUI){
			float dist = Vector3.Distance(transform.position, target);
			// The step fraction grows with distance, and Lerp clamps it at 1, so a far target can
			// be reached in a single frame.
			transform.position = Vector3.Lerp(transform.position, target, dist * lifeTime * Time.deltaTime);
		}

		age += Time.deltaTime;
	}
}

/*
 * Either slides the object left until it passes a point just off the left of the view and destroys
 * it, or scrolls its material's main texture horizontally. The texture scroll runs at a fixed rate
 * or follows the main camera's sideways motion.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour {
	private Vector2 offset;
	public float speed;
	private float scaleX;
	private Transform cam;
	
	public bool isWRTCamera = true;
	
	private Vector3 cameraPrevPos = Vector3.zero;
	public bool isMovingObject = false;
	private Vector3 destroyLimit;
	
	void Awake(){
		cam = Camera.main.transform;
		cameraPrevPos = cam.position;		
	}
	
	// Use this for initialization
	void Start () {
		// The limit is 20% of a view width left of the screen, taken from the camera's position at
		// Start.
		destroyLimit = Camera.main.ViewportToWorldPoint(new Vector3(-0.2f, 0, 0));	
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		if(isMovingObject)
		{
			transform.position = new Vector3(transform.position.x + transform.right.x * -speed * Time.deltaTime, transform.position.y, transform.position.z);
			if(transform.position.x < destroyLimit.x)
				Destroy(gameObject);
		}
		else
		{	
			float movementSpeed = 0.0f;
	
			// For example, if the camera moved 0.1 this frame with deltaTime 0.02 and speed 5, the
			// offset steps by 0.01.
			if(isWRTCamera)
				movementSpeed = (cam.position.x - cameraPrevPos.x) * Time.deltaTime * speed;			
			else
				movementSpeed = Time.deltaTime * speed;
			
			scaleX += movementSpeed;
			renderer.material.SetTextureOffset("_MainTex", new Vector2(scaleX, 0));
	
			cameraPrevPos = cam.position;
		}
	
	}
}

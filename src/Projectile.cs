using UnityEngine;

public class Projectile : MonoBehaviour
{
	float StartPointX;
	float StartPointY;
	public float speedMultiple = 1f;
	float ControlPointX = 20;
	float ControlPointY = 50;
	float EndPointX = 50;   // Must set this to player position
	float EndPointY;	 // Must set this to player position
	float CurveX;
	float CurveY;
	private float BezierTime;
	private bool throwCurve;
	
	Explosive explosive;

	// Use this for initialization
	void Start () {
		// Needs an Explosive on the same object for both detonation paths.
		explosive = GetComponent<Explosive>();
	}
	
	public void TraceCurve(Vector3 target)
	{
		StartPointX = transform.position.x;
		StartPointY = transform.position.y;
		
		EndPointX = target.x;
		EndPointY = target.y;
		
		// Control point halfway across and 2 units up; with level endpoints the curve peaks 1 unit
		// above the start.
		ControlPointX = transform.position.x + ((target.x - transform.position.x) * 0.5f);
		ControlPointY = transform.position.y + 2;
		
		throwCurve = true;
	}

	// Update is called once per frame
	void Update ()
	{	
		if (throwCurve)
		{		
			// With speedMultiple 1 the throw lasts one second; 2 makes it half a second.
			BezierTime += speedMultiple * Time.deltaTime;
			
			if(BezierTime >= 1)
			{
				explosive.GoBoom();
				throwCurve = false;
				
			}
			
			// Calculate resulting bezier curve
			CurveX = (1-BezierTime)*(1-BezierTime)*StartPointX+2* BezierTime*(1-BezierTime)*ControlPointX+Mathf.Pow(BezierTime,2)*EndPointX;
			// Quadratic Bezier: (1-t)^2 start + 2t(1-t) control + t^2 end, kept on z = 0.
			CurveY = (1-BezierTime)*(1-BezierTime)*StartPointY+2* BezierTime*(1-BezierTime)*ControlPointY+Mathf.Pow(BezierTime,2)*EndPointY;
			
			// Move object to new resulting bezier curve
			transform.position = new Vector3(CurveX, CurveY, 0);
		}
	}
	
	void OnTriggerEnter(Collider hit)
	{
		if (hit.CompareTag("Player"))
		{
			// Touching the player detonates before the curve ends.
			explosive.GoBoom();
		}
	}
}

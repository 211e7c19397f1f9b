/*
 * Moves an orthographic camera after the player each frame, easing toward a target position with
 * Vector3.Lerp. Init must run first: it saves the starting size, snaps to the target and sets the
 * flag that lets Update work. ShakeCamera writes the vertical part of the shared newPos field, and
 * UpdateCamera writes the horizontal part and blends toward it. In boss mode, UpdateCamera instead
 * slides the camera right toward the boss. Other scripts steer it through ExplosionShake,
 * PanCameraY, SetBossCam, BossBattleStart and CanZoom.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform target; // inspector
	public float camSpeed = 0.5f; // inspector
	public float panSpeed = 0.5f; // inspector
	public float bossTargetTime = 2.0f; // inspector
	
	public float cameraOffsetY; // inspector
	public bool trainLevel = true; // inspector
	public Vector2 cameraOffset;
	
	private Transform bossTransform;
	
	public float bossCamSpeed = 0.1f; // inspector
	public float sizeDecreaseSpeed = 0.1f; // inspector
	public float zoomToSize = 4.5f; // inspector
	
	public float shakeFactor; // inspector
	public float shakeSpeed; // inspector
	public float shakeDelay; // inspector
	
	[HideInInspector]
	public bool moveCamera;
	[HideInInspector]
	public bool freezeY;
	[HideInInspector]
	public short swingDirection;
	
	private float _originalSize;
	private float _shakeDelayCount;
	private bool _bossCam; 
	private float _shakeOffset;
	private float _panOffset;
	private bool _initComplete;
	
	
	public static float cameraSwing = 0;
	
	private void Awake()
	{
		
	} //END Awake
	
	public void Init()
	{
		moveCamera = true;
		_originalSize = camera.orthographicSize;
		
		if (LevelManager.GetInstance().GetSelectedLevel() != 0)
		{
			target = PlayerManager.GetInstance().playerObject.transform;
		}
		
		transform.position = new Vector3(target.position.x, target.position.y + cameraOffsetY, transform.position.z);
		target = PlayerManager.GetInstance().playerObject.transform;
		// Horizontal distance from the camera centre to the point 10% in from the screen's left
		// edge. UpdateCamera scales it by cameraSwing to lead the player sideways.
		cameraOffset.x = transform.position.x - camera.ScreenToWorldPoint(new Vector2(Screen.width * 0.10f, 0)).x;
		
		// Keeps newPos at the camera's own depth so later lerps never change z.
		newPos.z = transform.position.z;
		
		_initComplete = true;
	}

	Vector3 newPos;
	void Update()
	{
		if(!_initComplete) return;
		
		if(Input.GetKeyDown(KeyCode.Period))
		{
			ExplosionShake(0.2f);
		}
		
		if(trainLevel)
		{
			ShakeCamera();
		}
		
		if(moveCamera || _bossCam)
		{
			UpdateCamera();
		}
		
	} //END Update
	
	float shakeIntensity;
	public void ExplosionShake(float intensity)
	{
		shakeIntensity = intensity;
	}
	
	private void ShakeCamera()
	{
		// Picks a new random vertical offset between 0 and shakeFactor every shakeDelay seconds
		// and holds it in between.
		if(_shakeDelayCount >= shakeDelay)
		{
			_shakeOffset = Random.Range(0, shakeFactor);
			_shakeDelayCount = 0;
		}
		
		else
		{
			_shakeDelayCount += Time.deltaTime;
		}
		
		if(freezeY)
		{
			newPos.y = transform.position.y;
		}
		
		else
		{
			newPos.y = target.position.y + cameraOffsetY + _shakeOffset;
		}
	} //END ShakeCamera
	
	public void PanCameraY(float yOffset = 0)
	{
		_panOffset = yOffset;
	} //END PanCameraY
	
	private void UpdateCamera()
	{	
		if(_bossCam)
		{
			// Boss mode only moves right, by bossCamSpeed per frame, until the camera is level
			// with or past the boss; y snaps to the boss.
			if(bossTransform.position.x - transform.position.x > 0.0f)
			{
				newPos = new Vector3(transform.position.x + bossCamSpeed, bossTransform.position.y, transform.position.z);
				transform.position = newPos; 
			}
		}
		
		else if(target == null)
		{
			target = PlayerManager.GetInstance().playerObject.transform;
		}
		
		else
		{
			newPos.x = target.position.x + cameraSwing * cameraOffset.x;
			
			float t = camSpeed * Time.deltaTime;
			
			if(freezeY)
			{
				newPos.y = transform.position.y;
			}
			
			// For a short, this test holds only when swingDirection is 0, which halves the follow
			// speed.
			if(swingDirection == 0 || swingDirection > -1 && swingDirection < 1)
			{
				t = camSpeed * Time.deltaTime * 0.5f;
			}
			
			if(_panOffset != 0)
			{
				newPos.y = target.position.y + cameraOffsetY + _panOffset;
				// While panning, the blend factor grows with distance, so the camera eases faster
				// when far from the panned position.
				t = Vector3.Distance(transform.position, newPos) * panSpeed * Time.deltaTime;
			}
			
			if(shakeIntensity > 0)
			{
				float shake = Random.Range(-shakeIntensity, shakeIntensity);
				Vector3 shakePos = new Vector3(target.transform.position.x,transform.position.y,transform.position.z);				
				shakePos.x += shake;
				newPos =shakePos;
				t = camSpeed * 0.5f;
				// Intensity decays by one per second, so 0.2 lasts about 0.2 s; after that, x
				// targets the player directly.
				shakeIntensity -=  Time.deltaTime;
				if(shakeIntensity<=0) 
					newPos = new Vector3(target.position.x,transform.position.y,transform.position.z);
			}
			
			transform.position = Vector3.Lerp(transform.position, newPos, t);
		}
	} //END UpdateCamera
	
	public void SetBossCam(bool isBossCam)
	{
		_bossCam = isBossCam;
	} //END SetBossCam
	
	public void TiltCamera()
	{
	}
	
	/// <summary>
	/// Steps the orthographic size by sizeDecreaseSpeed per call and returns true while steps
	/// remain, so callers repeat until false. Zooming in clamps at zoomToSize; zooming out clamps
	/// at the size saved in Init.
	/// </summary>
	public bool CanZoom(bool zoomout = false)
	{
		if(zoomout)
		{
			camera.orthographicSize += sizeDecreaseSpeed;
			
			if(camera.orthographicSize >= _originalSize)
			{
				camera.orthographicSize = _originalSize;
				return false;
			}
		}
		
		else
		{
			camera.orthographicSize -= sizeDecreaseSpeed;
			
			if(camera.orthographicSize <= zoomToSize)
			{
				camera.orthographicSize = zoomToSize;
				return false;
			}
		}
		
		return true;
	} //END CanZoom
	
	public void BossBattleStart(Transform boss)
	{
		bossTransform = boss;
		_bossCam = true;
	}
	
} //END CameraFollow

/*
 * Turns a 3D object with a collider into a clickable button by raycasting the mouse position on
 * each GUI mouse event. On a press over its own collider, it swaps in a pressed texture through
 * TextureComponent3D and plays a sound. On a release over it, it writes buttonName into the static
 * GameManager.clickedButton, which other code polls; WebLogin, for example, looks for
 * "ManualDisconnect". The static getInputs switches off every button at once. Toggle buttons flip
 * their texture component's active state instead of restoring the texture.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider))]
[RequireComponent (typeof(TextureComponent3D))]

public class ButtonComponent3D : MonoBehaviour {
	
	private TextureComponent3D _textureComponent;	
	/// <summary>
	/// A Resources path that Start loads into texture. An empty string keeps whatever texture was
	/// assigned.
	/// </summary>
	public string _downStateTexture;
	public  Texture2D texture;
	/// <summary>
	/// With 0, the ray comes from Camera.main. Any larger value indexes Camera.allCameras instead.
	/// </summary>
	public int renderingCamIndex = 0;
	public bool isNeedToStopDisplay = false;
	[HideInInspector]public bool buttonDown = false;
	public bool isToggleButton = false;
	/// <summary>
	/// One flag for all buttons. When it is false, OnGUI returns before any hit test.
	/// </summary>
	public static bool getInputs = true;
	public string buttonName;

	
	private enum State{
		IDLE,
		ONMOUSEOVER,
		ONMOUSEEXIT,
		ONMOUSEDOWN
	}
	
	/// <summary>
	/// After a click, this stays ONMOUSEEXIT until the next press on this button, so a later
	/// release alone cannot fire a second click.
	/// </summary>
	private State currentState;

	private Transform myTransform;
	void Awake()
	{
	}
		
	// Use this for initialization
	void Start () {
		_textureComponent = GetComponent<TextureComponent3D>();
		if(_downStateTexture != string.Empty)
			texture = (Texture2D)Resources.Load(_downStateTexture);
	}
	
	public void SetDownStateTexture(string path)
	{
		// Ignored for toggle buttons and empty paths. The Texture2D overload has no such check.
		if(path != string.Empty && !isToggleButton)
		{
			texture = (Texture2D) Resources.Load(path);
		}
	}
	
	public void SetDownStateTexture(Texture2D tex)
	{
		texture = tex;
	}
	
	public void ButtonClicked(string _name)
	{
		if(isToggleButton)
		{
			// Each click flips the toggle, so two clicks return it to the starting state.
			if(!_textureComponent.isActive)
			{
				_textureComponent.SetActiveRecursively(true);
			}	
			else
			{
				_textureComponent.SetActiveRecursively(false);
			}
		}
		// Callers read this shared string and clear it once handled, as WebLogin.Update does.
		GameManager.clickedButton = _name;
	}
	
	public void StopDisplayingDownStateTexture(bool isneedtoStopDisplay)
	{
		isNeedToStopDisplay = isneedtoStopDisplay;
	}
	
	
	void OnGUI()
	{
		if(!getInputs)
			return;
		
		if(Event.current.type == EventType.MouseDown)
		{
			Ray ray =  Camera.main.ScreenPointToRay(Input.mousePosition);
			if(renderingCamIndex > 0)
				ray = Camera.allCameras[renderingCamIndex].ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// The ray reaches 100 units. When nothing is hit, hit.transform stays null.
			Physics.Raycast(ray, out hit, 100);
			if(hit.transform != null)
			{
				if (hit.transform.gameObject.Equals(this.gameObject))
				{
					// The pressed texture and sound play only on the first press, and only when
					// display is not stopped and a texture exists.
					if(currentState != State.ONMOUSEDOWN && !isNeedToStopDisplay && texture != null)
					{
						_textureComponent.ChangeTemporaryTexture(texture);
						SoundHandler._instance.Play("Audio/button_1",false, 0.6f);
					}
						
					currentState = State.ONMOUSEDOWN;
						
				}
			}
		}
		
		if(Event.current.type == EventType.MouseUp)
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(renderingCamIndex > 0)
				ray = Camera.allCameras[renderingCamIndex].ScreenPointToRay(Input.mousePosition);
			
			RaycastHit hit;
			Physics.Raycast(ray, out hit, 100);
			if(hit.transform != null)
			{
				if (hit.transform.gameObject.Equals(this.gameObject))
				{
					if(!isNeedToStopDisplay && currentState != State.ONMOUSEEXIT)
					{
						currentState = State.ONMOUSEEXIT;
						ButtonClicked(buttonName);
						SoundHandler._instance.Play("Sounds/button_1",false, 0.9f);
					}
				}
			}
			// This runs on any release, even one away from the button, so dragging off cancels the
			// pressed look without firing a click.
			if(!isNeedToStopDisplay && !isToggleButton)
			{
				_textureComponent.LoadOriginalTexture();
			}
		}
	}
}

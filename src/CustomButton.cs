/*
 * Draws an immediate-mode GUI button whose rectangle is authored in a 1024x768 reference layout
 * and scaled to the current screen. Options include a slide-in or slide-out motion, a repeating
 * zoom pulse and switchable hover art. Callers must call Init, then call updateButton every frame
 * to advance the motion and DrawButton from OnGUI to draw and detect clicks. A click runs the
 * single callback registered with AddEventListener.
 */
using UnityEngine;


public class CustomButton : ScriptableObject {
	
	/// <summary>
	/// The reference resolution for layout coordinates. For example, x = 512 on a 1920-wide screen
	/// becomes 1920 * 512 / 1024 = 960.
	/// </summary>
	public const float ORIGINAL_WIDTH  = 1024.0f;
	public const float ORIGINAL_HEIGHT = 768.0f;
	
	public enum ButtonStates
	{
		CLICK
	}
	
	public enum ButtonType
	{   
		FIXED_MODEL,
		SLIDE_MODEL
	}
	
	public enum SlideMode
	{   
		SLIDE_IN_FROM_LEFT,
		SLIDE_IN_FROM_RIGHT,
		SLIDE_IN_FROM_TOP,
		SLIDE_IN_FROM_BOTTOM,
		SLIDE_OUT_TO_LEFT,
		SLIDE_OUT_TO_RIGHT,
		SLIDE_OUT_TO_TOP,
		SLIDE_OUT_TO_BOTTOM
	}
	
    /// <summary>
    /// Holds only one callback. AddEventListener replaces it and ignores its state argument.
    /// </summary>
    CallbackMethod  callBack;
	bool      		_isVisible	= true;
	Matrix4x4 		textureMatrix;
	
	public Rect 	_buttonRect;	
	/// <summary>
	/// Captured at the end of Init. For slide buttons it holds the start position, because
	/// setslideparams has already moved _buttonRect there.
	/// </summary>
	Rect      _initialButtonRect;  // to store original size
	bool zoomIn = true;
	string  _label;
	GUIStyle     	_btnStyle;
	/// <summary>
	/// A copy of the style that IsHoverTextureVisible(true) restores from.
	/// </summary>
	GUIStyle     	_initialBtnStyle; // to store original style
	ButtonType      _btnModel;
	Vector2   		_source;
	Vector2   		_destination;
	SlideMode       _slidemode;    
	public Rect     _storeRect;   
	float         	_angle;
	Vector2     	_rotationPoint;
	bool          	_rotateAroundCenter;
	/// <summary>
	/// Turns on the zoom pulse in updateButton.
	/// </summary>
	bool			isActive = false;
	/// <summary>
	/// Seconds since the pulse last restarted.
	/// </summary>
	float total_time = 0.0f;
	
	/// <summary>
	/// Position is always scaled per axis. Size is scaled per axis, or uniformly when
	/// isAccordingToAspectRatio is set, which keeps the shape. For a 100x100 rect on a 1280x720
	/// screen, per-axis scaling gives 125x93.75, while the uniform multiplier of 720/768 = 0.9375
	/// gives 93.75x93.75.
	/// </summary>
	public void Init(Rect buttonRect, string label, GUIStyle style, bool isAccordingToAspectRatio = false, ButtonType modeltype = ButtonType.FIXED_MODEL, SlideMode sm = SlideMode.SLIDE_IN_FROM_LEFT)
	{
		_buttonRect.x = Screen.width  * (buttonRect.x / ORIGINAL_WIDTH);
		_buttonRect.y = Screen.height * (buttonRect.y / ORIGINAL_HEIGHT);
		if(isAccordingToAspectRatio)
		{
			float mulitplyer = CalculateCommonMultiplier();
			_buttonRect.width = buttonRect.width * mulitplyer;
			_buttonRect.height = buttonRect.height * mulitplyer;
		}
		else
		{
			_buttonRect.width = Screen.width  * (buttonRect.width / ORIGINAL_WIDTH);
			_buttonRect.height = Screen.height * (buttonRect.height / ORIGINAL_HEIGHT);
		}
		
		_label = label;
		_btnStyle = style;
		_initialBtnStyle = new GUIStyle(_btnStyle);
		_btnModel = modeltype;
		_slidemode = sm;
		if (modeltype == ButtonType.SLIDE_MODEL)
		{
			setslideparams();
		}
		
		_initialButtonRect = _buttonRect;
		
	}
	
	/// <summary>
	/// This overload leaves _btnStyle null, and DrawButton draws nothing until UpdateButtonStyle
	/// supplies a style.
	/// </summary>
	public void Init(Rect buttonRect, string label, ButtonType modeltype = ButtonType.FIXED_MODEL, SlideMode sm = SlideMode.SLIDE_IN_FROM_LEFT)
	{
		_buttonRect.x 				= Screen.width  * (buttonRect.x / ORIGINAL_WIDTH);
		_buttonRect.y 				= Screen.height * (buttonRect.y / ORIGINAL_HEIGHT);
		_buttonRect.width 				= Screen.width  * (buttonRect.width / ORIGINAL_WIDTH);
		_buttonRect.height 			= Screen.height * (buttonRect.height / ORIGINAL_HEIGHT);
		
		_label = label;
		_btnStyle = null;
		_btnModel = modeltype;
		_slidemode = sm;
		if (modeltype == ButtonType.SLIDE_MODEL)
		{
			setslideparams();
		}
		
		_initialButtonRect = _buttonRect;
		
	}
	
	/// <summary>
	/// Recomputes both ends from the current position. Slide-in modes jump the button to the
	/// off-screen source, while slide-out modes start from where it already is.
	/// </summary>
	public void setSlideMode(SlideMode sm)
	{
		_slidemode = sm;
		setslideparams();
	}
	
	public SlideMode getslidestate()
	{
		return _slidemode;
	}
	
	public void UpdateButtonStyle(GUIStyle newStyle)
	{
		_btnStyle = newStyle;
		// The hover texture comes back from this style once shown again.
		_initialBtnStyle = new GUIStyle(_btnStyle);
	}
	
	// Update is called once per frame
	public void updateButton () {
		
		
		if(isActive)
		{
			total_time += Time.deltaTime;
			// Each frame adds deltaTime times the original size and shifts x and y back by half,
			// so the button grows about its center. At 200 wide, about 100 pixels are added over
			// 0.5 s, reaching roughly 300 before it snaps back.
			float zoomInAmountW = Time.deltaTime * _initialButtonRect.width;
			float zoomInAmountH = Time.deltaTime * _initialButtonRect.height;
			
			if(zoomIn)
			{
				_buttonRect.x -= zoomInAmountW/2.0f;
				_buttonRect.y -= zoomInAmountH/2.0f;
				_buttonRect.width += zoomInAmountW;
				_buttonRect.height += zoomInAmountH;
				
				if(total_time >= 0.5f)
				{	
					total_time = 0;
					_buttonRect = _initialButtonRect;
				}
			}
		}
		
		switch (_btnModel)
		{
		case ButtonType.FIXED_MODEL: break;
		case ButtonType.SLIDE_MODEL:
			
			Vector2 current = getposition();
			// Moves by deltaTime times the remaining distance, an easing that slows near the end,
			// and stops within 1 pixel (squared distance 1). For example, 400 pixels away at dt
			// 0.02 moves 8 pixels.
			if ((_destination-current).sqrMagnitude > 1.0f)
			{
				Vector2 delta = (_destination - current);
				current += delta * Time.deltaTime;
				setposition(current);
			}
			break;
		}		
	}
	
	public void setposition(Vector2 pos)
	{
		_buttonRect.x = pos.x;
		_buttonRect.y = pos.y;
	}
	
	public Vector2 getposition()
	{
		return new Vector2(_buttonRect.x, _buttonRect.y);
	}
	
	
	
	public Rect  GetDrawArea ()
	{
		return _buttonRect;
	}
	
	/// <summary>
	/// Does not touch _initialButtonRect, so a later zoom reset returns to the rectangle stored by
	/// Init.
	/// </summary>
	public void SetDrawRect(Rect drawArea,bool isAccordingScreenCoords = false)
	{
		if(!isAccordingScreenCoords)
		{
			_buttonRect.x 				= Screen.width  * (drawArea.x / ORIGINAL_WIDTH);
			_buttonRect.y 				= Screen.height * (drawArea.y / ORIGINAL_HEIGHT);
			_buttonRect.width 				= Screen.width  * (drawArea.width / ORIGINAL_WIDTH);
			_buttonRect.height 			= Screen.height * (drawArea.height / ORIGINAL_HEIGHT);
		}
		else
		{
			_buttonRect = drawArea;	
		}
		
	}
	
	
	/// <summary>
	/// One end is the current position and the other is just past a screen edge: x or y equal to
	/// the screen size, or minus the button's own size. The button is then placed at the source.
	/// </summary>
	void setslideparams()
	{
		switch (_slidemode)
		{
		case SlideMode.SLIDE_IN_FROM_BOTTOM:
			_destination = new Vector2(_buttonRect.x, _buttonRect.y);
			_source = new Vector2(_buttonRect.x, Screen.height);
			break;
		case SlideMode.SLIDE_IN_FROM_TOP:
			_destination = new Vector2(_buttonRect.x, _buttonRect.y);
			_source = new Vector2(_buttonRect.x, -_buttonRect.height);
			break;
		case SlideMode.SLIDE_IN_FROM_RIGHT:
			_destination = new Vector2(_buttonRect.x, _buttonRect.y);
			_source = new Vector2(Screen.width, _buttonRect.y);
			break;
		case SlideMode.SLIDE_IN_FROM_LEFT:
			_destination = new Vector2(_buttonRect.x, _buttonRect.y);
			_source = new Vector2(-_buttonRect.width, _buttonRect.y);
			break;
		case SlideMode.SLIDE_OUT_TO_BOTTOM:
			_source = new Vector2(_buttonRect.x, _buttonRect.y);
			_destination = new Vector2(_buttonRect.x, Screen.height);
			break;
		case SlideMode.SLIDE_OUT_TO_LEFT:
			_source = new Vector2(_buttonRect.x, _buttonRect.y);
			_destination = new Vector2(-_buttonRect.width, _buttonRect.y);
			break;
		case SlideMode.SLIDE_OUT_TO_TOP:
			_source = new Vector2(_buttonRect.x, _buttonRect.y);
			_destination = new Vector2(_buttonRect.x, -_buttonRect.height);
			break;
		case SlideMode.SLIDE_OUT_TO_RIGHT:
			_source = new Vector2(_buttonRect.x, _buttonRect.y);
			_destination = new Vector2(Screen.width, _buttonRect.y);
			break;
		}
		
		_buttonRect.x = _source.x;
		_buttonRect.y = _source.y;
	}
	
	public void DrawButton()
	{
		// GUI.Button returns true on the click's release. Hidden or style-less buttons neither
		// draw nor fire.
		if (_isVisible && _btnStyle!= null && GUI.Button(_buttonRect, _label, _btnStyle))
		{
			if(callBack != null)
			callBack();
			
		}
	}
	
	public void SetRotationAngle(float angle)
	{
		_angle = angle;
		_rotateAroundCenter = true;
	}
	
	public void IsHoverTextureVisible(bool isVisible)
	{
		if(isVisible)
		{
			// Rebuilds the style from the saved copy, and a null copy leaves the style null.
			_btnStyle = _initialBtnStyle != null ? new GUIStyle(_initialBtnStyle) : null;
		}
		else if(_btnStyle != null)
		{
			// A copy, so that other buttons sharing the caller's style keep their hover texture.
			_btnStyle = new GUIStyle(_btnStyle);
			// Using the normal background for hover removes any visible hover change.
			_btnStyle.hover.background = _btnStyle.normal.background;
		}
	}
	
	public void SetLabel(string label)
	{
		_label = label;
	}
	
	public void AddEventListener(ButtonStates state, CallbackMethod methodName)
	{
		callBack = methodName;
	}
	
	public void IsNeedToZoomInOut(bool isactive)
	{
		isActive = isactive;
		if(!isActive)
		{
			// Turning the pulse off snaps the rectangle back to its stored size and position.
			_buttonRect = _initialButtonRect;
		}
	}
	
	public bool IsZomminInNOut()
	{
		return isActive;
	}
	
	public void SetVisible(bool isVisible)
	{
		_isVisible = isVisible;
	}
	
	/// <summary>
	/// Scales by the limiting dimension so a 4:3 layout fits. Screens wider than 4:3 use the height
	/// ratio, others use the width ratio. For 1920x1080, 1.78 &gt; 1.33, so the result is 1080 /
	/// 768 = 1.40625.
	/// </summary>
	private float CalculateCommonMultiplier()
	{
		int width = Screen.width;
		int height = Screen.height;
		float originalAspectRatio = 1024.0f / 768.0f;
		float aspectRatioOfScreen = (float)width / height;
		float multiplyer = 1f;
		if(aspectRatioOfScreen > originalAspectRatio)
		{
			multiplyer = height / CustomButton.ORIGINAL_HEIGHT;

			return multiplyer;
		}
		else if(aspectRatioOfScreen < originalAspectRatio)
		{
			multiplyer = width / CustomButton.ORIGINAL_WIDTH;
			return multiplyer;
		}
		else
		{
			multiplyer = width / CustomButton.ORIGINAL_WIDTH;
			return multiplyer;
		}
	}
}

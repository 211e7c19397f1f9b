/*
 * Wraps a texture in a ScriptableObject that draws itself with Unity's immediate-mode GUI, laid
 * out in a 1024 by 768 design space. Design values are scaled to the current screen unless a flag
 * says they are already in screen pixels. One of the Init overloads sets the texture and the
 * screen-pixel draw area, and the setters then change position, size, tint, clipping and rotation.
 * DrawGUI reads Event.current and draws only on Repaint, so it works from an OnGUI pass. Contains
 * and ClipImage read the same draw area.
 */
using UnityEngine;

public class Image : ScriptableObject
{
    /// <summary>
    /// Only SetPosition checks this flag, while SetSize and SetDrawRect change the draw area
    /// whether or not it is set.
    /// </summary>
    public bool _isMovable = true;
    
    public Texture2D _actualTexture;

    /// <summary>
    /// Set to the drawn texture after each successful draw; nothing in this class reads it back.
    /// </summary>
    public Texture2D _prevTexture;

    /// <summary>
    /// Used only while _isColored is true, and it keeps its last value after RemoveColor, so
    /// GetAlpha still returns the last alpha set.
    /// </summary>
    private Color _color;
    
    /// <summary>
    /// Held in screen pixels, so design values are converted before they are stored here.
    /// </summary>
    public Rect _drawArea;

    private float _angle;
    
    public int id;

    /// <summary>
    /// In screen pixels; once SetRotationAngle has run, DrawGUI overwrites this with the draw
    /// area's centre on every draw, replacing any point given to SetRotate.
    /// </summary>
    private Vector2 _rotationPoint;

    private bool _isColored;

    private Rect _clipAreaRect;

    private bool _isClipped;

    private bool _isVisible = true;

    private bool _rotateAroundCenter;

    /// <summary>
    /// The rectangle overloads store the passed design rectangle; the texture and path overloads
    /// store the screen-pixel draw area; Init(x, y, path) stores the design position with the
    /// screen-pixel size.
    /// </summary>
    public Rect originalRect;
    public Rect initialRectAccToRes;

	/// <summary>
	/// Design resolution that unflagged values are fractions of: on a 1920 by 1080 screen, a design
	/// x of 512 becomes 1920 * 0.5 = 960.
	/// </summary>
	private float ORIGINAL_WIDTH  = 1024F;
	private float ORIGINAL_HEIGHT = 768F;

    public void Init(string path, bool isAccordingToAspectRatio = false)
    {
        _actualTexture = (Texture2D)Resources.Load(path);
        _angle = 0;
        _drawArea.x = 0;
        _drawArea.y = 0;

        // A texture that failed to load leaves the size at zero.
        if (!_actualTexture)
        {
            Debug.Log("Failed to load texture");
        }
        else if (isAccordingToAspectRatio)
        {
            // Keeps the texture's own proportions by applying one factor to both sides, so a 200
            // by 100 texture stays two to one.
            float multipleFactor = CalculateCommonMultiplier();
            _drawArea.width = _actualTexture.width * multipleFactor;
            _drawArea.height = _actualTexture.height * multipleFactor;
        }
        else
        {
            // Width and height scale separately: a 512 by 384 texture on a 1920 by 1080 screen
            // becomes 960 by 540, which stretches it when the screen's aspect differs from 4:3.
            _drawArea.width = Screen.width * (_actualTexture.width / ORIGINAL_WIDTH);
            _drawArea.height = Screen.height * (_actualTexture.height / ORIGINAL_HEIGHT);	
        }
        originalRect = _drawArea;
        initialRectAccToRes = _drawArea;
    }

    /// <summary>
    /// Takes an already loaded texture, and on null it logs and leaves the width and height as they
    /// were.
    /// </summary>
    public void Init(Texture2D texture, bool isAccordingToAspectRatio = false)
    {
        _actualTexture = texture;
        _angle = 0;
        _drawArea.x = 0;
        _drawArea.y = 0;

        if (!_actualTexture)
        {
            Debug.Log("Failed to load texture");
        }
        else if (isAccordingToAspectRatio)
        {
            float multipleFactor = CalculateCommonMultiplier();
            _drawArea.width = _actualTexture.width * multipleFactor;
            _drawArea.height = _actualTexture.height * multipleFactor;
        }
        else
        {
            _drawArea.width = Screen.width * (_actualTexture.width / ORIGINAL_WIDTH);
            _drawArea.height = Screen.height * (_actualTexture.height / ORIGINAL_HEIGHT);
        }
        originalRect = _drawArea;
        initialRectAccToRes = _drawArea;
    }

    /// <summary>
    /// Position and size come from the design rectangle, not from the texture, so the draw area is
    /// set even when the load below fails.
    /// </summary>
    public void Init(Rect rectangle, string path, bool isAccordingToAspectRatio = false)
    {
        originalRect = rectangle;
        _drawArea.x = Screen.width * (rectangle.x / ORIGINAL_WIDTH);
        _drawArea.y = Screen.height * (rectangle.y / ORIGINAL_HEIGHT);

        if (isAccordingToAspectRatio)
        {
            float multipleFactor = CalculateCommonMultiplier();
            _drawArea.width = rectangle.width * multipleFactor;
            _drawArea.height = rectangle.height * multipleFactor;
        }
        else
        {
            _drawArea.width = Screen.width * (rectangle.width / ORIGINAL_WIDTH);
            _drawArea.height = Screen.height * (rectangle.height / ORIGINAL_HEIGHT);
        }


        _actualTexture = (Texture2D)Resources.Load(path);
        _angle = 0;

        if (!_actualTexture)
        {
            Debug.Log("Failed to load texture");
        }
        initialRectAccToRes = _drawArea;
    }

    /// <summary>
    /// Position comes from design coordinates and the size from the texture's pixel size, scaled
    /// like the path-only overload.
    /// </summary>
    public void Init(float x, float y, string path, bool isAccordingToAspectRatio = false)
    {
        _actualTexture = (Texture2D)Resources.Load(path);
        _drawArea.x = Screen.width * (x / ORIGINAL_WIDTH);
        _drawArea.y = Screen.height * (y / ORIGINAL_HEIGHT);

        if (_actualTexture == null)
        {
            Debug.Log("Failed to load texture");
        }
        else if (isAccordingToAspectRatio)
        {
            float multipleFactor = CalculateCommonMultiplier();
            _drawArea.width = _actualTexture.width * multipleFactor;
            _drawArea.height = _actualTexture.height * multipleFactor;
        }
        else
        {
            _drawArea.width = Screen.width * (_actualTexture.width / ORIGINAL_WIDTH);
            _drawArea.height = Screen.height * (_actualTexture.height / ORIGINAL_HEIGHT);
        }


        _angle = 0;

        // x and y stay in design units here while width and height are already in screen pixels.
        originalRect = new Rect(x, y, _drawArea.width, _drawArea.height);
        initialRectAccToRes = _drawArea;
    }

    /// <summary>
    /// Same layout as the path-and-rectangle overload but with a texture the caller supplies.
    /// </summary>
    public void Init(Texture2D texture, Rect rectangle, bool isAccordingToAspectRatio = false)
    {
        originalRect = rectangle;
        _drawArea.x = Screen.width * (rectangle.x / ORIGINAL_WIDTH);
        _drawArea.y = Screen.height * (rectangle.y / ORIGINAL_HEIGHT);

        if (isAccordingToAspectRatio)
        {
            float multipleFactor = CalculateCommonMultiplier();
            _drawArea.width = rectangle.width * multipleFactor;
            _drawArea.height = rectangle.height * multipleFactor;
        }
        else
        {
            _drawArea.width = Screen.width * (rectangle.width / ORIGINAL_WIDTH);
            _drawArea.height = Screen.height * (rectangle.height / ORIGINAL_HEIGHT);
        }
        
        _actualTexture = texture;
        _angle = 0;

        if (_actualTexture == null)
        {
            Debug.Log("Failed to load texture:");
        }
        initialRectAccToRes = _drawArea;
    }

    /// <summary>
    /// The name is used only in the log message when the texture is null.
    /// </summary>
    public void Init(Texture2D texture, Rect rectangle, string name, bool isAccordingToAspectRatio = false)
    {
        originalRect = rectangle;
        _drawArea.x = Screen.width * (rectangle.x / ORIGINAL_WIDTH);
        _drawArea.y = Screen.height * (rectangle.y / ORIGINAL_HEIGHT);

        if (isAccordingToAspectRatio)
        {
            float multipleFactor = CalculateCommonMultiplier();
            _drawArea.width = rectangle.width * multipleFactor;
            _drawArea.height = rectangle.height * multipleFactor;
        }
        else
        {
            _drawArea.width = Screen.width * (rectangle.width / ORIGINAL_WIDTH);
            _drawArea.height = Screen.height * (rectangle.height / ORIGINAL_HEIGHT);
        }

        _actualTexture = texture;
        _angle = 0;

        if (_actualTexture == null)
        {
            Debug.Log("Failed to load texture:" + name);
        }
        initialRectAccToRes = _drawArea;
    }

    /// <summary>
    /// Draws the texture into the current draw area, cut to the clip area when one is set, rotated
    /// first by the angle of SetRotationAngle or SetRotate.
    /// </summary>
    public void DrawGUI()
    {
        // Layout and input events would otherwise draw too, and a hidden image returns before
        // GUI.matrix or GUI.color are touched.
        if (Event.current.type != EventType.Repaint || !_isVisible) return;


        // RotateAroundPivot changes GUI.matrix for everything drawn afterwards, so the copy is
        // restored at the end to keep later GUI calls unrotated.
        Matrix4x4 matrixBackup = GUI.matrix;

        // The centre is recomputed on each draw so that moves or resizes after SetRotationAngle
        // keep turning the image about its new middle.
        if (_rotateAroundCenter)
        {
            _rotationPoint.x = _drawArea.x + _drawArea.width / 2.0f;
            _rotationPoint.y = _drawArea.y + _drawArea.height / 2.0f;
        }
        GUIUtility.RotateAroundPivot(_angle, _rotationPoint);

        // A failing draw is logged instead of thrown, so the colour and matrix reset below still
        // run.
        try
        {
            if (_isColored)
            {
                GUI.color = _color;
            }

            if (_isClipped)
            {
                ClipImage(_clipAreaRect);
            }
            else
            {
                GUI.DrawTexture(_drawArea, _actualTexture);
            }

            _prevTexture = _actualTexture;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.StackTrace);     
        }
        
        GUI.color = Color.white;
        GUI.matrix = matrixBackup;
    }

    /// <summary>
    /// Draws the part of the texture given by normalized texCord coordinates without the rotation
    /// or the clip area, and a null texture is skipped.
    /// </summary>
    public void DrawGUI(Rect texCord)
    {
        if (Event.current.type != EventType.Repaint || !_isVisible) return;

        if (_isColored)
        {
            GUI.color = _color;
        }

        if (_actualTexture != null)
        {
            GUI.DrawTextureWithTexCoords(_drawArea, _actualTexture, texCord);
            _prevTexture = _actualTexture;
        }

        GUI.color = Color.white;
    }

    /// <summary>
    /// The pivot uses the same design or screen convention as the other setters; this does not
    /// clear the centre-rotation flag that SetRotationAngle sets.
    /// </summary>
    public void SetRotate(Vector2 position, float angle, bool isAccordingScreenCoords = false)
    {
        if (!isAccordingScreenCoords)
        {
            position.x = Screen.width * (position.x / ORIGINAL_WIDTH);
            position.y = Screen.height * (position.y / ORIGINAL_HEIGHT);	
        }

        // Only exactly 360 becomes 0; other angles such as 720 or -90 are stored as given.
        if (angle == 360.0f)
        {
            angle = 0;
        }
        _angle = angle;

        _rotationPoint = position;
    }

    public void SetRotationAngle(float angle)
    {
        _rotateAroundCenter = true;
        if (angle == 360.0f)
        {
            angle = 0;
        }
        _angle = angle;
    }

    /// <summary>
    /// Tests the unrotated, unclipped draw area, and visibility is not checked, so a hidden image
    /// still reports hits.
    /// </summary>
    public bool Contains(float mouseX, float mouseY)
    {
        if (_drawArea.Contains(new Vector2(mouseX, mouseY)))
        {
            return true;						
        }
        return false;
    }

    /// <summary>
    /// The clip rectangle is converted once here and stays until RemoveClipArea; later size or
    /// position changes do not move it.
    /// </summary>
    public void SetClipArea(Rect clipArea, bool isAccordingScreenCoords = false)
    {
        _isClipped = true;
        if (!isAccordingScreenCoords)
        {
            _clipAreaRect.x		= Screen.width * (clipArea.x / ORIGINAL_WIDTH);
            _clipAreaRect.y		= Screen.height * (clipArea.y / ORIGINAL_HEIGHT);
            _clipAreaRect.width	= Screen.width * (clipArea.width / ORIGINAL_WIDTH);
            _clipAreaRect.height= Screen.height * (clipArea.height / ORIGINAL_HEIGHT);
        }
        else
        {
            _clipAreaRect = clipArea;	
        }
    }

    /// <summary>
    /// Draws only the overlap of the draw area and the clip rectangle, with texture coordinates cut
    /// to match so the visible part is not squashed.
    /// </summary>
    private void ClipImage(Rect clipAreaRect)
    {
        // Touching or separate rectangles draw nothing at all.
        if (_drawArea.x + _drawArea.width <= clipAreaRect.x       
           || _drawArea.y + _drawArea.height <= clipAreaRect.y    
           || _drawArea.x >= clipAreaRect.x + clipAreaRect.width  
           || _drawArea.y >= clipAreaRect.y + clipAreaRect.height)
        {
            return;
        }

        float clippedAreaX = _drawArea.x;
        float clippedAreaY = _drawArea.y;
        float clippedAreaX2 = _drawArea.x + _drawArea.width;
        float clippedAreaY2 = _drawArea.y + _drawArea.height;

        if (clippedAreaX < clipAreaRect.x)
        {
            clippedAreaX = clipAreaRect.x;
        }

        if (clippedAreaY < clipAreaRect.y)
        {
            clippedAreaY = clipAreaRect.y;
        }


        if (clippedAreaX2 > clipAreaRect.x + clipAreaRect.width)
        {
            clippedAreaX2 = clipAreaRect.x + clipAreaRect.width;
        }

        if (clippedAreaY2 > clipAreaRect.y + clipAreaRect.height)
        {
            clippedAreaY2 = clipAreaRect.y + clipAreaRect.height;
        }

        // Example: a draw area of (100,100,200,100) and a clip of (150,0,400,180) overlap at x 150
        // to 300 and y 100 to 180, giving fractions 150/200 = 0.75 and 80/100 = 0.8.
        float clippedAreaWidthFraction = (clippedAreaX2 - clippedAreaX) / _drawArea.width;
        float clippedAreaHeightFraction = (clippedAreaY2 - clippedAreaY) / _drawArea.height;

        float cropLeftFraction = 0;
        float cropBottomFraction = 0;

        // Cropping the left of the screen rectangle moves the texture's u start right: (150 - 100)
        // / 200 = 0.25 in the example.
        if (_drawArea.x < clipAreaRect.x)
        {
            cropLeftFraction = (clipAreaRect.x - _drawArea.x) / _drawArea.width;
        }

        // Texture coordinates count v up from the bottom, so screen overflow below the clip sets
        // the v start: (200 - 180) / 100 = 0.2 in the example, giving texture coordinates (0.25,
        // 0.2, 0.75, 0.8).
        if (_drawArea.y + _drawArea.height > clipAreaRect.y + clipAreaRect.height)
        {
            cropBottomFraction = (_drawArea.y + _drawArea.height - clippedAreaY2) / _drawArea.height;
        }

        GUI.DrawTextureWithTexCoords(new Rect(
                                                    clippedAreaX,
                                                    clippedAreaY,
                                                    (clippedAreaX2 - clippedAreaX),
                                                    (clippedAreaY2 - clippedAreaY)
                                               ), _actualTexture, new Rect(
                                                                                cropLeftFraction,
                                                                                cropBottomFraction,
                                                                                clippedAreaWidthFraction,
                                                                                clippedAreaHeightFraction
                                                                            ));
    }

    public void RemoveClipArea()
    {
        _isClipped = false;
    }

    public Texture2D GetTexture()
    {
        return _actualTexture;
    }

    /// <summary>
    /// The RGB comes from GUI.color at call time, and DrawGUI resets GUI.color to white after each
    /// draw.
    /// </summary>
    public void SetAlpha(float alphaValue)
    {
        _color = GUI.color;
        _color.a = alphaValue;
        _isColored = true;
    }

    public float GetAlpha()
    {
        return _color.a;
    }

    public float GetAngle()
    {
        return _angle;
    }

    public void SetVisible(bool isVisible)
    {
        _isVisible = isVisible;
    }

    public bool IsVisible()
    {
        return _isVisible;
    }

    /// <summary>
    /// All four channels are overwritten, so reading GUI.color first has no effect on the result.
    /// </summary>
    public void SetColor(float r, float g, float b, float a)
    {
        _color = GUI.color;
        _color.r = r;
        _color.g = g;
        _color.b = b;
        _color.a = a;
        _isColored = true;
    }

    public void SetColor(Color colour)
    {
        _color = GUI.color;
        _color.r = colour.r;
        _color.g = colour.g;
        _color.b = colour.b;
        _color.a = colour.a;
        _isColored = true;
    }

    /// <summary>
    /// The stored colour is kept, so a later draw with colour off is untinted but GetAlpha still
    /// returns the old alpha.
    /// </summary>
    public void RemoveColor()
    {
        _isColored = false;
    }

    /// <summary>
    /// Unlike SetPosition, this ignores _isMovable.
    /// </summary>
    public void SetSize(float width, float height, bool isAccordingScreenCoords = false)
    {
        if (!isAccordingScreenCoords)
        {
            _drawArea.width = Screen.width * (width / ORIGINAL_WIDTH);
            _drawArea.height = Screen.height * (height / ORIGINAL_HEIGHT);	
        }
        else
        {
            _drawArea.width = width;
            _drawArea.height = height;
        }
    }

    /// <summary>
    /// When _isMovable is false the call does nothing at all, with no log.
    /// </summary>
    public void SetPosition(float x, float y, bool isAccordingScreenCoords = false)
    {
        if (_isMovable)
        {
            if (!isAccordingScreenCoords)
            {
                _drawArea.x = Screen.width * (x / ORIGINAL_WIDTH);
                _drawArea.y = Screen.height * (y / ORIGINAL_HEIGHT);	
            }
            else
            {
                _drawArea.x = x;
                _drawArea.y = y;
            }
        }
    }

    /// <summary>
    /// Replaces position and size together and, like SetSize, does not check _isMovable.
    /// </summary>
    public void SetDrawRect(Rect drawArea, bool isAccordingScreenCoords = false)
    {
        if (!isAccordingScreenCoords)
        {
            _drawArea.x	= Screen.width  * (drawArea.x		/ ORIGINAL_WIDTH);
            _drawArea.y	= Screen.height * (drawArea.y		/ ORIGINAL_HEIGHT);
            _drawArea.width	= Screen.width  * (drawArea.width	/ ORIGINAL_WIDTH);
            _drawArea.height= Screen.height * (drawArea.height	/ ORIGINAL_HEIGHT);	
        }
        else
        {
            _drawArea = drawArea;
        }
    }

    public Rect GetDrawRect()
    {
        return _drawArea;
    }

    public Vector2 GetPos()
    {
        return new Vector2(_drawArea.x, _drawArea.y);
    }

    /// <summary>
    /// Picks the smaller of the two screen-to-design ratios so a proportionally scaled design fits
    /// the screen: on 1920 by 1080 the aspect 1.78 is wider than 1.33, so the factor is 1080 / 768
    /// = 1.40625.
    /// </summary>
    private float CalculateCommonMultiplier()
    {
        int currentScreenWidth = Screen.width;
        int currentScreenHeight = Screen.height;
        float originalAspectRatio = ORIGINAL_WIDTH / ORIGINAL_HEIGHT;
        float currentScreenAspectRatio = (float)currentScreenWidth / currentScreenHeight;
        float multipleFactor = 1;

        if (currentScreenAspectRatio > originalAspectRatio)
        {
            multipleFactor = currentScreenHeight / ORIGINAL_HEIGHT;
            return multipleFactor;
        }
        else if (currentScreenAspectRatio < originalAspectRatio)
        {
            // A screen narrower than 4:3 is limited by width: 768 by 1024 gives 768 / 1024 = 0.75.
            multipleFactor = currentScreenWidth / ORIGINAL_WIDTH;
            return multipleFactor;
        }

        // At exactly 4:3 the width and height ratios are equal, so either one gives the same
        // factor.
        multipleFactor = currentScreenWidth / ORIGINAL_WIDTH;
        return multipleFactor;
    }
}

using UnityEngine;

/// <summary>
/// Overlay for bonus levels. Its position properties read the HUD images, so they must not be read
/// before those images are created.
/// </summary>
public class BonusHUD : MonoBehaviour
{
    private Image healthBG, healthMeter, blinkTexture, coinHudBG, scoreHudBG, ammoCountBG, grenadeCountBG;
    private CustomButton pauseBtn;
    private float maxWidth, maxHealth;
    public float impactFadeTime = 2;
    private GUIStyle coinFontStyle, smallFontStyle;
    private Rect healthBarUV, coinsTextRect, ammoTextRect, grenadeTextRect;

    private InputController inputController;
    private BasantiInput basantiInput;

    private Image impactImage;
    private float impactFadeDelay;
    private bool showImpact;

    /***** Properties *****/

    public Vector2 CoinsPos
    {
        get { return coinHudBG.GetPos(); }
    }

    public Vector2 AmmoPos
    {
        get { return ammoCountBG.GetPos(); }
    }

    public Vector2 ScorePos
    {
        get { return scoreHudBG.GetPos(); }
    }

    public Vector2 HealthPos
    {
        get { return healthBG.GetPos(); }
    }

    private void Start()
    {
    }

    /***** Public methods *****/

    public void Init()
    {
        // Full-screen impact flash laid out on the 1024x768 reference layout.
        impactImage = (Image)ScriptableObject.CreateInstance("Image");
        impactImage.Init(new Rect(0, 0, 1024, 768), "Textures/FX/impact_FX", false);

        // Only the "Player_Basanti" character gets the BasantiInput controller. Every other
        // character is given InputController, so exactly one of the two fields is set.
        if (GameManager.GetInstance().selectedChar.name == "Player_Basanti")
        {
            basantiInput = PlayerManager.GetInstance().playerObject.GetComponent<BasantiInput>();
        }
        else
        {
            inputController = PlayerManager.GetInstance().playerObject.GetComponent<InputController>();
        }
    }
}

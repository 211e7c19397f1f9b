/*
 * Draws an in-game HUD (health bar, pause button, coin and score boxes, and a fading hit flash)
 * only when the selected character is Player_Basanti. Init builds every widget and finds the
 * player's input component, so it must run before Update or OnGUI can do anything. Until then
 * basantiInput is null and both return early. Update turns the player's health into the meter's
 * width and UV window and advances the flash timer that ShowImpact restarts. OnGUI then draws from
 * that state while the game is in play and the controls are shown.
 */
using UnityEngine;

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
    /// <summary>
    /// Seconds since the last ShowImpact call; it sets both the flash's alpha and the moment the
    /// flash ends.
    /// </summary>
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
        impactImage = (Image)ScriptableObject.CreateInstance("Image");
        impactImage.Init(new Rect(0, 0, 1024, 768), "Textures/FX/impact_FX", false);

        // The story HUD's layout and frame for every character but Veeru; with ads on, the health
        // bar, ammo counter and score box sit lower, clear of the ad area.
        bool ads = GameManager.GetInstance().isAdsEnabled;
        healthBG = (Image)ScriptableObject.CreateInstance("Image");
        healthBG.Init(new Rect(67, ads ? 110 : 17, 254, 78), "Textures/UI/JayHPBar", true);

        scoreHudBG = (Image)ScriptableObject.CreateInstance("Image");
        scoreHudBG.Init(ads ? new Rect(700, 100, 274, 62) : new Rect(500, 38, 274, 62), "Textures/UI/score_bg", false);

        coinHudBG = (Image)ScriptableObject.CreateInstance("Image");
        coinHudBG.Init(new Rect(780, 35, 174, 62), "Textures/UI/coin_hud", false);

        ammoCountBG = (Image)ScriptableObject.CreateInstance("Image");
        ammoCountBG.Init(new Rect(26, ads ? 183 : 85, 50, 21), "Textures/ammoCount", false);

        healthMeter = (Image)ScriptableObject.CreateInstance("Image");
        healthMeter.Init(new Rect(148, 110, 145, 32), "Textures/UI/hud-fill", true);
        // The fill is laid out as fractions of healthBG's final frame, so healthBG must be placed
        // first; for a 254 by 78 frame the fill starts about 84.8 right and 23.4 down, and is
        // about 151.6 wide and 34.2 tall.
        healthMeter.SetDrawRect(new Rect(healthBG._drawArea.x + (healthBG._drawArea.width * 0.334f),
            healthBG._drawArea.y + (healthBG._drawArea.height * 0.3f),
            healthBG._drawArea.width * 0.597f, healthBG._drawArea.height * 0.439f), true);
        // Full-health width, taken after the fill is laid out; Update scales it down as health
        // drops.
        maxWidth = healthMeter._drawArea.width;
        maxHealth = PlayerManager.GetInstance().maxHealth;
        healthBarUV = new Rect(0f, 0f, 1f, 1f);

        GUIStyle pauseStyle = new GUIStyle();
        pauseStyle.normal.background = (Texture2D)Resources.Load("Textures/UI/pauseN");
        pauseStyle.hover.background = (Texture2D)Resources.Load("Textures/UI/pauseH");
        pauseBtn = ScriptableObject.CreateInstance<CustomButton>();
        pauseBtn.Init(new Rect(952, 31, 59, 59), string.Empty, pauseStyle,
            false, CustomButton.ButtonType.FIXED_MODEL,
            CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
        // A click on the pause button runs PauseCallback, which switches the game to the PAUSE
        // state.
        pauseBtn.AddEventListener(CustomButton.ButtonStates.CLICK, PauseCallback);

        // Font size by screen width in HUD's three bands: up to 800, up to 1024, and above.
        coinFontStyle = new GUIStyle();
        if (Screen.width <= 800)
            coinFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL16");
        else if (Screen.width <= 1024)
            coinFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL18");
        else
            coinFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL32");
        coinFontStyle.normal.textColor = Color.black;
        coinFontStyle.alignment = TextAnchor.MiddleCenter;

        // Only one of the two input fields gets set here; a null basantiInput is what keeps Update
        // and OnGUI idle for other characters.
        if (GameManager.GetInstance().selectedChar.name == "Player_Basanti")
        {
            basantiInput = PlayerManager.GetInstance().playerObject.GetComponent<BasantiInput>();
        }
        else
        {
            inputController = PlayerManager.GetInstance().playerObject.GetComponent<InputController>();
        }
    }

    public void ShowImpact()
    {
        impactFadeDelay = 0;
        showImpact = true;
    }

    /***** Monobehaviour methods *****/

    // Drawn the way HUD draws, for Basanti only: with a hero the story HUD draws.
    void Update()
    {
        if (basantiInput == null)
            return;

        // Worked example: with maxHealth 100 and playerHealth 40, the percentage is 0.4, the UV
        // window starts at 0.6 and is 0.4 wide, and the meter width becomes maxWidth minus 0.6 of
        // it, that is 0.4 of maxWidth.
        float percentageHealth = PlayerManager.GetInstance().playerHealth / maxHealth;
        healthBarUV.x = 1f - percentageHealth;
        healthBarUV.width = percentageHealth;
        healthMeter._drawArea.width = (maxWidth - (healthBarUV.x * maxWidth));

        if (showImpact)
        {
            // The end check runs before the increment, so the flash clears on the first frame
            // after the delay has reached impactFadeTime, 2 seconds by default.
            if (impactFadeDelay >= impactFadeTime)
            {
                showImpact = false;
                impactFadeDelay = 0;
            }

            impactFadeDelay += Time.deltaTime;
        }
    }

    void OnGUI()
    {
        if (basantiInput == null || GameManager.GetInstance().GetGameState() != GameManager.GameState.IN_GAME || !basantiInput.ShowControls)
            return;

        healthBG.DrawGUI();
        healthMeter.DrawGUI(healthBarUV);
        pauseBtn.DrawButton();

        coinHudBG.DrawGUI();
        scoreHudBG.DrawGUI();
        GUI.Label(coinHudBG._drawArea, PlayerManager.GetInstance().levelCoins.ToString(), coinFontStyle);
        GUI.Label(scoreHudBG._drawArea, "SCORE :" + PlayerManager.GetInstance().levelScore.ToString(), coinFontStyle);

        if (showImpact)
        {
            // Alpha falls by one per second of delay: it is 0.5 after half a second and zero at
            // one second, while showImpact stays set until impactFadeTime passes.
            impactImage.SetAlpha(1 - impactFadeDelay);
            impactImage.DrawGUI();
        }
    }

    /***** Custom methods *****/

    void PauseCallback()
    {
        GameManager.GetInstance().SetGameState(GameManager.GameState.PAUSE);
    }
}

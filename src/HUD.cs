/*
 * Draws the story-level HUD: a health bar framed for the selected hero, a pause button, coin and
 * score boxes, ammo and dynamite counters, a level progress tracker and a fading hit flash. Start
 * builds the fixed widgets and fonts. Init needs the loaded scene and the player; it reads the
 * start and end markers, builds the tracker and flash, and fetches the input controller. Update
 * and OnGUI both wait for GameManager's isLevelLoaded, and OnGUI reads the controller and tracker,
 * so Init must have run by then. Update works out the meter width, flash timer and tracker
 * position, and OnGUI only draws.
 */
using UnityEngine;

public class HUD : MonoBehaviour
{
    //Component 
    private Image healthBG, healthMeter, blinkTexture, coinHudBG, scoreHudBG, ammoCountBG, grenadeCountBG;

    /// <summary>
    /// World x of the spawn point and of the level's end or boss trigger; Update maps the player's
    /// x between them onto the track.
    /// </summary>
    private float startPoint, endPoint;
    private Image tracker, levelTrackerBG;

    /// <summary>
    /// Screen x of the tracker at zero progress, kept so each new position is measured from it
    /// rather than from the tracker's last spot.
    /// </summary>
    float trackStart;

    private CustomButton pauseBtn;

    //HUD Vars
    private float maxWidth, maxHealth;
    private float impactFadeTime = 2;
    private GUIStyle coinFontStyle, smallFontStyle;
    private Rect healthBarUV, coinsTextRect, ammoTextRect, grenadeTextRect;

    //Blink Vars
    public bool startBlink;
    private float blinkTexDisplayTime, blinkTime, blinkActualWidth;

    private InputController inputController;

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
        // Cleared at startup so the tracker is moved and shown until the level end is reached
        // again.
        GameManager.GetInstance().isReachedLevelEnd = false;
        startBlink = false;
        //Living space background
        healthBG = (Image)ScriptableObject.CreateInstance("Image");
        if (GameManager.GetInstance().selectedChar.name == "Player_Veeru")
            healthBG.Init(new Rect(67, 17, 254, 78), "Textures/UI/VeeruHPBar", true);
        else
            healthBG.Init(new Rect(67, 17, 254, 78), "Textures/UI/JayHPBar", true);

        scoreHudBG = (Image)ScriptableObject.CreateInstance("Image");
        scoreHudBG.Init(new Rect(500, 38, 274, 62), "Textures/UI/score_bg", false);

        coinHudBG = (Image)ScriptableObject.CreateInstance("Image");
        coinHudBG.Init(new Rect(780, 35, 174, 62), "Textures/UI/coin_hud", false);

        ammoCountBG = (Image)ScriptableObject.CreateInstance("Image");
        ammoCountBG.Init(new Rect(26, 85, 50, 21), "Textures/ammoCount", false);

        grenadeCountBG = (Image)ScriptableObject.CreateInstance("Image");
        grenadeCountBG.Init(new Rect(758, 609, 54, 34), "Textures/grenadeCount", false);

        GUIStyle pauseStyle = new GUIStyle();
        pauseStyle.normal.background = (Texture2D)Resources.Load("Textures/UI/pauseN");
        pauseStyle.hover.background = (Texture2D)Resources.Load("Textures/UI/pauseH");

        //Pause Button
        pauseBtn = ScriptableObject.CreateInstance<CustomButton>();
        pauseBtn.Init(new Rect(952, 31, 59, 59), string.Empty, pauseStyle,
            false, CustomButton.ButtonType.FIXED_MODEL,
            CustomButton.SlideMode.SLIDE_IN_FROM_LEFT);
        pauseBtn.AddEventListener(CustomButton.ButtonStates.CLICK, PauseCallback);

        maxHealth = PlayerManager.GetInstance().maxHealth;

        healthBarUV = new Rect(0f, 0f, 1f, 1f);
        coinFontStyle = new GUIStyle();
        smallFontStyle = new GUIStyle();

        // The two fonts are paired by band: 16 with 8 up to 800 wide, 18 with 10 up to 1024, and
        // 32 with 18 above.
        if (Screen.width <= 800)
        {
            coinFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL16");
            smallFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL8");
        }
        else if (Screen.width <= 1024)
        {
            coinFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL18");
            smallFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL10");
        }
        else if (Screen.width > 1024)
        {
            coinFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL32");
            smallFontStyle.font = (Font)Resources.Load("Fonts/GOODGIRL18");
        }

        coinFontStyle.normal.textColor = Color.black;
        coinFontStyle.alignment = TextAnchor.MiddleCenter;
        smallFontStyle.normal.textColor = Color.black;
        smallFontStyle.alignment = TextAnchor.MiddleCenter;
        // With ads on, three boxes move lower. This must come before the meter is built, because
        // the meter's rect is taken from healthBG's draw area.
        if (GameManager.GetInstance().isAdsEnabled)
        {
            ammoCountBG.SetDrawRect(new Rect(26, 183, 50, 21), false);
            healthBG.SetDrawRect(new Rect(67, 110, 254, 78), false);
            scoreHudBG.SetDrawRect(new Rect(700, 100, 274, 62), false);
        }

        healthMeter = (Image)ScriptableObject.CreateInstance("Image");
        healthMeter.Init(new Rect(148, 110, 145, 32), "Textures/UI/hud-fill", true);
        // Fractions of the frame place the fill: in a 254 by 78 frame it sits about 84.8 right and
        // 23.4 down and measures about 151.6 by 34.2.
        healthMeter.SetDrawRect(new Rect(healthBG._drawArea.x + (healthBG._drawArea.width * 0.334f),
            healthBG._drawArea.y + (healthBG._drawArea.height * 0.3f),
            healthBG._drawArea.width * 0.597f, healthBG._drawArea.height * 0.439f), true);

        maxWidth = healthMeter._drawArea.width;
    }

    /***** Public methods *****/

    public void Init()
    {
        startPoint = GameObject.Find("SpawnPointStart").transform.position.x;
        // Every third level ends in a boss fight: a selected index of 2, 5 or 8 makes index plus
        // one a multiple of 3, so the boss trigger marks the end instead.
        if ((LevelManager.GetInstance().GetSelectedLevel() + 1) % 3 == 0)
            endPoint = GameObject.Find("BossFightTrigger").transform.position.x;
        else
            endPoint = GameObject.Find("LevelEndTrigger").transform.position.x;

        tracker = (Image)ScriptableObject.CreateInstance("Image");
        tracker.Init(new Rect(368, 710, 32, 32), "Textures/UI/pointer", false);
        // In the Init rects the 32-wide pointer starts 16 left of the track, which centres it on
        // the track's start.
        trackStart = tracker._drawArea.x;

        levelTrackerBG = (Image)ScriptableObject.CreateInstance("Image");
        levelTrackerBG.Init(new Rect(384, 720, 256, 40), "Textures/UI/track", false);

        impactImage = (Image)ScriptableObject.CreateInstance("Image");
        impactImage.Init(new Rect(0, 0, 1024, 768), "Textures/FX/impact_FX", false);

        inputController = PlayerManager.GetInstance().playerObject.GetComponent<InputController>();
    }

    /***** Monobehaviour methods *****/

    void Update()
    {
        if (!GameManager.GetInstance().isLevelLoaded)
            return;

        if (PlayerManager.GetInstance() != null)
        {
            // With maxHealth 100 and playerHealth 25, the UV window starts at 0.75 and is 0.25
            // wide, and the meter shrinks to a quarter of maxWidth.
            float percentageHealth = PlayerManager.GetInstance().playerHealth / maxHealth;

            healthBarUV.x = 1f - percentageHealth;
            healthBarUV.width = percentageHealth;

            healthMeter._drawArea.width = (maxWidth - (healthBarUV.x * maxWidth));

            if (showImpact)
            {
                // The delay is checked before it grows, so the flash ends on the first frame after
                // the delay reaches impactFadeTime, which is 2 seconds here.
                if (impactFadeDelay >= impactFadeTime)
                {
                    showImpact = false;
                    impactFadeDelay = 0;
                }

                impactFadeDelay += Time.deltaTime;
            }

            // The tracker stops following once the level end is reached, which matches OnGUI
            // hiding it from then on.
            if (PlayerManager.GetInstance().playerObject != null && !GameManager.GetInstance().isReachedLevelEnd)
            {
                // Progress is the player's share of the start-to-end span times the track width:
                // with start 0, end 200 and the player at 50 the share is a quarter, so a 256-wide
                // track puts the tracker 64 past trackStart. A player past the end or behind the
                // start puts it beyond the track.
                float playerPosX = trackStart + ((PlayerManager.GetInstance().playerObject.transform.position.x - startPoint) / (endPoint - startPoint)) * levelTrackerBG._drawArea.width;
                tracker.SetPosition(playerPosX, tracker._drawArea.y, true);
            }
        }
    }

    void OnGUI()
    {
        if (!GameManager.GetInstance().isLevelLoaded)
            return;

        if (GameManager.GetInstance().GetGameState() == GameManager.GameState.IN_GAME)
        {
            if (inputController.ShowControls)
            {
                healthBG.DrawGUI();
                healthMeter.DrawGUI(healthBarUV);
                pauseBtn.DrawButton();

                coinHudBG.DrawGUI();
                scoreHudBG.DrawGUI();

                if (!GameManager.GetInstance().isReachedLevelEnd)
                {
                    levelTrackerBG.DrawGUI();
                    tracker.DrawGUI();
                }

                // The counters show only while some weapon is active. The small style is shared,
                // so its colour is set before each label: black for dynamite, white for ammo.
                if (WeaponManager.GetInstance().GetActiveWeaponType() != WeaponType.None)
                {
                    grenadeCountBG.DrawGUI();
                    smallFontStyle.normal.textColor = Color.black;
                    Rect grenadeLabelRect = new Rect(grenadeCountBG._drawArea);
                    // The dynamite count is nudged 3 to the right within its box.
                    grenadeLabelRect.x += 3;
                    GUI.Label(grenadeLabelRect, WeaponManager.GetInstance().dynamiteCount.ToString(), smallFontStyle);

                    ammoCountBG.DrawGUI();
                    smallFontStyle.normal.textColor = Color.white;
                    GUI.Label(ammoCountBG._drawArea, WeaponManager.GetInstance().GetActiveWeapon().ammunition.ToString(), smallFontStyle);
                }

                GUI.Label(coinHudBG._drawArea, PlayerManager.GetInstance().levelCoins.ToString(), coinFontStyle);
                GUI.Label(scoreHudBG._drawArea, "SCORE :" + PlayerManager.GetInstance().levelScore.ToString(), coinFontStyle);

                if (showImpact)
                {
                    // Alpha is 1 minus the delay, so the flash is fully faded one second in,
                    // though it keeps being drawn until the delay check clears it.
                    impactImage.SetAlpha(1 - impactFadeDelay);
                    impactImage.DrawGUI();
                }
            }
        }
    }

    public void ShowImpact()
    {
        impactFadeDelay = 0;
        showImpact = true;
    }

    /***** Custom methods *****/

    void PauseCallback()
    {
        GameManager.GetInstance().SetGameState(GameManager.GameState.PAUSE);
    }

    /// <summary>
    /// Scales a rect laid out for a 1024 by 768 screen to the current one; x 512 on a 1280-wide
    /// screen becomes 640, and height 768 on a 720-tall screen becomes 720.
    /// </summary>
    Rect ConvertAccToScreenRes(Rect rect)
    {
        rect.x = Screen.width * (rect.x / 1024f);
        rect.y = Screen.height * (rect.y / 768f);
        rect.width = Screen.width * (rect.width / 1024f);
        rect.height = Screen.height * (rect.height / 768f);
        return rect;
    }
}

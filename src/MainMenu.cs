/*
 * Runs the main menu by reading GameManager.clickedButton and changing game state, opening links,
 * or spawning the settings screen. Once the intro button animation finishes, its object is
 * destroyed and the open-menu buttons appear. The menu button then plays their animation forward
 * or in reverse in turn. Meanwhile ToggleAnimations keeps rescheduling itself to swap the two
 * characters' idle clips every 3 to 5 seconds. It stops when Play or character select cancels it.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{
	private Transform jai;
	private Transform veeru;
	private Transform menuButtonAnimObj, menuButtonOpenAnimObj;
	/// <summary>
	/// True means the next menu click closes the buttons by playing their animation backwards.
	/// </summary>
	private bool playRevAnimation;
	private GameObject settingsScreen;
	
	void Awake()
	{
		jai = transform.root.FindChild("Player_Jai");
		veeru = transform.root.FindChild("Player_Veeru");
		
		menuButtonAnimObj = transform.root.FindChild("menuButton");
		menuButtonOpenAnimObj = transform.root.FindChild("menuButtonsOpen");
		
		playRevAnimation = false;
	}
	
	// Each time the menu shows, the idle swap starts again (leaving the menu cancels it).
	void OnEnable()
	{
		CancelInvoke("ToggleAnimations");
		// The integer Random.Range excludes its upper bound, so the delay is 3, 4 or 5 seconds.
		Invoke("ToggleAnimations", Random.Range(3, 6));
	}
	
	// Use this for initialization
	void Start () 
	{
		// Kept hidden until the intro animation ends in Update.
		menuButtonOpenAnimObj.gameObject.SetActiveRecursively(false);
		
		settingsScreen = Resources.Load("Prefabs/UI/Settings") as GameObject;
		
		// Starts a timed analytics event for time spent on the menus.
		FlurryAndroid.logEvent("Time spent on menus", true);
		
		if(AdManger.GetInstance() != null)
		{
			AdManger.GetInstance().ShowInterstitialAds();
		}
	}
	
	void Update()
	{
		if(menuButtonAnimObj != null)
		{
			// Once the intro has played, its object is destroyed and swapped for the open-menu
			// buttons; after that menuButtonAnimObj is null and this never runs again.
			if(menuButtonAnimObj.GetChild(0).animation["MainMenu_01_Buttons"].normalizedTime >= 1.0f)
			{
				Destroy(menuButtonAnimObj.gameObject);
				menuButtonOpenAnimObj.gameObject.SetActiveRecursively(true);
			}
		}
		
		// Clicks that arrive while the buttons are animating are dropped, so a half-open menu
		// can't launch anything.
		if(GameManager.clickedButton != string.Empty && 
			menuButtonOpenAnimObj.GetChild(0).animation.IsPlaying("MainMenu_01_ButtonsOpen"))
		{
			GameManager.clickedButton = string.Empty;
			return;
		}
		
		switch(GameManager.clickedButton)
		{
			case "MainMenu_Play":
				CancelInvoke("ToggleAnimations");
				PlayCallback();
				GameManager.clickedButton = string.Empty;
				break;
				
			case "Mainmenu_menu":
				GameManager.clickedButton = string.Empty;
				Transform openButtons = menuButtonOpenAnimObj.GetChild(0);
				if(!playRevAnimation)
				{
					openButtons.animation["MainMenu_01_ButtonsOpen"].time = 0;
					openButtons.animation["MainMenu_01_ButtonsOpen"].speed = 1;
					openButtons.animation.Play("MainMenu_01_ButtonsOpen");
				}
				else
				{
					// Reverse play starts from the clip's end with speed -1, which runs the
					// opening animation backwards.
					openButtons.animation["MainMenu_01_ButtonsOpen"].time = openButtons.animation["MainMenu_01_ButtonsOpen"].length;
					openButtons.animation["MainMenu_01_ButtonsOpen"].speed = -1;
					openButtons.animation.Play("MainMenu_01_ButtonsOpen");
				}
				playRevAnimation = !playRevAnimation;
				GameManager.clickedButton = string.Empty;
				break;
				
			case "Mainmenu_charselect":
				CancelInvoke("ToggleAnimations");
				GameManager.GetInstance().SetGameState(GameManager.GameState.CHAR_SELECT);
				GameManager.clickedButton = string.Empty;
				break;
			
			case "Mainmenu_credits":
				GameManager.clickedButton = string.Empty;
				GameManager.GetInstance().SetGameState(GameManager.GameState.CREDITS);
				break;
				
			case "Mainmenu_store":
				GameManager.clickedButton = string.Empty;
				GameManager.GetInstance().SetGameState(GameManager.GameState.STORE);
				break;
				
			case "Mainmenu_settings":
				// The settings screen is placed at z = -5 in front of the camera and uses the
				// camera's rotation.
				Vector3 pos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -5);
				Instantiate(settingsScreen, pos, Camera.main.transform.rotation);
				GameManager.clickedButton = string.Empty;
				break;
				
			case "Mainmenu_achievements":
				GameManager.GetInstance().SetGameState(GameManager.GameState.ACHIEVEMENTS);
				GameManager.clickedButton = string.Empty;
				break;
				
			case "Mainmenu_leaderboard":
				GameManager.GetInstance().SetGameState(GameManager.GameState.LEADERBOARD);
				GameManager.clickedButton = string.Empty;
				break;
				
			case "Mainmenu_facebook":
				GameManager.clickedButton = string.Empty;
				
				WebLogin.fbLogin.ShowDialog();
				break;
				
			case "Mainmenu_twitter":
				// Opens a share link with the message URL-escaped into its text parameter.
				Application.OpenURL("https://twitter.com/intent/tweet?source=webclient&text=" + 
										WWW.EscapeURL("Jai & Veeru are out in Rampur to avenge Thakur's Loss against Gabbar.\nCome & join them in this epic battle"));
				GameManager.clickedButton = string.Empty;
				break;
				
			case "Mainmenu_moregames":
				Application.OpenURL("http://www.studio.example/");
				GameManager.clickedButton = string.Empty;
				break;
		}
	}

	/// <summary>
	/// Each character swaps to its other clip only if it is playing one of its two known clips;
	/// otherwise it is left as is. It always reschedules itself.
	/// </summary>
	private void ToggleAnimations()
	{
		if(jai.GetChild(0).animation.IsPlaying("Jai_UI"))
		{
			jai.GetChild(0).animation.CrossFade("Jai_Main_menu_Idle_B");
		}
		else if(jai.GetChild(0).animation.IsPlaying("Jai_Main_menu_Idle_B"))
		{
			jai.GetChild(0).animation.CrossFade("Jai_UI");
		}
		
		if(veeru.GetChild(0).animation.IsPlaying("Veeru_UI"))
		{
			veeru.GetChild(0).animation.CrossFade("Veerui_Main_menu_Idle_A");
		}
		else if(veeru.GetChild(0).animation.IsPlaying("Veerui_Main_menu_Idle_A"))
		{
			veeru.GetChild(0).animation.CrossFade("Veeru_UI");
		}
		
		Invoke("ToggleAnimations", Random.Range(3, 6));
	}
	
	private void PlayCallback()
	{
		GameManager.GetInstance().SetGameState(GameManager.GameState.LEVEL_SELECTION);
	}
}

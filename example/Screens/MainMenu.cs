using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The main menu (MAIN_MENU): MainMenu on the root finds Player_Jai, Player_Veeru, menuButton
		// (the intro, which plays for a second and is then swapped for menuButtonsOpen) and
		// menuButtonsOpen, whose first child plays MainMenu_01_ButtonsOpen forward to open the menu
		// and backward to close it. The menu's tutorial panel shows over it until its ok button.
		static void BuildMainMenu()
		{
			GameObject root = Obj(null, "MainMenu", typeof(MainMenu));

			// Both idles loop; MainMenu swaps them every few seconds.
			Model(Obj(root.transform, "Player_Jai", -5f, -1f).transform, "Jai", 0f, 0f, 2f, "Jai_UI", "Jai_Main_menu_Idle_B")["Jai_Main_menu_Idle_B"].wrapMode = WrapMode.Loop;
			Model(Obj(root.transform, "Player_Veeru", -2.5f, -1f).transform, "Veeru", 0f, 0f, 2f, "Veeru_UI", "Veerui_Main_menu_Idle_A")["Veerui_Main_menu_Idle_A"].wrapMode = WrapMode.Loop;

			GameObject intro = Obj(Obj(root.transform, "menuButton", 6.5f, -3.5f).transform, "Buttons");
			Animation introClip = Clips(intro, 1f, "MainMenu_01_Buttons");
			introClip.clip = introClip.GetClip("MainMenu_01_Buttons");

			GameObject open = Obj(Obj(root.transform, "menuButtonsOpen", 6.5f, -3.5f).transform, "Buttons");
			Clips(open, 0.5f, "MainMenu_01_ButtonsOpen");
			Button(open.transform, "menuBtn", "Mainmenu_menu", 0f, 0f);
			string[] items = { "charselect", "store", "achievements", "leaderboard", "settings", "credits", "twitter", "moregames" };
			for(int i = 0; i < items.Length; i++)
				Button(open.transform, items[i] + "Btn", "Mainmenu_" + items[i], 0f, 0.6f * (i + 1));

			Button(root.transform, "playBtn", "MainMenu_Play", 2.5f, -3.5f);
			Button(root.transform, "facebookBtn", "Mainmenu_facebook", -7.5f, 4.2f);
			// WebLogin hides one of the two when the pending gifts are known.
			Button(root.transform, "giftsBtn_None", "Mainmenu_gifts", -7.5f, 3.5f);
			Button(root.transform, "giftsBtn_New", "Mainmenu_gifts", -7.5f, 3.5f);

			BuildTutorial(root.transform, Application.isWebPlayer).transform.localPosition = new Vector3(0f, 0f, -1f);
		}
	}
}

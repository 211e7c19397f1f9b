using UnityEngine;

namespace Example
{
	// The screens of a level: the HUD (it draws itself), and the pause, level complete and game
	// over screens, which GameManager finds by name and shows by state. The three screens ride
	// on the camera, in front of the level, where its click ray meets their buttons first. A bonus
	// level adds its BonusHUD and has no restart buttons: it is played once a day.
	public static partial class Scenes
	{
		static void LevelScreens(Transform camera, bool bonus)
		{
			Obj(null, "HUD", typeof(HUD));
			if(bonus)
				Obj(null, "BonusHUD", typeof(BonusHUD));

			Transform pause = Screen3D(camera, "Pause");
			Button(pause, "resumeBtn", "Pause_Resume", 0f, 0.5f);
			if(!bonus)
				Button(pause, "restartBtn", "Pause_Restart", 0f, -0.5f);
			Button(pause, "menuBtn", "Pause_Menu", 0f, -1.5f);

			Transform complete = Screen3D(camera, "LevelComplete");
			Text(complete, "scoreText", "0", 1f, 1f);
			Text(complete, "coinsText", "0", 1f, 0f);
			Button(complete, "nextBtn", "LevelComplete_Next", 1.5f, -1.5f);
			if(!bonus)
				Button(complete, "restartBtn", "LevelComplete_Restart", -1.5f, -1.5f);

			Transform over = Screen3D(camera, "GameOver");
			if(!bonus)
				Button(over, "restartBtn", "GameOver_Restart", -1.5f, -1.5f);
			Button(over, "menuBtn", "GameOver_Menu", 1.5f, -1.5f);
		}

		static Transform Screen3D(Transform camera, string name)
		{
			Transform screen = Picture(camera, name).transform;
			screen.localPosition = new Vector3(0f, 0f, 5f);
			return screen;
		}
	}
}

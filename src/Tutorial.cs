/*
 * Runs a three-page tutorial panel driven by the shared GameManager.clickedButton string. Each
 * frame it checks for left, right or ok and resets the string to empty, so one click acts only
 * once. The ShowScreen methods choose which pages and buttons are active and record currentScreen,
 * which decides where the arrows lead. Outside the main menu the panel is kept centred on the
 * camera's x every frame.
 */
using UnityEngine;

using Utils;

public class Tutorial : MonoBehaviour
{
	public Transform screen1;
	public Transform screen2;
	public Transform screen3;

	Transform leftBtn;
	Transform rightBtn;
	Transform okBtn;

	int currentScreen = 1;

	// Use this for initialization
	void Start ()
	{
		// The buttons are siblings found by name among the parent's children. They must be found
		// before ShowScreen1 uses them.
		okBtn = transform.parent.FindChild ("okBtn");
		leftBtn = transform.parent.FindChild ("leftBtn");
		rightBtn = transform.parent.FindChild ("rightBtn");
		ShowScreen1 ();

		if (GameManager.GetInstance ().GetGameState () != GameManager.GameState.MAIN_MENU) {
			transform.parent.position = new Vector3 (Camera.main.transform.position.x, 2.346764f, -4.77f);
		}
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if (GameManager.GetInstance ().GetGameState () != GameManager.GameState.MAIN_MENU) {
			transform.parent.position = new Vector3 (Camera.main.transform.position.x, 2.346764f, -4.77f);
		}
		if (GameManager.clickedButton == "leftBtn") {
			GameManager.clickedButton = string.Empty;
			// Left from page 2 goes to page 1, and from any other page it goes to page 2. Page 1
			// hides the left button, so this branch is not reached from page 1.
			if (currentScreen == 2)
				ShowScreen1 ();
			else
				ShowScreen2 ();
		} else if (GameManager.clickedButton == "rightBtn") {
			GameManager.clickedButton = string.Empty;
			if (currentScreen == 1)
				ShowScreen2 ();
			else
				ShowScreen3 ();
		}
		if (GameManager.clickedButton == "Tutorial_ok") {
			GameManager.clickedButton = string.Empty;
			if (GameManager.GetInstance ().GetGameState () == GameManager.GameState.MAIN_MENU) {
				// In the main menu the panel is simply removed. In game, ok marks the tutorial
				// done, hides the controls and runs the game at 0.3 speed until ResetTimeScale.
				Destroy (transform.parent.gameObject);
			} else {
				GameManager.GetInstance ().SetGameState (GameManager.GameState.IN_GAME);
				PlayerPrefManager.SetInt ("isTutorialComplete", 1);
				transform.parent.gameObject.SetActiveRecursively (false);
				Time.timeScale = 0.3f;
				Invoke ("ResetTimeScale", 1.0f);
				PlayerManager.GetInstance ().playerObject.GetComponent<InputController> ().ShowControls = false;
			}
		}
	}

	/// <summary>
	/// Invoke counts scaled time, so the one-second delay lasts about 3.3 real seconds at 0.3
	/// speed.
	/// </summary>
	void ResetTimeScale ()
	{
		Time.timeScale = 1f;
		PlayerManager.GetInstance ().playerObject.GetComponent<InputController> ().ShowControls = true;
	}
	
	void ShowScreen1 ()
	{
		leftBtn.gameObject.SetActiveRecursively (false);
		screen2.gameObject.SetActiveRecursively (false);
		okBtn.gameObject.SetActiveRecursively (false);
		rightBtn.gameObject.SetActiveRecursively (true);
		screen1.gameObject.SetActiveRecursively (true);
		currentScreen = 1;
	}
	
	void ShowScreen2 ()
	{
		leftBtn.gameObject.SetActiveRecursively (true);
		screen2.gameObject.SetActiveRecursively (true);
		screen3.gameObject.SetActiveRecursively (false);
		okBtn.gameObject.SetActiveRecursively (false);
		rightBtn.gameObject.SetActiveRecursively (true);
		screen1.gameObject.SetActiveRecursively (false);
		currentScreen = 2;
	}
	
	void ShowScreen3 ()
	{
		leftBtn.gameObject.SetActiveRecursively (true);
		screen3.gameObject.SetActiveRecursively (true);
		okBtn.gameObject.SetActiveRecursively (true);
		rightBtn.gameObject.SetActiveRecursively (false);
		screen2.gameObject.SetActiveRecursively (false);
		currentScreen = 3;
	}

}

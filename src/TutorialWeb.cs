/*
 * Two-page tutorial panel that reads and clears GameManager.clickedButton each frame. Left acts
 * only on page 2 and right only on page 1, and page 2 shows the ok button. Ok either removes the
 * panel in the main menu or finishes the tutorial in game, slowing time to 0.3 until
 * ResetTimeScale restores the speed and the controls.
 */
using UnityEngine;

using Utils;

public class TutorialWeb : MonoBehaviour
{
	public Transform screen1;
	public Transform screen2;

	Transform leftBtn;
	Transform rightBtn;
	Transform okBtn;

	int currentScreen = 1;

	// Use this for initialization
	void Start ()
	{
		okBtn = transform.parent.FindChild ("okBtn");
		leftBtn = transform.parent.FindChild ("leftBtn");
		rightBtn = transform.parent.FindChild ("rightBtn");
		ShowScreen1 ();

		// Outside the main menu the panel is placed at the camera's x with fixed y and z. Update
		// repeats this every frame so the panel follows the camera.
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
			if (currentScreen == 2)
				ShowScreen1 ();
		} else if (GameManager.clickedButton == "rightBtn") {
			GameManager.clickedButton = string.Empty;
			if (currentScreen == 1)
				ShowScreen2 ();
		}
		if (GameManager.clickedButton == "Tutorial_ok") {
			GameManager.clickedButton = string.Empty;
			if (GameManager.GetInstance ().GetGameState () == GameManager.GameState.MAIN_MENU) {
				Destroy (transform.parent.gameObject);
			} else {
				GameManager.GetInstance ().SetGameState (GameManager.GameState.IN_GAME);
				PlayerPrefManager.SetInt ("isTutorialComplete", 1);
				transform.parent.gameObject.SetActiveRecursively (false);
				Time.timeScale = 0.3f;
				// ResetTimeScale runs after one second of scaled time, which is about 3.3 real
				// seconds at 0.3 speed.
				Invoke ("ResetTimeScale", 1.0f);
				PlayerManager.GetInstance ().playerObject.GetComponent<InputController> ().ShowControls = false;
			}
		}
	}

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
		// Page 2 is the last page, so it swaps the right arrow for the ok button.
		okBtn.gameObject.SetActiveRecursively (true);
		rightBtn.gameObject.SetActiveRecursively (false);
		screen1.gameObject.SetActiveRecursively (false);
		currentScreen = 2;
	}
}

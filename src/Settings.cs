/*
 * Settings popup with paired on and off buttons for music and sound effects. Each frame it handles
 * the shared clicked-button name, flips the matching mute setting and re-shows whichever button
 * matches the new state; Back destroys the popup.
 */
using UnityEngine;

public class Settings : MonoBehaviour {

	Transform music_on_Btn;
	Transform music_off_Btn;

	Transform sfx_on_Btn;
	Transform sfx_off_Btn;
	
	// Use this for initialization
	void Start () {
		
		music_on_Btn = transform.FindChild("musicBtn_on");
		music_off_Btn = transform.FindChild("musicBtn_off");
		
		sfx_on_Btn = transform.FindChild("sfxBtn_on");
		sfx_off_Btn = transform.FindChild("sfxBtn_off");

		// The child lookups above must come first, as ToggleButtons shows or hides those buttons.
		ToggleButtons();
		
	}
	
	// Update is called once per frame
	void Update () {
	
		switch (GameManager.clickedButton) {
		case "Back":
			Destroy (this.gameObject);
			GameManager.clickedButton = string.Empty;
			break;

		// The off button is the one shown while muted, so pressing it passes false, and afterwards
		// the on button appears.
		case "Settings_musicOff":
			SoundManager._instance.IsMuteEnabled(false);
			ToggleButtons();
			GameManager.clickedButton = string.Empty;
			break;

		case "Settings_musicOn":
			SoundManager._instance.IsMuteEnabled(true);
			ToggleButtons();
			GameManager.clickedButton = string.Empty;
			break;

		case "Settings_sfxOff":
			SoundHandler._instance.IsMuteEnabled(false);
			ToggleButtons();
			GameManager.clickedButton = string.Empty;
			break;
			
		case "Settings_sfxOn":
			SoundHandler._instance.IsMuteEnabled(true);
			ToggleButtons();
			GameManager.clickedButton = string.Empty;
			break;
		}
	
	}
	
	/// <summary>
	/// Muted shows the off button and hides the on one; music reads one manager and effects
	/// another, so the two pairs change independently.
	/// </summary>
	void ToggleButtons(){
		
		if(SoundManager._instance.isMute)
		{
			music_on_Btn.gameObject.SetActiveRecursively(false);
			music_off_Btn.gameObject.SetActiveRecursively(true);
		}
		else
		{
			music_on_Btn.gameObject.SetActiveRecursively(true);
			music_off_Btn.gameObject.SetActiveRecursively(false);
		}
			

		
		if(SoundHandler._instance.isMute){
			sfx_on_Btn.gameObject.SetActiveRecursively(false);
			sfx_off_Btn.gameObject.SetActiveRecursively(true);
		}
		else{
			sfx_on_Btn.gameObject.SetActiveRecursively(true);
			sfx_off_Btn.gameObject.SetActiveRecursively(false);
		}
	}

}

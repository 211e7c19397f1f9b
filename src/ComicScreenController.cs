/*
 * Plays the comic clip and pauses it at each frame listed in freezeFrames, showing the Next and
 * Skip buttons. Clicks arrive through the static GameManager.clickedButton, which is cleared once
 * handled. After the last panel, reaching the clip's final frame sets comicFinishedPlaying.
 */
using UnityEngine;

public class ComicScreenController : MonoBehaviour {
	
	public int[] freezeFrames;
	
	private int currentPanel = 0;
	
	public GameObject nextButton;
	public GameObject skipButton;
	
	private int animationLength;
	
	// Use this for initialization
	void Start () {
		GameManager.GetInstance().comicFinishedPlaying = false;
		animationLength = (int)(animation["Take001"].length * animation["Take001"].clip.frameRate);
		nextButton.SetActive(false);
		skipButton.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (GameManager.clickedButton == "NextPanel") {
			GameManager.clickedButton = string.Empty;
			ResumePlaying();
		} else if (GameManager.clickedButton == "SkipComic") {
			GameManager.clickedButton = string.Empty;
			GameManager.GetInstance().comicFinishedPlaying = true;
		}
		
		CheckFrame();
	}
	
	void CheckFrame()
	{
		int currentFrame = (int)(animation["Take001"].time * animation["Take001"].clip.frameRate);
		
		if (currentPanel < freezeFrames.Length)
		{
			// Fires once the frame passes the freeze frame, then advances currentPanel so the same
			// point is not hit again. With freezeFrames {30, 80}, the pause comes on the first
			// checked frame above 30.
			if (currentFrame > GetFreezeFrame())
			{
				currentPanel++;
				animation["Take001"].speed = 0;
				nextButton.SetActive(true);
				skipButton.SetActive(true);
			}
		}
		else
		{
			if (currentFrame >= animationLength - 1)
			{
				GameManager.GetInstance().comicFinishedPlaying = true;
			}
		}
	}
	
	int GetFreezeFrame()
	{
		return freezeFrames[currentPanel];
	}
	
	void ResumePlaying()
	{
		nextButton.SetActive(false);
		skipButton.SetActive(false);
		
		animation["Take001"].speed = 1;
	}

}

/*
 * Fades a black full-screen image to opaque and then automatically back to clear. Each phase moves
 * alpha by deltaTime / 2 per frame, so it lasts about two seconds. isFadeInDone lets callers act
 * at full black and isFadeOutDone marks the end. Init must run first, then Update every frame and
 * Draw during GUI drawing.
 */
using UnityEngine;

public class FullScreenFadeImage {

	public bool isFadeInDone = false;
	public bool isFadeOutDone = false;
	enum Effect {FADE_IN,FADE_OUT,NONE}
	
	Effect fadeEffect = Effect.NONE;
	
	Image fadeImg;
	
	public void Init()
	{
		// Image is created by type name through ScriptableObject.CreateInstance.
		fadeImg = (Image)ScriptableObject.CreateInstance("Image");
		fadeImg.Init(new Rect(0,0, 1024,768), "Textures/fadeImage");
		fadeImg.SetColor(Color.black);
		fadeImg.SetAlpha(0f);
	}
	
	public void Update()
	{
		switch(fadeEffect)
		{
		case Effect.FADE_IN :
			fadeImg.SetColor(0,0,0,fadeImg.GetAlpha() + Time.deltaTime/2f);
			// Crossing 1 clamps alpha and starts the fade-out without any further call.
			if(fadeImg.GetAlpha() >= 1.0f)
			{
				fadeImg.SetAlpha(1.0f);
				fadeEffect = Effect.FADE_OUT;
				isFadeInDone = true;
			}
			break;
		case Effect.FADE_OUT :
			fadeImg.SetColor(0,0,0,fadeImg.GetAlpha() - Time.deltaTime/2f);
			if(fadeImg.GetAlpha() <= 0f)
			{
				fadeImg.SetAlpha(0f);
				fadeEffect = Effect.NONE;
				isFadeOutDone = true;
			}
			break;
		case Effect.NONE:
			break;
		}		
	}
	
	public void Draw()
	{
		fadeImg.DrawGUI();
	}
	
	/// <summary>
	/// Restarts from transparent even mid-fade and clears both flags.
	/// </summary>
	public void PlayEffect()
	{
		fadeEffect = Effect.FADE_IN;
		isFadeInDone = false;
		isFadeOutDone = false;
		fadeImg.SetColor(Color.black);
		fadeImg.SetAlpha(0);
	}
}

/*
 * Switches a menu character between idle clips, chosen by the object's name. Idle1 runs until its
 * normalized time reaches 3, which is three clip lengths. It then goes to Idle2, and after one
 * full play of Idle2 it returns to Idle1. Jai enters Idle2 with Play, while Veeru cross-fades into
 * it.
 */
using UnityEngine;

public class MainMenuPlayerAnimator : MonoBehaviour 
{
	private string currentAnimation = string.Empty;
	private int previousVariation;
	
	// Use this for initialization
	void Start ()
	{
		if(gameObject.name == "UI_Jai")
		{
			currentAnimation = "UI_Jai_Idle1";
		}
		else
		{
			currentAnimation = "UI_Veeru_Idle1";
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(gameObject.name == "UI_Jai")
		{
			if(currentAnimation == "UI_Jai_Idle1")
			{
				if(animation["UI_Jai_Idle1"].normalizedTime >= 3 && previousVariation == 0)
				{
					currentAnimation = "UI_Jai_Idle2";
					animation.Play(currentAnimation);
				}
			}
			else if(currentAnimation == "UI_Jai_Idle2" || currentAnimation == "UI_Jai_IdleVariation2")
			{
				if(animation[currentAnimation].normalizedTime >= 1)
				{
					currentAnimation = "UI_Jai_Idle1";
					animation.Play(currentAnimation);
				}
			}
		}
		else
		{
			if(currentAnimation == "UI_Veeru_Idle1")
			{
				if(animation["UI_Veeru_Idle1"].normalizedTime >= 3 && previousVariation == 0)
				{
					currentAnimation = "UI_Veeru_Idle2";
					animation.CrossFade(currentAnimation);
				}
			}
			else if(currentAnimation == "UI_Veeru_Idle2" || currentAnimation == "UI_Veeru_CapVariation")
			{
				if(animation[currentAnimation].normalizedTime >= 1)
				{
					currentAnimation = "UI_Veeru_Idle1";
					animation.Play(currentAnimation);
				}
			}
		}
	}
}

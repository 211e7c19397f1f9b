using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// Character selection (CHAR_SELECT): CharacterSelection on a child finds the two heroes and
		// the arrows beside it; UI_Jai and UI_Veeru play their idles with MainMenuPlayerAnimator.
		static void BuildCharacterSelection()
		{
			GameObject root = Obj(null, "CharacterSelection");
			Model(root.transform, "UI_Jai", 0f, -0.5f, 2f, "UI_Jai_Idle1", "UI_Jai_Idle2", "UI_Jai_IdleVariation2").gameObject.AddComponent<MainMenuPlayerAnimator>();
			Model(root.transform, "UI_Veeru", 0f, -0.5f, 2f, "UI_Veeru_Idle1", "UI_Veeru_Idle2", "UI_Veeru_CapVariation").gameObject.AddComponent<MainMenuPlayerAnimator>();
			Button(root.transform, "leftArrow", "CS_Left", -3f, 0f);
			Button(root.transform, "rightArrow", "CS_Right", 3f, 0f);
			Button(root.transform, "selectBtn", "CS_Select", 0f, -4f);
			Button(root.transform, "backBtn", "Back", -7.5f, 4.2f);
			Obj(root.transform, "Selector", typeof(CharacterSelection));
		}
	}
}

/*
 * Builds the credits screen: a Credits script wired to an empty names label inside a raised
 * container, and a close button.
 */
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// Credits (CREDITS): Credits writes the names into nameText inside container.
		static void BuildCredits()
		{
			// GameManager finds this screen by the root's name "Credits", so renaming it stops the
			// CREDITS state from showing or hiding it.
			GameObject root = Obj(null, "Credits", typeof(Credits));
			GameObject container = Obj(root.transform, "Container", 0f, 3f);
			Credits credits = root.GetComponent<Credits>();
			credits.container = container.transform;
			credits.nameText = Text(container.transform, "names", string.Empty);
			Button(root.transform, "closeBtn", "Close_Credits", 7.5f, 4.2f);
		}
	}
}

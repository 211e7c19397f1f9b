using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// Credits (CREDITS): Credits writes the names into nameText inside container.
		public static GameObject BuildCredits()
		{
			GameObject root = Obj(null, "Credits", typeof(Credits));
			Picture(root.transform, "credits_bg");
			GameObject container = Obj(root.transform, "Container", 0f, 3f);
			Credits credits = root.GetComponent<Credits>();
			credits.container = container.transform;
			credits.nameText = Text(container.transform, "names", string.Empty);
			Button(root.transform, "closeBtn", "Close_Credits", 7.5f, 4.2f);
			return root;
		}
	}
}

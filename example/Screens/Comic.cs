using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// A level's comic: ComicScreenController plays Take001 (10 s at 30 frames a second), stops
		// past each freeze frame and shows the next and skip buttons.
		public static GameObject BuildComic()
		{
			GameObject root = Obj(null, "Comic", typeof(ComicScreenController));
			root.transform.localPosition = new Vector3(0f, 0f, -2f);
			Animation anim = Clips(root, 10f, "Take001");
			anim.clip = anim.GetClip("Take001");
			ComicScreenController comic = root.GetComponent<ComicScreenController>();
			comic.freezeFrames = new[] { 60, 150, 240 };
			comic.nextButton = Button(root.transform, "nextBtn", "NextPanel", 7f, -4f).gameObject;
			comic.skipButton = Button(root.transform, "skipBtn", "SkipComic", 7.5f, 4.2f).gameObject;
			return root;
		}
	}
}

using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// A tutorial panel: Tutorial (three pages) or, in the web build, TutorialWeb (two pages) on
		// the "Pages" child finds okBtn, leftBtn and rightBtn beside it.
		public static GameObject BuildTutorial(Transform parent, bool web)
		{
			GameObject panel = Obj(parent, "TutorialPanel");
			GameObject pages = Obj(panel.transform, "Pages", web ? typeof(TutorialWeb) : typeof(Tutorial));
			Transform page1 = Picture(pages.transform, "tutorial_page1").transform;
			// Only the first page shows at the start.
			Transform page2 = Picture(pages.transform, "tutorial_page2").transform;
			page2.gameObject.SetActive(false);
			if(web)
			{
				TutorialWeb tutorial = pages.GetComponent<TutorialWeb>();
				tutorial.screen1 = page1;
				tutorial.screen2 = page2;
			}
			else
			{
				Tutorial tutorial = pages.GetComponent<Tutorial>();
				tutorial.screen1 = page1;
				tutorial.screen2 = page2;
				tutorial.screen3 = Picture(pages.transform, "tutorial_page3").transform;
				tutorial.screen3.gameObject.SetActive(false);
			}
			Button(panel.transform, "leftBtn", "leftBtn", -2f, -2.2f);
			Button(panel.transform, "okBtn", "Tutorial_ok", 0f, -2.2f);
			Button(panel.transform, "rightBtn", "rightBtn", 2f, -2.2f);
			return panel;
		}
	}
}

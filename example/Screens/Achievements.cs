using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// Achievements (ACHIEVEMENTS), filled by GameManager: List/Item0..19 with desc, percent and
		// the redeem button it names redeem_N; Back returns to the menu.
		static void BuildAchievements()
		{
			GameObject root = Obj(null, "Achievements");
			Transform list = Obj(root.transform, "List").transform;
			for(int i = 0; i < 20; i++)
			{
				Transform item = Obj(list, "Item" + i, i < 10 ? -4.2f : 4.2f, 3.6f - 0.8f * (i % 10)).transform;
				Text(item, "desc", string.Empty, -1.5f, 0f);
				Text(item, "percent", "0%", 1.5f, 0f);
				Button(item, "redeem", "redeem", 2.8f, 0f);
			}
			Button(root.transform, "backBtn", "Back", -7.5f, 4.2f);
		}
	}
}

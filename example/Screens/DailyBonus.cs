using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The daily bonus (DAILY_CLAIM): DailyBonus marks slot WebLogin.claimAmount (consecutive
		// days, 0..4) of "Days"; each slot's TextMesh holds its coins, which DailyBonus_Claim pays.
		static void BuildDailyBonus()
		{
			GameObject root = Obj(null, "DailyBonus", typeof(DailyBonus));
			DailyBonus bonus = root.GetComponent<DailyBonus>();
			bonus.activeTexture = Art("dailyBonus_today");
			bonus.claimContainer = Obj(root.transform, "Days").transform;
			for(int day = 0; day < 5; day++)
			{
				TextureComponent3D slot = Fixed(Picture(bonus.claimContainer, "day" + (day + 1), -6f + 3f * day, 1f));
				Text(slot.transform, "coins", (100 * (day + 1)).ToString(), 0f, -0.6f);
			}
			Button(root.transform, "claimBtn", "DailyBonus_Claim", 0f, -2.5f);
		}
	}
}

using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The coin shop (IN_APP): InAppScreen with the coin label, four coin packs
		// (InApp_Purchase1..4), the remove-ads offer (RemoveAds_Buy), hidden once ads are removed,
		// and Back.
		static void BuildInApp()
		{
			GameObject root = Obj(null, "InApp", typeof(InAppScreen));
			InAppScreen screen = root.GetComponent<InAppScreen>();
			screen.totalCoins = Text(root.transform, "coinsText", "0", 6f, 4.5f);
			for(int i = 1; i <= 4; i++)
				Button(root.transform, "coinPack" + i, "InApp_Purchase" + i, -6f + 3f * (i - 1), 1f);
			screen.removeAds = Picture(root.transform, "removeAdsOffer", 0f, -2.5f).gameObject;
			Button(screen.removeAds.transform, "removeAdsBuy", "RemoveAds_Buy", 0f, -0.8f);
			Button(root.transform, "backBtn", "Back", -7.5f, 4.3f);
		}
	}
}

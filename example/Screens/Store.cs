using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The store (STORE): "totalCoins" beside the child "List" that carries Store and its rows
		// Item0..Item4 (revolver, rifle, shotgun, SMG, dynamite). A weapon row has "price" and the
		// "buy" button (store_purchaseN, its label first); every row has ammo packs "Ammo1" and
		// "Ammo2" (buttons "N_1", "N_2") with "price" and "bulletsCount". Prices are the row texts.
		static void BuildStore()
		{
			GameObject root = Obj(null, "Store");
			GameObject coins = Picture(root.transform, "totalCoins", 6f, 4.5f).gameObject;
			Text(coins.transform, "coinsText", "0");
			Button(root.transform, "backBtn", "Store_Back", -7.5f, 4.3f);
			Button(root.transform, "getCoinsBtn", "store_InappScreen", 3f, 4.5f);

			GameObject list = Obj(root.transform, "List", typeof(Store));
			Store store = list.GetComponent<Store>();
			store.itemsCount = 5;
			store.scrollEndPos = 2f;
			int[] weaponPrices = { 0, 1000, 2000, 3000, 0 };
			int[,] packs = { { 25, 100, 50, 180 }, { 25, 150, 50, 280 }, { 25, 200, 50, 380 }, { 50, 250, 100, 450 }, { 3, 300, 6, 550 } };
			TextMesh[] ammoLabels = new TextMesh[5];
			for(int i = 0; i < 5; i++)
			{
				Transform item = Obj(list.transform, "Item" + i, 0f, 3.2f - 1.8f * i).transform;
				ammoLabels[i] = Text(item, "ammo", "0", -5f, 0f);
				if(weaponPrices[i] > 0)
				{
					Text(item, "price", weaponPrices[i].ToString(), -3f, 0f);
					ButtonComponent3D buy = Button(item, "buy", "store_purchase" + i, -1.5f, 0f);
					Text(buy.transform, "label", "BUY");
				}
				for(int p = 1; p <= 2; p++)
				{
					ButtonComponent3D pack = Button(item, "Ammo" + p, i + "_" + p, p * 2.5f - 0.5f, 0f);
					Text(pack.transform, "bulletsCount", packs[i, p * 2 - 2].ToString(), 0f, 0.3f);
					Text(pack.transform, "price", packs[i, p * 2 - 1].ToString(), 0f, -0.3f);
				}
			}
			store.revolver = ammoLabels[0];
			store.rifle = ammoLabels[1];
			store.shotgun = ammoLabels[2];
			store.smg = ammoLabels[3];
			store.dynamite = ammoLabels[4];
		}
	}
}

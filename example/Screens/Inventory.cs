using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The loadout (INVENTORY): "RemoveAds" beside the child "Loadout" that carries Inventory,
		// whose weapon panels hold AmmoText, the panelDisable cover and, for weapons bought in the
		// store, the panelLock cover.
		static void BuildInventory()
		{
			GameObject root = Obj(null, "Inventory");
			Button(root.transform, "RemoveAds", "Remove_ADS", 6.5f, 4.3f);
			GameObject loadout = Obj(root.transform, "Loadout", typeof(Inventory));
			Inventory inventory = loadout.GetComponent<Inventory>();
			inventory.revolverPanel = WeaponPanel(loadout.transform, "RevolverPanel", -6f, false);
			inventory.riflePanel = WeaponPanel(loadout.transform, "RiflePanel", -3f, true);
			inventory.shotgunPanel = WeaponPanel(loadout.transform, "ShotgunPanel", 0f, true);
			inventory.smgPanel = WeaponPanel(loadout.transform, "SMGPanel", 3f, true);
			inventory.dynamitePanel = Obj(loadout.transform, "DynamitePanel", 6f, 1f);
			Text(inventory.dynamitePanel.transform, "AmmoText", "0", 0f, -1f);
			Button(root.transform, "backBtn", "Back", -7.5f, 4.3f);
			Button(root.transform, "storeBtn", "store", -2f, -3.5f);
			Button(root.transform, "startBtn", "startGame", 2f, -3.5f);
		}

		static GameObject WeaponPanel(Transform parent, string name, float x, bool lockable)
		{
			GameObject panel = Picture(parent, name, x, 1f).gameObject;
			Text(panel.transform, "AmmoText", "0", 0f, -1f);
			Picture(panel.transform, "panelDisable");
			if(lockable)
				Picture(panel.transform, "panelLock");
			return panel;
		}
	}
}

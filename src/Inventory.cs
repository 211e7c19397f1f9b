/*
 * Prepares the loadout screen before a level and routes its buttons. On each enable it refreshes
 * unlock state, loads each unlocked weapon's saved ammunition into WeaponManager, and shows it on
 * that weapon's panel. It also lifts the panel's lock and disabled covers as the count allows,
 * then shows the dynamite count. Update acts on startGame, Back, store and Remove_ADS clicks only
 * while no popup is shown, and clears each click before acting.
 */
using UnityEngine;

public class Inventory : MonoBehaviour
{
    public GameObject revolverPanel;
    public GameObject riflePanel;
    public GameObject shotgunPanel;
    public GameObject smgPanel;
    public GameObject dynamitePanel;

    void OnEnable()
    {
        // Unlock flags must be refreshed before the panels below read them.
        WeaponManager.GetInstance().GetUnlockStatus();

        // Disable Ad image if ads are removed
        if (!AdManger.isAdsEnabled)
        {
            transform.parent.transform.Find("RemoveAds").gameObject.SetActive(false);
        }

        if (WeaponManager.GetInstance().revolver.unlocked)
        {
            // With no saved value this reads -1, which the check below treats like an empty count.
            WeaponManager.GetInstance().revolver.ammunition = PlayerPrefs.GetInt("ammoRevolver", -1);
           
            revolverPanel.transform.FindChild("AmmoText").GetComponent<TextMesh>().text = WeaponManager.GetInstance().revolver.ammunition.ToString();
            if (WeaponManager.GetInstance().revolver.ammunition>0)
            {
                revolverPanel.transform.FindChild("panelDisable").gameObject.SetActiveRecursively(false);
            }
           else
            {

                // An empty revolver is given 100 rounds through WeaponManager; its disabled cover
                // is removed in both branches.
                WeaponManager.GetInstance().SetAmmunition(WeaponManager.GetInstance().revolver,100);
                revolverPanel.transform.FindChild("panelDisable").gameObject.SetActiveRecursively(false);
            }

        }

        // The other weapons get no refill: their lock cover comes off once unlocked, but a zero
        // count leaves the disabled cover on.
        if (WeaponManager.GetInstance().rifle.unlocked)
        {
            riflePanel.transform.FindChild("panelLock").gameObject.SetActiveRecursively(false);
            WeaponManager.GetInstance().rifle.ammunition = Utils.PlayerPrefManager.GetInt("ammoRifle");

            riflePanel.transform.FindChild("AmmoText").GetComponent<TextMesh>().text = WeaponManager.GetInstance().rifle.ammunition.ToString();
            if (WeaponManager.GetInstance().rifle.ammunition > 0)
            {
                riflePanel.transform.FindChild("panelDisable").gameObject.SetActiveRecursively(false);
            }
        }

        if (WeaponManager.GetInstance().shotgun.unlocked)
        {
            shotgunPanel.transform.FindChild("panelLock").gameObject.SetActiveRecursively(false);
            WeaponManager.GetInstance().shotgun.ammunition = Utils.PlayerPrefManager.GetInt("ammoShotgun");

            shotgunPanel.transform.FindChild("AmmoText").GetComponent<TextMesh>().text = WeaponManager.GetInstance().shotgun.ammunition.ToString();
            if (WeaponManager.GetInstance().shotgun.ammunition > 0)
            {
                shotgunPanel.transform.FindChild("panelDisable").gameObject.SetActiveRecursively(false);
            }
        }

        if (WeaponManager.GetInstance().subMachineGun.unlocked)
        {
            smgPanel.transform.FindChild("panelLock").gameObject.SetActiveRecursively(false);
            WeaponManager.GetInstance().subMachineGun.ammunition = Utils.PlayerPrefManager.GetInt("ammoSMG");

            smgPanel.transform.FindChild("AmmoText").GetComponent<TextMesh>().text = WeaponManager.GetInstance().subMachineGun.ammunition.ToString();
            if (WeaponManager.GetInstance().subMachineGun.ammunition > 0)
            {
                smgPanel.transform.FindChild("panelDisable").gameObject.SetActiveRecursively(false);
            }
        }
        
        dynamitePanel.transform.FindChild("AmmoText").GetComponent<TextMesh>().text = WeaponManager.GetInstance().dynamiteCount.ToString();

    }

    void Update()
    {
        if (!GameManager.GetInstance().IsPopupShown())
        {
            if (GameManager.clickedButton == "startGame")
            {
                GameManager.clickedButton = string.Empty;
                // Weapons are committed to WeaponManager before the level load is requested; the
                // scene name comes from the zero-based index, so index 0 loads Level 1.
                WeaponManager.GetInstance().SetWeapons();
                GameManager.GetInstance().SetLevelToLoad("Level " + (LevelManager.GetInstance().GetSelectedLevel() + 1));
                // Ends the timed event for menu time as play begins.
                FlurryAndroid.endTimedEvent("Time spent on menus");

                if (AdManger.GetInstance() != null)
                {
                    AdManger.GetInstance().ShowAds();
                }
            }
            else if (GameManager.clickedButton == "Back")
            {
                GameManager.clickedButton = string.Empty;
                GameManager.GetInstance().SetGameState(GameManager.GameState.LEVEL_SELECTION);
            }
            else if (GameManager.clickedButton == "store")
            {
                GameManager.clickedButton = string.Empty;
                GameManager.GetInstance().SetGameState(GameManager.GameState.STORE);
            }
            else if (GameManager.clickedButton == "Remove_ADS")
            {
                GameManager.clickedButton = string.Empty;
                GameManager.GetInstance().SetGameState(GameManager.GameState.IN_APP);
            }
        }
    }
}

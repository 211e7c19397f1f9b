/*
 * Turns a pickup prefab into one of three collectable kinds on Start by hiding the child models of
 * the other kinds and tagging the parent object. The kind depends on the boss-fight flag, the
 * parity of the player's kill count and how many weapons are equipped. EnablePickUpParticles hides
 * the pickup, shows its collected effect and destroys the parent half a second later.
 */
using UnityEngine;

public class Collectables : MonoBehaviour
{
	private enum Type
	{
		AMMO,
		MEDI_KIT,
		COINS
	}
	
	public Transform pickup_particles;
	public Transform pickedup_particles;
	public int collectableCoins;
	public int collectableAmmo;
	public bool isBossFightHealthKit;

	private Vector3 targetPos;

	private void Awake ()
	{
	}

	private void Start ()
	{
		// The collected effect stays hidden until EnablePickUpParticles turns it on.
		pickedup_particles.gameObject.SetActiveRecursively (false);
		
		if (isBossFightHealthKit)
		{
			EnableCollectable(Type.MEDI_KIT);
		}
		else if (PlayerManager.GetInstance().GetKilledEnemies() % 2 == 0)
		{
			EnableCollectable(Type.COINS);
		}
		else
		{
			// Ammo is offered only when something beyond the first equipped slot exists, because
			// the ammo branch draws from slot 1 onward.
			if (WeaponManager.GetInstance().playerEquips.Count > 1)
			{
				// Unity's integer Random.Range excludes its maximum, so this picks AMMO (0) or
				// MEDI_KIT (1), never COINS.
				EnableCollectable((Type)Random.Range(0, 2));
			}
			else
			{
				EnableCollectable(Type.MEDI_KIT);
			}
		}
	}
	
	private void EnableCollectable(Type type)
	{
		switch(type)
		{
			case Type.COINS:
				transform.FindChild("Collectable_Bullets_Revolver").gameObject.SetActiveRecursively(false);
				transform.FindChild("Collectable_Bullets_Rifle").gameObject.SetActiveRecursively(false);
				transform.FindChild("Collectable_Bullets_Shotgun").gameObject.SetActiveRecursively(false);
				transform.FindChild("Collectable_Bullets_SMG").gameObject.SetActiveRecursively(false);		
				transform.FindChild("Collectable_Healthbag").gameObject.SetActiveRecursively(false);
				transform.parent.tag = "Coin";
			break;
			
			case Type.MEDI_KIT:
				transform.FindChild("Collectable_Bullets_Revolver").gameObject.SetActiveRecursively(false);
				transform.FindChild("Collectable_Bullets_Rifle").gameObject.SetActiveRecursively(false);
				transform.FindChild("Collectable_Bullets_Shotgun").gameObject.SetActiveRecursively(false);
				transform.FindChild("Collectable_Bullets_SMG").gameObject.SetActiveRecursively(false);		
				transform.FindChild("Collectable_Coins").gameObject.SetActiveRecursively(false);
				// Boss-fight kits keep the parent's existing tag.
				if(!isBossFightHealthKit)
				{
					transform.parent.tag = "HealthKit";
				}
			break;
			
			case Type.AMMO:
				transform.FindChild("Collectable_Coins").gameObject.SetActiveRecursively(false);
				transform.FindChild("Collectable_Healthbag").gameObject.SetActiveRecursively(false);
				// Picks a random equip from index 1 up, skipping slot 0. For example, with three
				// equips the index is 1 or 2.
				WeaponType randomWeaponType = WeaponManager.GetInstance().playerEquips[Random.Range(1, WeaponManager.GetInstance().playerEquips.Count)].weaponType;
				switch(randomWeaponType)
				{
					case WeaponType.Revolver:
					// None is shown and tagged as revolver ammo.
					case WeaponType.None:
						transform.FindChild("Collectable_Bullets_Rifle").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_Shotgun").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_SMG").gameObject.SetActiveRecursively(false);
						transform.parent.tag = "AmmoRevolver";
					break;
					
					case WeaponType.Rifle:
						transform.FindChild("Collectable_Bullets_Revolver").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_Shotgun").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_SMG").gameObject.SetActiveRecursively(false);
						transform.parent.tag = "AmmoRifle";
					break;
					
					case WeaponType.Shotgun:
						transform.FindChild("Collectable_Bullets_Revolver").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_Rifle").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_SMG").gameObject.SetActiveRecursively(false);
						transform.parent.tag = "AmmoShotgun";
					break;
					
					case WeaponType.SMG:
						transform.FindChild("Collectable_Bullets_Revolver").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_Shotgun").gameObject.SetActiveRecursively(false);
						transform.FindChild("Collectable_Bullets_Rifle").gameObject.SetActiveRecursively(false);
						transform.parent.tag = "AmmoSMG";
					break;
				}
				break;
			
		}
	}

	public void StartTransform()
	{
		// Scales the point (850, 744) on a 1024×768 layout to the current screen. It then converts
		// that point to world space with z zeroed and stores it in targetPos.
		float offsetX = Screen.width * 850 / 1024.0f;
		float offsetY = Screen.height * 744 / 768.0f;
		targetPos = Camera.main.ScreenToWorldPoint (new Vector3 (offsetX ,offsetY, 0));
		targetPos = new Vector3 (targetPos.x, targetPos.y, 0);
	}

	public void EnablePickUpParticles ()
	{
		gameObject.SetActiveRecursively(false);
		
		if (pickedup_particles != null)
		{
			pickedup_particles.gameObject.SetActiveRecursively(true);
		}
		
		// The parent, which carries the tag, is destroyed after 0.5 s, leaving time for the
		// particles to show.
		Destroy (transform.parent.gameObject, .5f);
	}
}

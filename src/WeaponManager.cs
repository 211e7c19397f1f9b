/*
 * Defines the serializable Weapon data and a persistent singleton that owns the player's weapons,
 * loadout list, ammo and dynamite. Start loads saved ammo, GetUnlockStatus reads unlock flags, and
 * SetWeapons builds playerEquips from them. InitGunTransform binds the gun joint and player
 * controller that SwitchWeapon needs. Ammo and dynamite changes are saved under keys built from
 * the weapon type name, and InitBullet sets up player, backup and AI shots, taking AI damage from
 * GetAIDamage.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Weapon
{
	private Weapon()
	{
		// Field initializers run before this body, so roundsLeft starts at clipCapacity's default
		// of 6.
		roundsLeft = clipCapacity;
	}
		
	public WeaponType weaponType;
	public float weaponDamage;
	public float fireRate;
	public GameObject weaponPrefab;
	public Texture2D weaponNormalTexture;
	public Texture2D weaponTouchTexture;
	public int ammunition;
	public bool rapidFire;
	public bool unlocked;
	public float bulletSpeed = 10.0f;
	
	public int roundsLeft;
	public int clipCapacity = 6;
	public float reloadTime = 0.5f;
}

public class WeaponManager : MonoBehaviour
{
	private static WeaponManager _instance = null;

	public Weapon melee;
	public Weapon revolver;
	public Weapon subMachineGun;
	public Weapon rifle;
	public Weapon shotgun;
	public Weapon knife;
	public Weapon grenade;
	public Weapon bottle;
	
	public int fireDamage = 5; 
	public float backupGunDamage = 50.0f; 
	public int meeleKickDamage = 5; 
	public int meeleKnifeDamage = 10; 
	public int meeleSwordDamage = 15; 
	public int rangeRevolverDamage = 10;
	public int rangeRifleDamage = 20;
	public int rangeShotgunDamage = 30;
	public int rangeKnifeDamage = 20;
	public int rangeBottleDamage = 25; 
	public int rangeGrenadeDamage = 30; 
	
	public GameObject knifePrefab;
	public GameObject bulletPrefab;
	public GameObject bombPrefab;
	public GameObject barrelPrefab;
	public GameObject bottlePrefab;
	
	public List<Weapon> playerEquips;
	private int activeWeaponIndex;
	private Transform gunJoint;
	
	public int dynamiteCount;
	private PlayerController pControl;
	
	private void Awake()
	{
		// A later copy, such as one in a reloaded scene, destroys itself so the first instance
		// survives.
		if (_instance != null)
			Destroy(this.gameObject);
		else
		{
			_instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
	}
	
	public static WeaponManager GetInstance()
	{
		// Returns null until some instance's Awake has run; nothing is created on demand.
		return _instance;
	}
	
	void Start()
	{
		// Revolver ammo reads -1 when nothing is saved; the dynamite count keeps its inspector
		// value in that case.
		revolver.ammunition = PlayerPrefs.GetInt("ammoRevolver", -1);
		rifle.ammunition = Utils.PlayerPrefManager.GetInt("ammoRifle");
		shotgun.ammunition = Utils.PlayerPrefManager.GetInt("ammoShotgun"); 
		subMachineGun.ammunition = Utils.PlayerPrefManager.GetInt("ammoSMG");
		dynamiteCount = PlayerPrefs.GetInt("dynamiteCount", dynamiteCount);
	}
	
	public void InitGunTransform(Transform p_gunJoint)
	{
		activeWeaponIndex = 0;
		gunJoint = p_gunJoint;
		pControl = PlayerManager.GetInstance().playerObject.GetComponent<PlayerController>();
	}
	
	public void GetUnlockStatus()
	{
		// With no revolver unlock saved, the revolver is unlocked, saved and given 100 rounds;
		// later runs skip this.
		revolver.unlocked = Utils.PlayerPrefManager.GetInt("unlockRevolver") == 0 ? false : true; 
		
		if (!revolver.unlocked)
		{
			revolver.unlocked = true;
			
			Utils.PlayerPrefManager.SetInt("unlockRevolver", 1);
					
			this.SetAmmunition(revolver, 100);

		}
		
		subMachineGun.unlocked = Utils.PlayerPrefManager.GetInt("unlockSMG") == 0 ? false : true;
		rifle.unlocked = Utils.PlayerPrefManager.GetInt("unlockRifle") == 0 ? false : true;
		shotgun.unlocked = Utils.PlayerPrefManager.GetInt("unlockShotgun") == 0 ? false : true;
	}
	
	public void SetWeapons()
	{
		// Order matters: index 0 is melee and index 1 the revolver, and Collectables picks ammo
		// from slot 1 upward.
		playerEquips = new List<Weapon>();
		
		//Always initiated.
		playerEquips.Add(melee);
		
		playerEquips.Add(revolver);
		
		
		if(rifle.unlocked) playerEquips.Add(rifle);
		
		if(shotgun.unlocked) playerEquips.Add(shotgun);
		
		if(subMachineGun.unlocked) playerEquips.Add(subMachineGun);
	
		activeWeaponIndex = 0;
	}
	
	public Weapon GetActiveWeapon()
	{
		return playerEquips[activeWeaponIndex];
	}
	
	public WeaponType GetActiveWeaponType()
	{
		return playerEquips[activeWeaponIndex].weaponType;
	}
	
	public bool IsRapidFireWeapon()
	{
		return playerEquips[activeWeaponIndex].rapidFire;
	}
	
	public bool IsClipEmpty()
	{
		// Checks the total ammunition, not roundsLeft, and clamps a negative count back to 0.
		if (playerEquips[activeWeaponIndex].ammunition <= 0)
		{
			playerEquips[activeWeaponIndex].ammunition = 0;
			return true;
		}
		return false;
	}
	
	public void SwitchWeapon()
	{
		// The next slot wraps around: with three equips, index 2 moves to 0.
		if(playerEquips[(activeWeaponIndex+1)%playerEquips.Count]!=null)
		{		
			if(GetActiveWeaponType() != WeaponType.None)
			{
				// Models and their GunPoint and flash children are found by the weapon type's
				// name, so child names must match the enum names. A type of None skips the lookup.
				GameObject prev = gunJoint.FindChild(GetActiveWeaponType().ToString()).gameObject;		
				prev.renderer.enabled = false;
			}			
			activeWeaponIndex = (activeWeaponIndex + 1) % playerEquips.Count;
			if(GetActiveWeaponType() != WeaponType.None)
			{
				GameObject next = gunJoint.FindChild(GetActiveWeaponType().ToString()).gameObject;
				next.renderer.enabled = true;
				pControl.gunPoint = pControl.gunTransform.Find(next.name + "/GunPoint");
				pControl.flashRenderer = pControl.gunTransform.Find(next.name + "/GunFlash" + GetActiveWeaponType().ToString()).renderer;
			}
			
			if (pControl.IsMoving)
			{
				// This sets animation back to Run after switching guns.
				pControl.ChangeAnimState (PlayerState.Move, false);
			}
			else
			{
				// This sets animation back to Idle after switching guns.
				pControl.ChangeAnimState(PlayerState.Idle, false);
			}
			// Shooting is re-enabled, and the weapon button textures switch to the new weapon.
			pControl.CanShoot = true;
			PlayerManager.GetInstance().playerObject.GetComponent<InputController>().UpdateButtonTextures(playerEquips[activeWeaponIndex].weaponNormalTexture, playerEquips[activeWeaponIndex].weaponTouchTexture);
		}
	}
	
	public float GetFireRate(Weapon weapon = null)
	{
		if(weapon != null ) return weapon.fireRate;
		return playerEquips[activeWeaponIndex].fireRate;
	}
	
	public float GetReloadTime()
	{
		return playerEquips[activeWeaponIndex].reloadTime;
	}
	
	public void InitBullet(Bullet bullet, Weapon gun = null, bool playerShot = true, bool isBackup = false, float bulletSpeed = 0, short bossShot = 0)
	{
		if(playerShot && !isBackup)
		{
			bullet.weaponType = GetActiveWeaponType();
			bullet.damage = playerEquips[activeWeaponIndex].weaponDamage;
			bullet.speed = playerEquips[activeWeaponIndex].bulletSpeed;
			bullet.playerShotThis = playerShot;
			// Each player shot spends one round of the active weapon's ammunition, which is not
			// saved here.
			playerEquips[activeWeaponIndex].ammunition--;
		}
		else if(isBackup)
		{
			// Backup shots use fixed damage but the passed gun's speed, so gun must be non-null.
			bullet.damage = this.backupGunDamage;
			bullet.speed = gun.bulletSpeed;
		}
		else //AI Fired
		{
			bullet.bossShotThis = bossShot;
			bullet.damage = gun.weaponDamage;
			
			// A non-zero table value overrides the weapon's own damage; an AI rifle, for example,
			// deals rangeRifleDamage, 20 by default.
			int damage = GetAIDamage(gun);
			if(damage != 0) bullet.damage = damage;
			
			// A bulletSpeed of 0 means the gun's own speed is used.
			if(bulletSpeed == 0)
				bullet.speed = gun.bulletSpeed;
			else
				bullet.speed = bulletSpeed;
		}
		
		bullet.playerShotThis = playerShot;
		// A single force along the bullet's forward axis, scaled by the chosen speed, launches it.
		bullet.rigidbody.AddForce(bullet.transform.forward * bullet.speed);
	}
	
	public void InitDynamite(Dynamite bomb, bool playerShot = true)
	{
		bomb.thrownByPlayer = playerShot;
	}
	
	public void AddAmmunition(int howMuch = 25)
	{
		// Adds to the active weapon and saves under "ammo" plus its type name, such as ammoRifle.
		// When the active type is None, nothing changes.
		if(GetActiveWeaponType() != WeaponType.None)
		{
			GetActiveWeapon().ammunition += howMuch;
			Utils.PlayerPrefManager.SetInt("ammo" + GetActiveWeaponType().ToString(), GetActiveWeapon().ammunition);
		}
	}
	
	public void SetAmmunition(Weapon gun, int howMuch)
	{
		gun.ammunition = howMuch;
		Utils.PlayerPrefManager.SetInt("ammo" + gun.weaponType.ToString(), gun.ammunition);		
	}
	
	public void AddAmmunition(Weapon gun, int howMuch)
	{
		gun.ammunition += howMuch;
		Utils.PlayerPrefManager.SetInt("ammo" + gun.weaponType.ToString(), gun.ammunition);		
	}
	
	public void AddDynamite(int howMuch)
	{
		dynamiteCount += howMuch;
		Utils.PlayerPrefManager.SetInt("dynamiteCount",dynamiteCount);
	}
	
	/**
	 * This function fetches the damage to give to the player upon collision 
	 * with bullet/projectile fired by enemy/boss, for the gun being used
	 * as parameter.
	 */
	public int GetAIDamage(Weapon gun)
	{
		// Types without a case, such as SMG, return 0, and InitBullet then keeps the weapon's own
		// damage.
		int gunDamage = 0;
		
		switch (gun.weaponType)
		{
			case WeaponType.Revolver:
				gunDamage = rangeRevolverDamage;
				break;
			case WeaponType.KNIFE:
				gunDamage = rangeKnifeDamage;
				break;			
			case WeaponType.Rifle:
				gunDamage = rangeRifleDamage;
				break;
			case WeaponType.Shotgun:
				gunDamage = rangeShotgunDamage;
				break;						
			case WeaponType.GRENADE:
				gunDamage = rangeGrenadeDamage;
				break;						
			case WeaponType.BOTTLE:
				gunDamage = rangeBottleDamage;
				break;						
		}
		
		return gunDamage;
	}
}

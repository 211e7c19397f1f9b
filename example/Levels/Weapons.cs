using UnityEngine;

namespace Example
{
	// What the hero and the enemies fire and throw (the WeaponManager's prefabs and bullet speeds),
	// and the popups that fly from a pickup to its place on the HUD.
	public static partial class Scenes
	{
		public const string BulletPath = "Prefabs/Weapons/Bullet";
		public const string KnifePath = "Prefabs/Weapons/Knife";
		public const string DynamitePath = "Prefabs/Weapons/Dynamite";
		public const string BottlePath = "Prefabs/Weapons/Bottle";

		static void RegisterWeaponPrefabs()
		{
			Host.RegisterPrefab(BulletPath, () => Shot("Bullet", WeaponType.Revolver, 0.3f));
			Host.RegisterPrefab(KnifePath, () => Shot("Knife", WeaponType.KNIFE, 0.5f));
			Host.RegisterPrefab(BottlePath, () => Shot("Bottle", WeaponType.BOTTLE, 0.4f));
			Host.RegisterPrefab(DynamitePath, Bomb);
			Host.RegisterPrefab("Prefabs/FX/Explosion", () => Effect("Explosion", 3f));
			Host.RegisterPrefab("Prefabs/FX/Boom", Boom);
			Host.RegisterPrefab("Prefabs/FX/CoinsPopup", () => Popup("CoinsPopup"));
			Host.RegisterPrefab("Prefabs/FX/HealthPopup", () => Popup("HealthPopup"));
			Host.RegisterPrefab("Prefabs/FX/AmmoPopup", () => Popup("AmmoPopup"));
		}

		// A shot flies along its forward axis, unaffected by gravity, and hits through its trigger.
		static GameObject Shot(string name, WeaponType type, float size)
		{
			GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(Bullet));
			BoxCollider box = go.GetComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(0.3f, 0.2f, size);
			go.GetComponent<Rigidbody>().useGravity = false;
			go.GetComponent<Bullet>().weaponType = type;
			return go;
		}

		// Dynamite falls and bursts on its first contact.
		static GameObject Bomb()
		{
			GameObject go = new GameObject("Dynamite", typeof(MeshRenderer), typeof(BoxCollider), typeof(Rigidbody), typeof(Dynamite));
			go.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
			Dynamite dynamite = go.GetComponent<Dynamite>();
			dynamite.damage = 60f;
			dynamite.blastRadius = 3f;
			dynamite.boomFX = Resources.Load("Prefabs/FX/Explosion") as GameObject;
			return go;
		}

		static GameObject Effect(string name, float size)
		{
			GameObject go = new GameObject(name, typeof(MeshRenderer));
			go.transform.localScale = new Vector3(size, size, 1f);
			return go;
		}

		// The "boom" word that now and then jumps out of a shot; it grows, fades and goes.
		static GameObject Boom()
		{
			GameObject go = Effect("Boom", 2f);
			go.AddComponent<BoomText>().tweens = TweenType.ScaleUp;
			return go;
		}

		static GameObject Popup(string name)
		{
			GameObject go = new GameObject(name, typeof(MeshRenderer), typeof(TextMesh), typeof(BoomText));
			go.GetComponent<TextMesh>().text = "+";
			go.GetComponent<BoomText>().lifeTime = 0.5f;
			return go;
		}

		// The WeaponManager's prefabs, bullet speeds (a force over one physics step: 1500 gives 30
		// units a second) and switch button pictures; the menu's BuildWeaponManager sets the rest.
		static void EquipWeapons(WeaponManager manager)
		{
			Equip(manager.melee, 0f);
			Equip(manager.revolver, 1500f);
			Equip(manager.rifle, 1800f);
			Equip(manager.shotgun, 1500f);
			Equip(manager.subMachineGun, 1800f);
			Equip(manager.knife, 700f);
			Equip(manager.grenade, 0f);
			Equip(manager.bottle, 600f);
			manager.bulletPrefab = Resources.Load(BulletPath) as GameObject;
			manager.knifePrefab = Resources.Load(KnifePath) as GameObject;
			manager.bombPrefab = Resources.Load(DynamitePath) as GameObject;
			manager.bottlePrefab = Resources.Load(BottlePath) as GameObject;
			// The dynamite's throw (PlayerManager's inspector value): a grenadier's from its 7-unit
			// range and a boss's from 3 to 8.5 units come down on the hero, the hero's 6 units ahead.
			PlayerManager.GetInstance().throwForce = 350f;
		}

		static void Equip(Weapon weapon, float bulletSpeed)
		{
			weapon.bulletSpeed = bulletSpeed;
			ButtonArt("switch_" + weapon.weaponType, out weapon.weaponNormalTexture, out weapon.weaponTouchTexture);
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// The scenes and prefabs the game loads, each with only the objects, components and inspector
	// values its scripts look up. Art is blank: Resources.Load gives placeholders.
	public static partial class Scenes
	{
		public const int SplashScene = 0, MenuScene = 1;

		public static void RegisterAll()
		{
			Host.RegisterScene(SplashScene, "Splash", BuildSplash);
			Host.RegisterScene(MenuScene, "MainMenu", BuildMenu);
			Host.RegisterPrefab("Prefabs/UI/Settings", BuildSettings);
			RegisterLevels();
			RegisterBonusLevels();
		}

		// Scene 0: two logos, then Splashscreens loads the menu.
		static void BuildSplash()
		{
			Splashscreens splash = Obj(null, "Splashscreens", typeof(Splashscreens)).GetComponent<Splashscreens>();
			splash.myList = new List<Texture2D>
			{
				Resources.Load("Textures/Splash/studio_logo") as Texture2D,
				Resources.Load("Textures/Splash/game_logo") as Texture2D
			};
		}

		// Scene 1: the GameManager first, so that a kept one takes this scene's screens before they
		// wake; then the persistent managers, the camera and every menu screen.
		static void BuildMenu()
		{
			Obj(null, "GameManager", typeof(GameManager));
			Obj(null, "AchievementsManager", typeof(AchievementsManager));
			Obj(null, "AdManger", typeof(AdManger));
			BuildWeaponManager();
			Obj(null, "BonusLevelManager", typeof(BonusLevelManager));
			Obj(null, "DataSync", typeof(DataSync));
			Obj(null, "WebLogin", typeof(WebLogin));
			BuildCamera();

			BuildMainMenu();
			BuildCharacterSelection();
			BuildCredits();
			BuildAchievements();
			BuildLevelSelection();
			BuildInventory();
			BuildStore();
			BuildInApp();
			BuildLeaderboard();
			BuildGifts();
			BuildDailyBonus();
		}

		// The main camera (orthographic, as the engine's is by default), 10 units before the play
		// plane at height y, with the given scripts.
		public static GameObject BuildCamera(float y = 0f, params Type[] scripts)
		{
			GameObject go = Obj(null, "Main Camera", typeof(Camera));
			foreach(Type script in scripts)
				go.AddComponent(script);
			go.tag = "MainCamera";
			go.transform.position = new Vector3(0f, y, -10f);
			return go;
		}

		// The weapons' inspector settings; their prefabs come with the gameplay.
		static WeaponManager BuildWeaponManager()
		{
			WeaponManager w = Obj(null, "WeaponManager", typeof(WeaponManager)).GetComponent<WeaponManager>();
			Arm(w.melee, WeaponType.None, 10f, 0.5f, 0, 0f);
			Arm(w.revolver, WeaponType.Revolver, 10f, 0.4f, 6, 1f);
			Arm(w.rifle, WeaponType.Rifle, 20f, 0.8f, 5, 1.5f);
			Arm(w.shotgun, WeaponType.Shotgun, 30f, 1f, 4, 1.5f);
			Arm(w.subMachineGun, WeaponType.SMG, 8f, 0.1f, 30, 2f);
			w.subMachineGun.rapidFire = true;
			Arm(w.knife, WeaponType.KNIFE, 20f, 1f, 0, 0f);
			Arm(w.grenade, WeaponType.GRENADE, 30f, 1f, 0, 0f);
			Arm(w.bottle, WeaponType.BOTTLE, 25f, 1f, 0, 0f);
			return w;
		}

		static void Arm(Weapon weapon, WeaponType type, float damage, float fireRate, int clip, float reload)
		{
			weapon.weaponType = type;
			weapon.weaponDamage = damage;
			weapon.fireRate = fireRate;
			weapon.clipCapacity = clip;
			weapon.roundsLeft = clip;
			weapon.reloadTime = reload;
		}
	}
}

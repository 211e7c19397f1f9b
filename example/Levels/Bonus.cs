using System;
using UnityEngine;

namespace Example
{
	// The bonus levels (scenes 14 to 19, named after BonusLevelType): one screen of ground with two
	// crates to jump on, held still by BonusCamera, coins on the crates and between them, and the
	// enemies dropping in from a screen and a half away until the timer ends it. The even ones are
	// Basanti's (Player_Basanti, BonusLevelAISpawner); the odd ones, reached through the loadout,
	// the chosen hero's (AISpawnManager). No restart buttons: a bonus level is played once a day.
	public static partial class Scenes
	{
		public const int FirstBonusScene = 14;
		// The heroine's plane ends at the screen's edges; the enemies walk past at z 1.
		public const float ArenaHalfWidth = 8f;

		// The types let in one per spawn stage, from those the chapter preloads. The first bonus, open
		// from the start, has kickers only: its second stage just quickens them.
		static readonly AI.AIType[][] bonusEnemies =
		{
			new[] { AI.AIType.MEELE_KICK, AI.AIType.MEELE_KICK },
			new[] { AI.AIType.MEELE_KNIFE, AI.AIType.RANGE_RIFLE, AI.AIType.MEELE_SWORD },
			new[] { AI.AIType.MEELE_KNIFE, AI.AIType.RANGE_BOTTLE, AI.AIType.MEELE_SWORD },
			new[] { AI.AIType.MEELE_SWORD, AI.AIType.RANGE_REVOLVER, AI.AIType.RANGE_GRENADE },
			new[] { AI.AIType.MEELE_SWORD, AI.AIType.RANGE_REVOLVER, AI.AIType.RANGE_GRENADE, AI.AIType.RANGE_RIFLE },
			new[] { AI.AIType.RANGE_REVOLVER, AI.AIType.MEELE_KNIFE, AI.AIType.RANGE_RIFLE, AI.AIType.RANGE_SHOTGUN }
		};

		// After RegisterLevels: the heroine replaces her placeholder; the enemies are the story's.
		public static void RegisterBonusLevels()
		{
			Host.RegisterPrefab("Prefabs/Player/Player_Basanti", Heroine);
			foreach(string story in enemyPaths)
			{
				Host.RegisterPrefab(BonusPath(story), () => BonusEnemy(story));
			}
			foreach(BonusLevelType bonus in Enum.GetValues(typeof(BonusLevelType)))
			{
				Host.RegisterScene(FirstBonusScene + (int)bonus, bonus.ToString(), () => BuildBonusLevel(bonus));
			}
		}

		static string BonusPath(string storyEnemy)
		{
			return storyEnemy.Replace("AI/", "AI/Bonus/");
		}

		// The story's enemy as a variant that sees across the arena: it drops in further from the
		// heroine than the story's sight.
		static GameObject BonusEnemy(string storyEnemy)
		{
			GameObject enemy = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(storyEnemy));
			enemy.name = storyEnemy.Substring(storyEnemy.LastIndexOf('/') + 1);
			enemy.GetComponent<AI>().range = 40f;
			return enemy;
		}

		static void BuildBonusLevel(BonusLevelType bonus)
		{
			Obj(null, "GameManager", typeof(GameManager));
			EquipWeapons(WeaponManager.GetInstance());
			bool heroine = (int)bonus % 2 == 0;

			Transform root = Obj(null, "Bonus").transform;
			Obj(root, "SpawnPointStart", 0f, 0f);
			Box(root, "Ground", 0f, -5f, 80f, 10f, false).tag = "Platform";
			Box(root, "CrateLeft", -5f, 0.6f, 2f, 1.2f, false).tag = "Platform";
			Box(root, "CrateRight", 5f, 0.6f, 2f, 1.2f, false).tag = "Platform";
			// Walls at the screen's edges, too shallow to reach the enemies' depth.
			foreach(float side in new[] { -1f, 1f })
			{
				BoxCollider wall = Box(root, side < 0f ? "WallLeft" : "WallRight", side * (ArenaHalfWidth + 0.5f), 5f, 1f, 10f, false).GetComponent<BoxCollider>();
				wall.center = new Vector3(0f, 0f, -0.6f);
				wall.size = new Vector3(1f, 10f, 0.8f);
			}
			if(!heroine)
				// HUD.Init reads the tracker's end from it; with no collider it ends nothing.
				Obj(root, ((int)bonus + 1) % 3 == 0 ? "BossFightTrigger" : "LevelEndTrigger", ArenaHalfWidth, 0f);
			for(int i = 0; i < 3; i++)
			{
				GameObject coin = CollectablePrefab();
				coin.transform.parent = root;
				coin.transform.position = i < 2 ? new Vector3(i * 10f - 5f, 2f, 0f) : new Vector3(2.5f, 0.6f, 0f);
				coin.transform.GetChild(0).GetComponent<Collectables>().collectableCoins = 10;
			}

			GameObject cam = BuildCamera(3f, typeof(BonusCamera));
			cam.GetComponent<BonusCamera>().moveSpeed = 0.5f;
			if(!heroine)
			{
				// The hero's controller reaches for it; at speed 0 it holds the camera still.
				CameraFollow follow = cam.AddComponent<CameraFollow>();
				follow.target = root.Find("SpawnPointStart");
				follow.camSpeed = 0f;
				follow.cameraOffsetY = 3f;
			}
			LevelScreens(cam.transform, true);
			SpawnerFields(Obj(root, "AISpawner", heroine ? typeof(BonusLevelAISpawner) : typeof(AISpawnManager)).GetComponent<MonoBehaviour>(),
				true, bonusEnemies[(int)bonus]);
		}

		// Basanti faces +x like the heroes: the controller and the keys and touch buttons on the
		// root, the model "Basanti" with her clips (the whip's clip hands back at its end through
		// BasantiEventHandler) and the whip, which BasantiController shows in that clip only: a hit
		// box tagged for the enemies, deep enough (local x is world z) to reach their depth. The
		// grounder is a thin trigger under her feet, as wide as she is, so that a crate's edge holds
		// her too.
		static GameObject Heroine()
		{
			GameObject hero = HeroRoot("Player_Basanti");
			BasantiController control = hero.AddComponent<BasantiController>();
			BasantiInput input = hero.AddComponent<BasantiInput>();
			input.buttonSize = new Vector2(100f, 100f);
			ButtonArt("left", out input.leftNormalTexture, out input.leftTouchTexture);
			ButtonArt("right", out input.rightNormalTexture, out input.rightTouchTexture);
			ButtonArt("jump", out input.jumpNormalTexture, out input.jumpTouchTexture);
			ButtonArt("whip", out input.whipNormalTexture, out input.whipTouchTexture);

			GameObject model = Obj(hero.transform, "Basanti", typeof(SkinnedMeshRenderer), typeof(BasantiEventHandler));
			model.transform.localPosition = new Vector3(0f, 1f, 0f);
			Animation anim = model.AddComponent<Animation>();
			Loop(anim, "Basanti_Idle", "Basanti_Run");
			Once(anim, 0.8f, "Basanti_Jump");
			Once(anim, 0.5f, "Basanti_WhipAttack");
			Once(anim, 1f, "Basanti_Dead");
			Event(anim, "Basanti_WhipAttack", 0.5f, "StopAttackEvent");
			control.baseFBX = model.transform;

			GameObject whip = Obj(model.transform, "Whip", typeof(BoxCollider));
			whip.tag = "MeleeHit";
			whip.transform.localPosition = new Vector3(0f, 0.2f, 2f);
			whip.GetComponent<BoxCollider>().isTrigger = true;
			whip.GetComponent<BoxCollider>().size = new Vector3(2.5f, 1f, 3.2f);
			control.whipTransform = whip.transform;

			GameObject grounder = Obj(hero.transform, "Grounder", typeof(BoxCollider), typeof(GroundChecker));
			grounder.transform.localPosition = new Vector3(0f, -0.04f, 0f);
			grounder.GetComponent<BoxCollider>().isTrigger = true;
			grounder.GetComponent<BoxCollider>().size = new Vector3(1f, 0.06f, 1f);
			control.grounderTransform = grounder.transform;

			control.shadowRenderer = Obj(hero.transform, "Shadow", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			control.hitImpactParticle = Resources.Load("Prefabs/FX/HitImpact") as GameObject;
			// Turned last, so the parts turn with her.
			hero.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			return hero;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
	// The enemies and the partner who comes as backup: the nine enemy prefabs AISpawnManager
	// spawns by chapter, the pickup a dead enemy drops, and Prefabs/AI/AI_Jai, AI_Veeru that
	// InputController calls in. An AI is a root (CharacterController, Renderer, AI) with a "Base"
	// model whose clips carry the events that shoot, throw and strike (AnimationEventHandler).
	public static partial class Scenes
	{
		// In the order of AISpawnManager's fields enemyPrefab1_1 .. enemyPrefab4_3, which is the
		// type LoadAIPrefab spawns from each.
		static readonly string[] enemyPaths =
		{
			"Prefabs/AI/Enemy1_1", "Prefabs/AI/Enemy1_2", "Prefabs/AI/Enemy2",
			"Prefabs/AI/Enemy3_1", "Prefabs/AI/Enemy3_2", "Prefabs/AI/Enemy3_3",
			"Prefabs/AI/Enemy4_1", "Prefabs/AI/Enemy4_2", "Prefabs/AI/Enemy4_3"
		};

		// The four types of each chapter (those AISpawnManager.Start preloads), in the order the
		// chapter's levels let them in.
		static readonly AI.AIType[][] chapterEnemies =
		{
			new[] { AI.AIType.MEELE_KICK, AI.AIType.RANGE_REVOLVER, AI.AIType.MEELE_KNIFE, AI.AIType.RANGE_KNIFE },
			new[] { AI.AIType.MEELE_KNIFE, AI.AIType.RANGE_RIFLE, AI.AIType.MEELE_SWORD, AI.AIType.RANGE_BOTTLE },
			new[] { AI.AIType.MEELE_SWORD, AI.AIType.RANGE_REVOLVER, AI.AIType.RANGE_GRENADE, AI.AIType.RANGE_RIFLE },
			new[] { AI.AIType.RANGE_REVOLVER, AI.AIType.MEELE_KNIFE, AI.AIType.RANGE_RIFLE, AI.AIType.RANGE_SHOTGUN }
		};

		public static void RegisterWorldPrefabs()
		{
			Host.RegisterPrefab("Prefabs/FX/ScoreText", ScoreTextPrefab);
			Host.RegisterPrefab("Prefabs/FX/HitImpact", () => Obj(null, "HitImpact", typeof(MeshRenderer)));
			Host.RegisterPrefab("Prefabs/Collectables/collectable", CollectablePrefab);
			string[] melee = { "AI_Meele1", "AI_Meele2" };
			Host.RegisterPrefab(enemyPaths[0], () => EnemyPrefab("Enemy1_1", 1.7f, true, null, melee, null));
			// The one enemy whose shadow lost its mesh: AI.Update checks shadowRenderer before use.
			Host.RegisterPrefab(enemyPaths[1], () => EnemyPrefab("Enemy1_2", 1.7f, false, "Dagger", melee, "AI_DaggerThrow"));
			Host.RegisterPrefab(enemyPaths[2], () => EnemyPrefab("Enemy2", 1.7f, true, "Revolver", melee, "AI_RevolverShoot"));
			Host.RegisterPrefab(enemyPaths[3], () => EnemyPrefab("Enemy3_1", 2.5f, true, "Dagger", new[] { "AI_KnifeStab" }, null));
			Host.RegisterPrefab(enemyPaths[4], () => EnemyPrefab("Enemy3_2", 1.7f, true, null, melee, "AI_DynamiteThrow"));
			Host.RegisterPrefab(enemyPaths[5], () => EnemyPrefab("Enemy3_3", 1.7f, true, "Rifle", melee, "AI_RiffleShoot"));
			Host.RegisterPrefab(enemyPaths[6], () => EnemyPrefab("Enemy4_1", 1.7f, true, null, melee, "AI_DaggerThrow"));
			Host.RegisterPrefab(enemyPaths[7], () => EnemyPrefab("Enemy4_2", 1.7f, true, "Shotgun", melee, "AI_ShotGunShoot"));
			Host.RegisterPrefab(enemyPaths[8], () => EnemyPrefab("Enemy4_3", 1.8f, true, "Sword", new[] { "AI_SwordHit_01" }, null));
			Host.RegisterPrefab("Prefabs/AI/AI_Jai", () => BackupPrefab("AI_Jai"));
			Host.RegisterPrefab("Prefabs/AI/AI_Veeru", () => BackupPrefab("AI_Veeru"));
			RegisterHazardPrefabs();
		}

		// Runs inside the level builder, after its platforms, spawn point and camera exist.
		public static void PlaceWorld(Transform levelRoot, int level)
		{
			PlaceSpawnManager(levelRoot, level);
			PlaceHazards(levelRoot, level);
			PlaceScenery(levelRoot, level);
		}

		// Its Awake spawns the hero at SpawnPointStart; its Start sets the spawn timers of the level.
		static void PlaceSpawnManager(Transform levelRoot, int level)
		{
			// The first level of a chapter lets in two of its types, the second three, the third all
			// four; the spawn timers cycle through as many entries as the list holds.
			int chapter = Mathf.Clamp((level - 1) / 3, 0, 3);
			int count = 2 + (level - 1) % 3;
			SpawnerFields(Obj(levelRoot, "AISpawnManager", typeof(AISpawnManager)).GetComponent<AISpawnManager>(), false, chapterEnemies[chapter].Take(count));
		}

		// AISpawnManager and BonusLevelAISpawner have the same inspector fields, set here by name as
		// a scene's data sets them: the enemy prefabs (the bonus ones see across the arena), the
		// drop, isBonusLevel and the types let in.
		static void SpawnerFields(MonoBehaviour spawner, bool bonus, IEnumerable<AI.AIType> types)
		{
			Type t = spawner.GetType();
			foreach(string path in enemyPaths)
				t.GetField("enemyPrefab" + path.Substring("Prefabs/AI/Enemy".Length)).SetValue(spawner, Resources.Load(bonus ? BonusPath(path) : path));
			t.GetField("collectablePrefab").SetValue(spawner, Resources.Load("Prefabs/Collectables/collectable"));
			t.GetField("isBonusLevel").SetValue(spawner, bonus);
			((List<AI.AIType>)t.GetField("enemiesList").GetValue(spawner)).AddRange(types);
		}

		static GameObject EnemyPrefab(string name, float meleeRange, bool shadowMesh, string weapon, string[] melee, string attack)
		{
			List<string> clips = new List<string>(melee);
			if(attack != null)
				clips.Add(attack);
			// Wide enough to reach the hero's depth (z 0) from the enemies' (z 1): his shots, his
			// close-range check and his body meet the enemy there.
			GameObject root = AIModel(name, 1.05f, shadowMesh, weapon, clips.ToArray());
			root.tag = "Enemy";
			AI ai = root.GetComponent<AI>();
			// Far enough to see the spawn point two screens away; SetAIType sets health and the
			// shooting range by type.
			ai.range = 30f;
			ai.meeleNPlayerAttackRange = meleeRange;
			ai.rangeAI_AttackRange = 7f;
			ai.bulletsFireCount = 3;
			ai.bulletFireDelay = 0.3f;
			ai.reloadDelay = 1.5f;
			return root;
		}

		static GameObject BackupPrefab(string name)
		{
			// The partner keeps to z 1, clear of the hero and of the shots aimed at him.
			GameObject root = AIModel(name, 0.45f, true, "Revolver", "AI_BackupEntry", "AI_RevolverShoot");
			AI ai = root.GetComponent<AI>();
			// Runs up to the hero and shoots the enemies within meeleNPlayerAttackRange of itself.
			ai.range = 4f;
			ai.meeleNPlayerAttackRange = 9f;
			ai.health = 100f;
			return root;
		}

		// Root: controller, renderer (AI reads renderer.isVisible), AI; "Base": the clips and the
		// event handler, its "Shadow", the weapon joint; a FallTrigger at the feet.
		static GameObject AIModel(string name, float radius, bool shadowMesh, string weapon, params string[] attackClips)
		{
			GameObject root = Obj(null, name, typeof(CharacterController), typeof(MeshRenderer), typeof(AI));
			CharacterController controller = root.GetComponent<CharacterController>();
			controller.center = new Vector3(0f, 1f, 0f);
			controller.radius = radius;
			controller.height = 2f;
			GameObject model = Obj(root.transform, "Base", typeof(Animation), typeof(AnimationEventHandler));
			Animation anim = model.GetComponent<Animation>();
			AIClip(anim, "AI_Idle", 1f, true);
			AIClip(anim, "AI_Run", 0.8f, true);
			AIClip(anim, "AI_FreeFall", 0.5f, true);
			AIClip(anim, "AI_Jump", 0.8f, false);
			AIClip(anim, "AI_HitReaction", 0.4f, false);
			AIClip(anim, "AI_GetKicked", 0.8f, false);
			AIClip(anim, "AI_Death0", 1f, false);
			foreach(string clip in attackClips)
			{
				switch(clip)
				{
					case "AI_Meele1":
					case "AI_Meele2":
						AIClip(anim, clip, 0.6f, false, "DoMeeleDamage", 0.2f);
						break;
					case "AI_KnifeStab":
						AIClip(anim, clip, 0.7f, false, "DoMeeleDamage", 0.35f);
						break;
					case "AI_SwordHit_01":
						AIClip(anim, clip, 0.9f, false, "DoMeeleDamage", 0.45f);
						break;
					case "AI_RevolverShoot":
						AIClip(anim, clip, 1f, false, "FireBullet", 0.3f);
						break;
					case "AI_RiffleShoot":
						AIClip(anim, clip, 1.3f, false, "FireBullet", 0.4f);
						break;
					case "AI_ShotGunShoot":
						AIClip(anim, clip, 1.6f, false, "FireBullet", 0.5f);
						break;
					case "AI_DaggerThrow":
						AIClip(anim, clip, 1.3f, false, "FireBullet", 0.5f);
						break;
					case "AI_DynamiteThrow":
						AIClip(anim, clip, 1.6f, false, "FireBullet", 0.6f);
						break;
					default:
						AIClip(anim, clip, 1f, false);
						break;
				}
			}
			GameObject shadow = shadowMesh ? Obj(model.transform, "Shadow", typeof(MeshRenderer)) : Obj(model.transform, "Shadow");
			shadow.transform.localScale = new Vector3(1f, 0.05f, 1f);
			// Local z is the facing side: the root turns toward its target.
			GameObject joint = Obj(model.transform, "WeaponJoint");
			joint.transform.localPosition = new Vector3(0f, 1.3f, 0.3f);
			GameObject throwPoint = Obj(joint.transform, "ThrowPoint");
			throwPoint.transform.localPosition = new Vector3(0f, 0.2f, 0.7f);
			if(weapon != null)
			{
				GameObject gun = Obj(joint.transform, weapon, typeof(MeshRenderer));
				gun.renderer.enabled = false;
				if(weapon != "Dagger" && weapon != "Sword")
				{
					Obj(gun.transform, "bulletSpawnPoint").transform.localPosition = new Vector3(0f, 0f, 0.8f);
					GameObject flash = Obj(gun.transform, "GunFlash" + weapon, typeof(MeshRenderer));
					flash.transform.localPosition = new Vector3(0f, 0f, 0.8f);
					flash.renderer.enabled = false;
				}
			}
			GameObject feet = Obj(root.transform, "FallTrigger", typeof(BoxCollider), typeof(FallTrigger));
			BoxCollider feetBox = feet.GetComponent<BoxCollider>();
			feetBox.isTrigger = true;
			feetBox.size = new Vector3(0.3f, 0.3f, 0.3f);
			AI ai = root.GetComponent<AI>();
			ai.weaponJoint = joint.transform;
			ai.bulletSpawnPoint = throwPoint.transform;
			ai.scoreText = Resources.Load("Prefabs/FX/ScoreText") as GameObject;
			ai.hitImpactParticle = Resources.Load("Prefabs/FX/HitImpact") as GameObject;
			return root;
		}

		static void AIClip(Animation anim, string name, float length, bool loop, string eventName = null, float eventTime = 0f)
		{
			anim.AddClip(new AnimationClip(name, length) { wrapMode = loop ? WrapMode.Loop : WrapMode.Once }, name);
			if(eventName != null)
				Event(anim, name, eventTime, eventName);
		}

		// The points an enemy's death is worth, rising over the body.
		static GameObject ScoreTextPrefab()
		{
			GameObject go = Obj(null, "ScoreText", typeof(MeshRenderer), typeof(TextMesh), typeof(BoomText));
			BoomText boom = go.GetComponent<BoomText>();
			boom.tweens = TweenType.Translate;
			boom.lifeTime = 0.8f;
			return go;
		}

		// The drop: the root's name holds "collectable" (PlayerController picks it up by name and
		// reads its tag); child 0 holds Collectables, which keeps one of the models and tags the root.
		static GameObject CollectablePrefab()
		{
			GameObject root = Obj(null, "collectable", typeof(BoxCollider));
			BoxCollider box = root.GetComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(1f, 1f, 2f);
			GameObject item = Obj(root.transform, "Item", typeof(Collectables));
			foreach(string model in new[] { "Collectable_Bullets_Revolver", "Collectable_Bullets_Rifle", "Collectable_Bullets_Shotgun",
				"Collectable_Bullets_SMG", "Collectable_Healthbag", "Collectable_Coins" })
				Obj(item.transform, model, typeof(MeshRenderer));
			GameObject picked = Obj(root.transform, "PickedUpParticles", typeof(MeshRenderer));
			item.GetComponent<Collectables>().pickedup_particles = picked.transform;
			return root;
		}
	}
}

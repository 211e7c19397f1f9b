using UnityEngine;

namespace Example
{
	// The boss fights that end levels 3, 6, 9 and 12, each chapter's last level: Gabbar, who runs
	// away on level 3 (BossAI checks selected level 2), Samba (chapter 2), Kalia (chapter 3) and
	// Gabbar again in his hideout (chapter 4), as the achievements their defeats count say. The
	// "BossFight" object holds the BossFightManager, its two invisible walls, the camera's focus,
	// the freeze and stop triggers, two health kits and the boss; BossAI looks up the walls
	// through its parent.
	public static partial class Scenes
	{
		// From the level's BossFightTrigger (x 0 here): the camera stops following 4 units before
		// it and pans to the focus, the hero walks in to the stop trigger, and the walls go up at
		// the edges of the view, short of the level's end wall 16 units on.
		const float FreezeFrom = -4f, FocusX = 5f, StopX = 4f, BossX = 12f;

		public static void PlaceBoss(Transform levelRoot, int level)
		{
			if(level % 3 != 0)
				return;
			Transform fight = Obj(levelRoot, "BossFight", LevelEndX(level), 0f, typeof(BossFightManager)).transform;
			Obj(fight, "BossCamFocus", FocusX, 2.35f);
			BossTrigger(fight, "FreezeCamTrigger", (FreezeFrom + 16f) / 2f, 16f - FreezeFrom);
			BossTrigger(fight, "PlayerStopTrigger", StopX, 1f);
			// Thin across the play plane: they hold the hero and the boss (z 0) and let the backup
			// waves (z 1) in. Hidden until the hero stops; then set at the edges of the view.
			foreach(string wall in new[] { "invisibleWall", "invisibleWall2" })
			{
				GameObject go = Obj(fight, wall, 0f, 5f, typeof(BoxCollider));
				go.GetComponent<BoxCollider>().size = new Vector3(1f, 10f, 1f);
				go.SetActive(false);
			}
			// Two kits over the arena, out of a walk's reach: a jump where the hero stops takes the
			// full one. Health kits whatever the kill count (isBossFightHealthKit), tags set here.
			string[] kits = { "FullHealth", "HealthKit" };
			for(int i = 0; i < kits.Length; i++)
			{
				GameObject kit = CollectablePrefab();
				kit.transform.parent = fight;
				kit.transform.localPosition = new Vector3(StopX - 1f + 5f * i, 3.2f, 0f);
				kit.tag = kits[i];
				kit.transform.GetChild(0).GetComponent<Collectables>().isBossFightHealthKit = true;
			}
			// The camera's pan to the focus (units a frame), quick enough to be there before the
			// hero walks in and the walls are set.
			Camera.main.GetComponent<CameraFollow>().bossCamSpeed = 0.2f;

			BossAI.BossAIType type = level == 6 ? BossAI.BossAIType.SAMBA : level == 9 ? BossAI.BossAIType.KALIA : BossAI.BossAIType.GABBAR;
			BossAI boss = Boss(fight, type, 50f + 50f * (level / 3));
			fight.GetComponent<BossFightManager>().bossObject = boss.gameObject;
			// A harmless slip the code checks for: Gabbar's taunt on level 3 was given the stomp's
			// event too; DoSpecialAttackDamage ignores it until the sequence is done.
			if(level == 3)
				boss.transform.Find("Base").GetComponent<Animation>().GetClip("AI_StampingFeet").AddEvent(new AnimationEvent { functionName = "SpecialAttackDamage", time = 1f });
		}

		static void BossTrigger(Transform fight, string name, float x, float width)
		{
			GameObject go = Obj(fight, name, x, 3f, typeof(BoxCollider));
			go.GetComponent<BoxCollider>().size = new Vector3(width, 6f, 4f);
			go.GetComponent<BoxCollider>().isTrigger = true;
		}

		// Root: controller, renderer (BossAI reads renderer.isVisible), BossAI, tagged Enemy so the
		// hero's shots, kicks and punches find it; "Base": the clips and their events; the weapon
		// joint with the gun and its bullet spawn point and the grenade point. Kalia stamps up
		// Boss_final_fx; Gabbar's gun shows and his belt goes once he has taunted.
		static BossAI Boss(Transform fight, BossAI.BossAIType type, float health)
		{
			string name = type == BossAI.BossAIType.GABBAR ? "Gabbar" : type == BossAI.BossAIType.KALIA ? "Kalia" : "Samba";
			GameObject root = Obj(fight, name, BossX, 0.05f, typeof(CharacterController), typeof(MeshRenderer), typeof(BossAI));
			root.tag = "Enemy";
			root.transform.right = new Vector3(0f, 0f, 1f);
			CharacterController body = root.GetComponent<CharacterController>();
			body.center = new Vector3(0f, 1.1f, 0f);
			body.radius = 0.5f;
			body.height = 2.2f;

			GameObject model = Obj(root.transform, "Base", typeof(Animation), typeof(AnimationEventHandler));
			Animation anim = model.GetComponent<Animation>();
			AIClip(anim, "AI_Idle", 1f, true);
			AIClip(anim, "AI_Run", 0.8f, true);
			// The taunt; Kalia's stomp too, cut at one second by the attack's end.
			AIClip(anim, "AI_StampingFeet", 1.5f, false, type == BossAI.BossAIType.KALIA ? "SpecialAttackDamage" : null, 0.6f);
			switch(type)
			{
				case BossAI.BossAIType.GABBAR:
					AIClip(anim, "AI_Idle1", 1.2f, true);
					AIClip(anim, "AI_Idle2", 1.4f, true);
					AIClip(anim, "AI_RunBash", 0.8f, false, "SpecialAttackDamage", 0.4f);
					AIClip(anim, "AI_ShotGunShoot", 1f, false, "FireBullet", 0.3f);
					AIClip(anim, "AI_Meele", 0.8f, false, "DoMeeleDamage", 0.3f);
					AIClip(anim, "AI_RunAway", 0.8f, true);
					AIClip(anim, "AI_Die", 1.5f, false);
					Obj(model.transform, "belt_geo", typeof(SkinnedMeshRenderer));
					break;
				case BossAI.BossAIType.KALIA:
					AIClip(anim, "AI_ShotGunShoot", 1f, false, "FireBullet", 0.3f);
					AIClip(anim, "AI_Meele", 0.8f, false, "DoMeeleDamage", 0.3f);
					AIClip(anim, "AI_Death", 1.5f, false);
					Obj(root.transform, "Boss_final_fx", 0f, 0.2f, typeof(MeshRenderer));
					break;
				default:
					AIClip(anim, "AI_DynamiteThrow", 1f, false, "FireBullet", 0.5f);
					AIClip(anim, "AI_RiffleShoot", 0.9f, false, "FireBullet", 0.3f);
					AIClip(anim, "AI_Meele2", 0.8f, false, "DoMeeleDamage", 0.3f);
					AIClip(anim, "Sambha_Death", 1.5f, false);
					break;
			}
			// Local z is the facing side.
			Transform joint = Obj(model.transform, "WeaponJoint").transform;
			joint.localPosition = new Vector3(0f, 1.4f, 0.3f);
			GameObject gun = Obj(joint, type == BossAI.BossAIType.SAMBA ? "Rifle" : "Shotgun", typeof(MeshRenderer));
			gun.renderer.enabled = type != BossAI.BossAIType.GABBAR;
			Transform spawn = Obj(gun.transform, "bulletSpawnPoint").transform;
			spawn.localPosition = new Vector3(0f, 0f, 0.9f);
			Transform grenade = Obj(joint, "GrenadeThrowPoint").transform;
			grenade.localPosition = new Vector3(0f, 0.3f, 0.7f);

			BossAI boss = root.GetComponent<BossAI>();
			boss.bossType = type;
			boss.health = health;
			boss.root = model.transform;
			boss.bulletSpawnPoint = spawn;
			boss.grenadeThrowPoint = grenade;
			boss.shootRange = 9f;
			boss.closeShootRange = 5f;
			boss.meeleAttackRange = 2.6f;
			boss.hitImpactParticle = Resources.Load("Prefabs/FX/HitImpact") as GameObject;
			return boss;
		}
	}
}

using UnityEngine;

namespace Example
{
	// The heroes Jai and Veeru: the controller, combo and touch input scripts on a capsule facing
	// +x, the skeleton path the dynamite leaves from, the gun joint with one child per gun (each
	// with its GunPoint and GunFlash), the melee hit boxes, the feet trigger that notices a step
	// off a platform, and the animation clips whose events fire shots, throws and kicks.
	public static partial class Scenes
	{
		const string LeftHandPath = "Root_J/Spline_01_J/Spline_02_J/Chest_J/L_Clavicle_J/L_Arm_J/L_Elbow_J/L_ProWrist_J/L_Wrist_J";

		static void RegisterPlayers()
		{
			Host.RegisterPrefab("Prefabs/Player/Player_Jai", () => Hero("Player_Jai"));
			Host.RegisterPrefab("Prefabs/Player/Player_Veeru", () => Hero("Player_Veeru"));
		}

		static GameObject Hero(string name)
		{
			GameObject hero = HeroRoot(name);
			hero.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			HeroClips(hero);

			PlayerController control = hero.AddComponent<PlayerController>();
			control.moveSpeed = 6f;
			control.jumpHeight = 14f;
			control.doubleJumpHeight = 12f;
			control.gravityFactor = 30f;
			control.fallAcceleration = 1.2f;
			control.lungeKickDistance = 8f;
			control.closeRange = 2f;
			control.hitImpactParticle = Resources.Load("Prefabs/FX/HitImpact") as GameObject;
			control.boomPrefab = Resources.Load("Prefabs/FX/Boom") as GameObject;
			control.boomTextures = new Texture2D[] { Resources.Load("Textures/FX/boom_1") as Texture2D, Resources.Load("Textures/FX/boom_2") as Texture2D };
			ComboController combo = hero.AddComponent<ComboController>();
			InputController input = hero.AddComponent<InputController>();
			input.buttonSize = new Vector2(100f, 100f);
			ControlTextures(input);

			Obj(hero.transform, "Model", typeof(SkinnedMeshRenderer)).transform.localPosition = new Vector3(0f, 1f, 0f);
			control.shadowRenderer = Obj(hero.transform, "Shadow", typeof(MeshRenderer)).GetComponent<MeshRenderer>();

			Transform joint = hero.transform;
			foreach(string bone in LeftHandPath.Split('/'))
				joint = Obj(joint, bone).transform;
			joint.localPosition = new Vector3(0f, 1.3f, 0.3f);

			Transform gunJoint = Obj(hero.transform.Find("Root_J/Spline_01_J/Spline_02_J/Chest_J"), "GunJoint").transform;
			gunJoint.localPosition = new Vector3(0f, 1.2f, 0.4f);
			control.gunTransform = gunJoint;
			foreach(WeaponType gun in new[] { WeaponType.Revolver, WeaponType.Rifle, WeaponType.Shotgun, WeaponType.SMG })
			{
				GameObject model = Obj(gunJoint, gun.ToString(), typeof(MeshRenderer));
				model.GetComponent<MeshRenderer>().enabled = false;
				Obj(model.transform, "GunPoint").transform.localPosition = new Vector3(0f, 0f, 0.6f);
				GameObject flash = Obj(model.transform, "GunFlash" + gun, typeof(MeshRenderer));
				flash.transform.localPosition = new Vector3(0f, 0f, 0.7f);
				flash.GetComponent<MeshRenderer>().enabled = false;
			}
			control.gunPoint = gunJoint.Find("Revolver/GunPoint");
			control.flashRenderer = gunJoint.Find("Revolver/GunFlashRevolver").GetComponent<Renderer>();

			GameObject feet = Obj(hero.transform, "FallTrigger", typeof(BoxCollider), typeof(FallTrigger));
			feet.GetComponent<BoxCollider>().isTrigger = true;
			// Wider than the body, so it leaves a platform's edge only once the body has stepped off.
			feet.GetComponent<BoxCollider>().size = new Vector3(1.2f, 0.4f, 1.2f);

			combo.meleeTrigger = HitBox(hero.transform, "MeleeTrigger", 0.9f, 1.2f);
			combo.lungeKickTrigger = HitBox(hero.transform, "LungeKickTrigger", 1f, 1.4f);
			combo.spinKickTrigger = HitBox(hero.transform, "SpinKickTrigger", 0f, 3f);
			combo.spinKickTrail = Obj(hero.transform, "SpinKickTrail", typeof(MeshRenderer));
			combo.lungeKickTrail = Obj(hero.transform, "LungeKickTrail", typeof(MeshRenderer));
			return hero;
		}

		// A hero's root: tagged Player, a capsule two units tall standing on its origin.
		static GameObject HeroRoot(string name)
		{
			GameObject hero = new GameObject(name);
			hero.tag = "Player";
			CharacterController body = hero.AddComponent<CharacterController>();
			body.center = new Vector3(0f, 1f, 0f);
			body.radius = 0.5f;
			body.height = 2f;
			return hero;
		}

		// A melee hit box ahead of the hero (forward is local z), tagged for the enemies to notice.
		static GameObject HitBox(Transform hero, string name, float ahead, float size)
		{
			GameObject box = Obj(hero, name, typeof(BoxCollider));
			box.tag = "MeleeHit";
			box.transform.localPosition = new Vector3(0f, 1.2f, ahead);
			box.GetComponent<BoxCollider>().isTrigger = true;
			box.GetComponent<BoxCollider>().size = new Vector3(size, 1f, size);
			return box;
		}

		static void ControlTextures(InputController input)
		{
			ButtonArt("left", out input.leftNormalTexture, out input.leftTouchTexture);
			ButtonArt("right", out input.rightNormalTexture, out input.rightTouchTexture);
			ButtonArt("jump", out input.jumpNormalTexture, out input.jumpTouchTexture);
			ButtonArt("shoot", out input.shootNormalTexture, out input.shootTouchTexture);
			ButtonArt("throw", out input.throwNormalTexture, out input.throwTouchTexture);
			ButtonArt("switch_None", out input.switchNormalTexture, out input.switchTouchTexture);
			ButtonArt("punch", out input.punchNormalTexture, out input.punchTouchTexture);
			ButtonArt("kick", out input.kickNormalTexture, out input.kickTouchTexture);
		}

		// Clip lengths in seconds; the events call the hero's scripts by name, as the model's clips
		// do: a shot leaves partway through a standing or jumping shot (a running shot waits on its
		// own Invoke), the dynamite leaves the hand mid-throw, a close kick lands, a lunge pushes
		// forward and stops, and the one-off clips hand back to standing or running at their end.
		static void HeroClips(GameObject hero)
		{
			Animation anim = hero.AddComponent<Animation>();
			Loop(anim, "Idle_01", "Run_07", "Jai_Rev_IdleAim", "Run_01", "ShotGunIdle_02", "ShotGun&MCRun_01",
				"M4AimIdle", "Player_SMGRunShoot", "Player_SMGShoot", "M4Idle_01", "FreeFall_02");
			Once(anim, 0.8f, "Jump", "M4Jump_02", "Player_DoubleJump", "Player_Exhausted_03", "CallBack_01");
			Once(anim, 0.5f, "RunShoot_03", "ShotGun_RunShoot", "Player_PunchLeft", "Player_PunchRight", "Player_KickNormal");
			Once(anim, 0.4f, "Jai_Rev_Shoot", "ShotGunShoot_02", "JumpShoot_01", "M4JumpShoot_01");
			foreach(string shot in new[] { "Jai_Rev_Shoot", "ShotGunShoot_02", "JumpShoot_01" })
				Event(anim, shot, 0.1f, "ShootProjectile");
			Once(anim, 0.6f, "Player_DynamiteThrow", "Player_KickLunge", "Player_Kick360", "Kick_02", "Player_JumpKick", "BulletHit_01");
			Event(anim, "Player_DynamiteThrow", 0.3f, "ThrowProjectile");
			Event(anim, "Player_DynamiteThrow", 0.6f, "EndThrow");
			Event(anim, "Kick_02", 0.2f, "KickAttack");
			Event(anim, "Kick_02", 0.6f, "EndReact");
			Event(anim, "Player_JumpKick", 0.2f, "KickAttack");
			Event(anim, "Player_JumpKick", 0.6f, "EndReact");
			Event(anim, "BulletHit_01", 0.6f, "EndReact");
			Event(anim, "Player_KickLunge", 0.1f, "LungeKick", "true");
			Event(anim, "Player_KickLunge", 0.4f, "LungeKick", "false");
			Event(anim, "Player_Kick360", 0.3f, "ApplyAreaDamage");
			Event(anim, "Player_KickNormal", 0.2f, "ApplyForwardDamage");
			Once(anim, 3f, "Jai_SpecialIdle");
			Event(anim, "Jai_SpecialIdle", 3f, "EndReact");
		}
	}
}

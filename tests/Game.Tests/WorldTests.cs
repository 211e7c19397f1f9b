/*
 * Plays the levels' world through the test host and checks what the player would see: hazards that
 * hurt the hero by set amounts, enemy states that depend on distance, drops after kills, parallax
 * scenery, timed bottle throws and the memory-based scenery cut. Each test builds its own world
 * through StartLevel, which clears saved data and statics first, and then drives it only by held
 * keys, stepped frames and a few direct calls on the game's objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Tests
{
	// The enemies, hazards and scenery of the levels, played in the level scenes.
	public class WorldTests
	{
		static float Health
		{
			get { return PlayerManager.GetInstance().playerHealth; }
		}

		static float HeroX
		{
			get { return PlayerManager.GetInstance().GetPlayerTransform().position.x; }
		}

		/// <summary>
		/// Enemies are placed just above the ground at y 0.1, so the caller sets only how far along
		/// the level they stand.
		/// </summary>
		static AI Spawn(AI.AIType type, float x)
		{
			return AISpawnManager.GetInstance().LoadAIPrefab(type, new Vector3(x, 0.1f, 0f)).GetComponent<AI>();
		}

		[Fact]
		public void OnHisWayTheHeroIsBurntBlownUpByAKegAndRunOverByACartThatGoesOnOutOfView()
		{
			StartLevel(2);
			Transform fire = GameObject.Find("Fire1").transform, keg = GameObject.Find("PowderKeg1").transform;
			Transform cart = GameObject.Find("Cart1").transform;
			float cartStart = cart.position.x;
			Host.KeyDown(KeyCode.RightArrow);
			// Holding right walks the hero past the first fire, which costs exactly one fireDamage
			// from the full 100.
			Assert.True(RunUntil(() => HeroX > fire.position.x + 1.5f, 5f));
			Assert.Equal(100f - WeaponManager.GetInstance().fireDamage, Health);
			float afterFire = Health;
			Assert.True(RunUntil(() => cart.position.x < cartStart - 1f, 3f));
			// A destroyed object compares as false, so this waits until both the keg and the cart
			// have been removed.
			Assert.True(RunUntil(() => !keg && !cart, 5f));
			// Together the keg blast and the cart's hit cost another 50 points on top of the fire.
			Assert.Equal(afterFire - 30f - 20f, Health);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void TheLevelsFirstEnemyComesStabsTheHeroIsKickedDownAndDropsAPickup()
		{
			StartLevel(5);
			AISpawnManager spawner = AISpawnManager.GetInstance();
			Assert.Equal(new[] { AI.AIType.MEELE_KNIFE, AI.AIType.RANGE_RIFLE, AI.AIType.MEELE_SWORD }, spawner.enemiesList);
			Press(KeyCode.LeftControl);
			Assert.Equal(WeaponType.Revolver, WeaponManager.GetInstance().GetActiveWeaponType());
			// While the hero stands still for over four seconds, no enemy spawns; spawning follows
			// his progress.
			Host.RunSeconds(4.2f);
			Assert.Empty(Object.FindObjectsOfType<AI>());
			Host.KeyDown(KeyCode.RightArrow);
			Assert.True(RunUntil(() => Object.FindObjectsOfType<AI>().Length > 0, 1f));
			AI enemy = Object.FindObjectOfType<AI>();
			Assert.Equal("Enemy3_1(Clone)", enemy.name);
			// The first enemy spawns more than 25 units ahead and off camera, then walks in.
			Assert.True(enemy.transform.position.x > HeroX + 25f && !enemy.renderer.isVisible);
			Assert.True(RunUntil(() => enemy.transform.position.x - HeroX < 5f, 6f));
			Host.KeyUp(KeyCode.RightArrow);
			Assert.True(RunUntil(() => enemy.GetAIState() == AI.AIState.ATTACK_MEELE && Health < 100f, 3f));
			Assert.Equal(100f - WeaponManager.GetInstance().meeleKnifeDamage, Health);
			Host.KeyDown(KeyCode.Space);
			Assert.True(RunUntil(() => enemy.GetAIState() == AI.AIState.DEAD, 2f));
			Host.KeyUp(KeyCode.Space);
			Assert.Equal(1, PlayerManager.GetInstance().GetKilledEnemies());
			// The score is twice the damage the knife enemy dealt, taken after the one kill.
			Assert.Equal(2 * WeaponManager.GetInstance().meeleKnifeDamage, PlayerManager.GetInstance().levelScore);
			Assert.True(RunUntil(() => !enemy && Object.FindObjectOfType<Collectables>() != null, 2f));
			Transform drop = Object.FindObjectOfType<Collectables>().transform.parent;
			Host.Step();
			Assert.Contains(drop.tag, new[] { "HealthKit", "AmmoRevolver" });
			int ammo = WeaponManager.GetInstance().revolver.ammunition;
			Host.KeyDown(KeyCode.RightArrow);
			Assert.True(RunUntil(() => !drop, 2f));
			// Walking over the drop either heals the hero back to 100 or adds revolver ammo,
			// depending on which kit fell.
			Assert.True(Health == 100f || WeaponManager.GetInstance().revolver.ammunition > ammo);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void SkyHillsCloudsWaterAndWheelsMoveAsTheCameraGoes()
		{
			StartLevel(2);
			Renderer sky = GameObject.Find("Sky").renderer, water = GameObject.Find("Water1").renderer;
			Transform hill = GameObject.Find("HillTile1").transform, cloud = GameObject.Find("Cloud1").transform;
			Animation wheel = GameObject.Find("Wheel1").animation;
			Vector3 hillLocal = hill.localPosition;
			float cloudX = cloud.position.x;
			Assert.False(wheel.isPlaying);
			Host.KeyDown(KeyCode.RightArrow);
			Assert.True(RunUntil(() => wheel.isPlaying, 3f));
			Host.KeyUp(KeyCode.RightArrow);
			Host.RunSeconds(0.5f);
			// Moving right scrolls the sky texture forward and the water back, while hills and
			// clouds shift at their own rates.
			Assert.True(sky.material.GetTextureOffset("_MainTex").x > 0f);
			Assert.True(water.material.GetTextureOffset("_MainTex").x < 0f);
			Assert.True(hill.localPosition.x > hillLocal.x);
			Assert.True(cloud.position.x < cloudX);
			Host.KeyDown(KeyCode.LeftArrow);
			// Walking back left, the wheel animation stops within four seconds.
			Assert.True(RunUntil(() => !wheel.isPlaying, 4f));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void EnemiesShootInRangeFollowWithinSightAndIdleBeyond()
		{
			StartLevel(2);
			// The three distances test three ranges: 6 units is within shooting range, 20 is
			// within sight and 45 is beyond it.
			AI gunman = Spawn(AI.AIType.RANGE_REVOLVER, 6f), kicker = Spawn(AI.AIType.MEELE_KICK, 20f), far = Spawn(AI.AIType.MEELE_KICK, 45f);
			Assert.Equal(100f, gunman.health);
			Assert.Equal(50f, kicker.health);
			Host.RunSeconds(1.5f);
			Assert.Equal(AI.AIState.ATTACK_SHOOT, gunman.GetAIState());
			Assert.True(Health <= 100f - WeaponManager.GetInstance().rangeRevolverDamage);
			Assert.Equal(AI.AIState.FOLLOW, kicker.GetAIState());
			Assert.True(kicker.transform.position.x < 19f);
			Assert.Equal(AI.AIState.IDLE, far.GetAIState());
			// The far enemy has not moved from 45, to one decimal place.
			Assert.Equal(45f, far.transform.position.x, 1);
			// Shooting on, his burst and reload delays hold the next hit back.
			Host.RunSeconds(2f);
			Assert.Equal(AI.AIState.ATTACK_SHOOT, gunman.GetAIState());
			// After 3.5 seconds in all, the hero has taken exactly one revolver hit.
			Assert.Equal(100f - WeaponManager.GetInstance().rangeRevolverDamage, Health);
		}

		[Fact]
		public void OddKillsDropHealthOrAmmoAndEvenKillsDropCoinsWorthTheEnemysHealth()
		{
			StartLevel(2);
			string first = null;
			for(int kill = 1; kill <= 2; kill++)
			{
				AI enemy = Spawn(AI.AIType.MEELE_KICK, 8f);
				Host.Step();
				enemy.ReduceHealth(1000f, enemy.transform.position);
				// Waiting for the count to equal the kill number makes each kill add exactly one
				// pickup.
				Assert.True(RunUntil(() => Object.FindObjectsOfType<Collectables>().Length == kill, 1f));
				Host.Step();
				// Only the first kill's drop type is kept, since `??` leaves it once set.
				first = first ?? Object.FindObjectOfType<Collectables>().transform.parent.tag;
			}
			Assert.Contains(first, new[] { "HealthKit", "AmmoRevolver" });
			Collectables coins = Object.FindObjectsOfType<Collectables>().Single(c => c.transform.parent.tag == "Coin");
			// The second kill's coin pickup is worth 20.
			Assert.Equal(20, coins.collectableCoins);
			Assert.Equal(2, PlayerManager.GetInstance().GetKilledEnemies());

			// A gunman's pickup holds as much ammo as his gun's shot takes.
			AI gunman = Spawn(AI.AIType.RANGE_REVOLVER, 8f);
			Host.Step();
			gunman.ReduceHealth(1000f, gunman.transform.position);
			Assert.True(RunUntil(() => Object.FindObjectsOfType<Collectables>().Length == 3, 1f));
			// With three pickups present, the gunman's is chosen by ordering on instance ID.
			Collectables drop = Object.FindObjectsOfType<Collectables>().OrderBy(c => c.GetInstanceID()).Last();
			Assert.Equal(WeaponManager.GetInstance().rangeRevolverDamage, drop.collectableAmmo);
		}

		[Fact]
		public void ABarrelBlastHurtsEveryoneWithinItsRadiusOnce()
		{
			StartLevel(2);
			Explosive barrel = GameObject.Find("ExplosiveBarrel1").GetComponent<Explosive>();
			float x = barrel.transform.position.x;
			AI near = Spawn(AI.AIType.RANGE_SHOTGUN, x - 2.5f), beyond = Spawn(AI.AIType.RANGE_SHOTGUN, x - 6f);
			Host.Step();
			barrel.SendMessage("GoBoom");
			// The blast is set off twice, once by message and once directly, yet the near enemy
			// loses the barrel's damage only once from its 300 health.
			barrel.GoBoom();
			Assert.Equal(300f - barrel.damage, near.health);
			// At 6 units the second enemy lies outside the radius and is untouched, as is the
			// distant hero.
			Assert.Equal(300f, beyond.health);
			Assert.Equal(100f, Health);
			Assert.False(barrel.renderer.enabled);
			// The barrel is hidden at once and removed about a second later.
			Host.RunSeconds(1.1f);
			Assert.True(!barrel);
		}

		[Fact]
		public void ARollingBarrelSetsOffWhenSeenAndBurstsAtTheHerosTouch()
		{
			StartLevel(3);
			GameObject barrel = GameObject.Find("RollingBarrel1");
			float start = barrel.transform.position.x;
			Host.KeyDown(KeyCode.RightArrow);
			// The barrel starts rolling toward the hero once he walks close enough for it to be
			// seen.
			Assert.True(RunUntil(() => barrel.transform.position.x < start - 0.5f, 4f));
			// Met while it is still on screen once the camera settles on the stopped hero.
			Assert.True(RunUntil(() => barrel.transform.position.x - HeroX < 6f, 2f));
			Host.KeyUp(KeyCode.RightArrow);
			// Standing still, the hero waits for the rolling barrel to reach him; it costs him its
			// damage exactly once.
			Assert.True(RunUntil(() => Health < 100f, 3f));
			Assert.Equal(100f - barrel.GetComponent<RollingBarrel>().damage, Health);
			Assert.False(barrel.transform.Find("RollingBarrel/L1_Barrel").renderer.enabled);
			Host.RunSeconds(1.1f);
			Assert.True(!barrel);
		}

		[Fact]
		public void BottlesComeFromOffScreenEveryDelayForTheDurationThenPauseAndNoneOnceTheGameIsOver()
		{
			StartLevel(3);
			BottleSpawnManager spawner = Object.FindObjectOfType<BottleSpawnManager>();
			List<float> thrown = new List<float>();
			Dynamite last = null;
			// Records when each new bottle comes, over `seconds`.
			void Watch(float seconds, bool alive)
			{
				for(float t = 0f; t < seconds; t += Host.FrameTime)
				{
					// Kept alive, so that the level goes on.
					if(alive)
						PlayerManager.GetInstance().playerHealth = 100f;
					Host.Step();
					// A new bottle is recognised as the one last in instance-ID order that has a
					// rigidbody, different from the last one recorded.
					Dynamite bottle = Object.FindObjectsOfType<Dynamite>().Where(d => d.isBottle && d.rigidbody != null).OrderBy(d => d.GetInstanceID()).LastOrDefault();
					if(bottle == null || bottle == last)
						continue;
					last = bottle;
					thrown.Add(t);
					Vector3 view = Camera.main.WorldToViewportPoint(bottle.transform.position);
					Assert.True(view.x < 0f || view.x > 1f);
					// A bottle entering from the left must move right, and one from the right must
					// move left.
					Assert.True(view.x < 0f == bottle.rigidbody.velocity.x > 0f);
				}
			}
			Watch(20f, true);
			// After startingTimeInterval, one each delay while the duration lasts, then the pause.
			Assert.Equal(4, thrown.Count);
			// The first throw may be up to 0.1 seconds early or 0.2 seconds late of
			// startingTimeInterval, since time advances in whole frames.
			Assert.InRange(thrown[0], spawner.startingTimeInterval - 0.1f, spawner.startingTimeInterval + 0.2f);
			Assert.Equal(spawner.delay, thrown[1] - thrown[0], 1);

			// Once the game is over, no later cycle throws one.
			PlayerManager.GetInstance().ApplyDamage(1000f, false);
			Assert.True(RunUntil(() => GameManager.GetInstance().GetGameState() == State.GAME_OVER, 3f));
			thrown.Clear();
			// With `alive` false the hero is not healed, so the game stays over while frames run.
			Watch(20f, false);
			Assert.Empty(thrown);
		}

		[Fact]
		public void PerformanceOptimizerDropsCloudsAndWagonOnlyAtOrBelowTheMemoryRequirement()
		{
			int memory = SystemInfo.systemMemorySize;
			try
			{
				// At exactly the memory requirement the optimizer removes clouds and the wagon;
				// one megabyte more keeps the wagon.
				SystemInfo.systemMemorySize = PerformanceOptimizer.memoryRequirement;
				StartLevel(2);
				Assert.Null(GameObject.Find("Cloud1"));
				Assert.Null(GameObject.Find("Wagon"));
				SystemInfo.systemMemorySize = PerformanceOptimizer.memoryRequirement + 1;
				StartLevel(2);
				Assert.NotNull(GameObject.Find("Wagon"));
			}
			finally
			{
				// Restoring the static memory size stops it from leaking into later tests, since
				// Fresh does not reset it.
				SystemInfo.systemMemorySize = memory;
			}
		}
	}
}

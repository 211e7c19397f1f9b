/*
 * Plays the level scenes end to end by feeding simulated keys, touches and GUI clicks to Host,
 * advancing it by frames or seconds, then asserting game state, saved preferences and what the
 * frame's GUI drew. The static properties call GetInstance on every read and cache nothing, so
 * after a restart or a new level they reach whatever the managers hold then. Shoot, Touch, Tap and
 * Pickup build inputs and objects on top of Host. Touch keeps its finger position in a static
 * field between phases, so a Began must come before the Ended that uses it. Nearly every test ends
 * by asserting that Host recorded no exceptions.
 */
using System;
using System.Linq;

namespace Game.Tests
{
	// The hero's play in the level scenes, then the rules they
	// rest on.
	public class PlayTests
	{
		static GameManager Game { get { return GameManager.GetInstance(); } }
		static PlayerManager Player { get { return PlayerManager.GetInstance(); } }
		/// <summary>
		/// Goes through the player manager's pControl on each read, so it follows the character
		/// swapped in by LoadCharacter.
		/// </summary>
		static PlayerController Hero { get { return Player.pControl; } }
		static WeaponManager Weapons { get { return WeaponManager.GetInstance(); } }
		static float HeroX { get { return Hero.transform.position.x; } }

		// A standing shot leaves a tenth of a second into its clip: the key is held past that.
		static void Shoot()
		{
			Host.KeyDown(KeyCode.Space);
			// Holding 0.2 s, double the tenth of a second, lets the shot leave before release; the
			// Step after KeyUp lets the release frame be processed.
			Host.RunSeconds(0.2f);
			Host.KeyUp(KeyCode.Space);
			Host.Step();
		}

		// The frame's GUI draws with this texture (the on-screen buttons, the HUD).
		static GUI.DrawCall[] Drawn(string texture)
		{
			// Returns an array so callers can use Single, Empty or First; an empty array means
			// nothing was drawn with that texture this frame.
			return GUI.FrameDraws.Where(d => d.texture == texture).ToArray();
		}

		// A finger on the on-screen button drawn with this texture (touches count y from the
		// bottom); it stays where it began.
		static Vector2 finger;

		/// <summary>
		/// Only Began places the finger. Later phases reuse the stored position, so an Ended with
		/// no Began before it touches wherever the last finger was, or (0,0) at first.
		/// </summary>
		static void Touch(string texture, TouchPhase phase)
		{
			if(phase == TouchPhase.Began)
			{
				// First throws if the button was not drawn in the current frame, so a test fails
				// here when the control is hidden.
				Rect r = Drawn(texture).First().rect;
				// GUI rects count y from the top and touches from the bottom, so y is flipped: a
				// button centred at y 100 on a 720-high screen is touched at y 620.
				finger = new Vector2(r.center.x, UnityEngine.Screen.height - r.center.y);
			}
			// The fixed fingerId keeps every phase on one finger; the Step lets the game read the
			// touch in its own frame.
			Host.Touches(new Touch { fingerId = 1, position = finger, phase = phase });
			Host.Step();
		}

		static void Tap(string texture)
		{
			// Began and Ended each get their own frame, so a tap spans two frames.
			Touch(texture, TouchPhase.Began);
			Touch(texture, TouchPhase.Ended);
		}

		/// <summary>
		/// Counts every Bullet in the scene, whoever fired it.
		/// </summary>
		static int Bullets { get { return Object.FindObjectsOfType<Bullet>().Length; } }

		// A pickup a step ahead of the hero: coins (the kill count is even), or a boss fight kit.
		static GameObject Pickup(float ahead, string kitTag = null)
		{
			// Spawns 1.2 units above the hero and `ahead` units along x, so a negative value puts
			// it behind; the 40 coins and 12 rounds set below are the numbers later tests expect.
			GameObject drop = Object.Instantiate(Resources.Load("Prefabs/Collectables/collectable"), Hero.transform.position + new Vector3(ahead, 1.2f, 0f), Quaternion.identity) as GameObject;
			drop.GetComponentInChildren<Collectables>().collectableCoins = 40;
			drop.GetComponentInChildren<Collectables>().collectableAmmo = 12;
			// With no tag the prefab's own tag stays; a tag also sets the boss-fight kit flag.
			if(kitTag != null)
			{
				drop.tag = kitTag;
				drop.GetComponentInChildren<Collectables>().isBossFightHealthKit = true;
			}
			return drop;
		}

		[Fact]
		public void FromTheLoadoutLevelOnePlaysToCompleteAndTheMapShowsWhatItSaved()
		{
			// From a fresh save, goes through the menu to Level 1, the comic, inventory and
			// tutorial, then to level complete and the map.
			TestGame.Fresh();
			OpenMenu();
			foreach(string button in new[] { "MainMenu_Play", "level0", "startGame" })
				Click(button);
			Host.RunSeconds(2.5f);
			Assert.Equal("Level 1", Application.loadedLevelName);
			Assert.True(Game.isLevelLoaded && Camera.main.GetComponent<CameraFollow>().moveCamera);
			Click("SkipComic");
			Assert.Equal(GameManager.GameState.INVENTORY, Game.GetGameState());
			Assert.False(Hero.GetComponent<InputController>().ShowControls);
			// Ten seconds in inventory must spawn no enemy and cost no health.
			Host.RunSeconds(10f);
			Assert.Empty(Object.FindObjectsOfType<AI>());
			Assert.Equal(100f, Player.playerHealth);
			foreach(string button in new[] { "rightBtn", "rightBtn", "Tutorial_ok" })
				Click(button);
			Assert.Equal(GameManager.GameState.IN_GAME, Game.GetGameState());
			Assert.Equal(1, PlayerPrefManager.GetInt(PlayerVariable.IsTutorialComplete));
			Host.RunSeconds(4f);
			Assert.True(Hero.GetComponent<InputController>().ShowControls);
			// This is the level's only score, which is why 30 shows up as level, total and label.
			Player.AddScore(30);
			GameObject coins = Pickup(2f);
			Host.KeyDown(KeyCode.RightArrow);
			// `!coins` uses Unity's object truth test, true once the pickup is destroyed.
			Assert.True(RunUntil(() => !coins, 2f));
			// Moved a unit short of the level end so the walk right reaches it.
			Hero.transform.position = new Vector3(Example.Scenes.LevelEndX(1) - 1f, 0f, 0f);
			Assert.True(RunUntil(() => Game.GetGameState() == GameManager.GameState.LEVEL_COMPLETE, 3f));
			// Money 40 is exactly the pickup's collectableCoins.
			Assert.Equal(40, PlayerPrefManager.GetInt(PlayerVariable.Money));
			// Level 1 is score index 0; the level-two test reads index 1.
			Assert.Equal(30, Player.GetScore(0));
			Assert.Equal(30, Player.GetTotalScore());
			Assert.Equal(1, PlayerPrefManager.GetInt("chapter1Status"));
			Assert.Equal(1, PlayerPrefManager.GetInt("coinBagsCollected"));
			Assert.Equal("30", Text("LevelComplete/scoreText"));
			Click("LevelComplete_Next");
			Assert.Equal(GameManager.GameState.LEVEL_SELECTION, Game.GetGameState());
			Assert.Equal("30", Text("BG/ScoreLabel/score0"));
			Assert.Equal("40", Text("LevelSelection/coinText"));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void TheHeroRunsJumpsTwiceFallsOffAnEdgeAndTheCameraFollows()
		{
			StartLevel(2);
			CameraFollow cam = Camera.main.GetComponent<CameraFollow>();
			Host.KeyDown(KeyCode.RightArrow);
			Host.RunSeconds(1f);
			Assert.Equal(PlayerState.Move, Hero.GetCurrentPlayerState());
			// While running right the camera stays ahead of the hero.
			Assert.True(HeroX > 4f && Camera.main.transform.position.x > HeroX);
			Host.KeyUp(KeyCode.RightArrow);
			// Two frames after release let the hero stop before x is taken.
			Host.Run(2);
			float x = HeroX;
			Press(KeyCode.UpArrow);
			Assert.True(Hero.IsJumping && cam.freezeY && Hero.transform.position.y > 0f);
			Host.RunSeconds(0.2f);
			float y = Hero.transform.position.y;
			// The second press 0.2 s into the jump must give a double jump.
			Press(KeyCode.UpArrow);
			Assert.Equal(PlayerState.DoubleJump, Hero.GetCurrentPlayerState());
			Host.RunSeconds(0.3f);
			Assert.True(Hero.transform.position.y > y + 1f);
			Assert.True(RunUntil(() => !Hero.IsJumping, 3f));
			Assert.Equal(PlayerState.Idle, Hero.GetCurrentPlayerState());
			// Jumping in place keeps x to two decimals.
			Assert.Equal(x, HeroX, 2);
			Touch("leftN", TouchPhase.Began);
			Host.RunSeconds(0.5f);
			Assert.True(Hero.FacingLeft && HeroX < x - 2f);
			Touch("leftN", TouchPhase.Ended);
			Assert.False(Hero.IsMoving);
			// Placed a unit before the end of the first segment, so walking right runs off the
			// edge.
			Hero.transform.position = new Vector3(Example.Scenes.SegmentLength - 1f, 0f, 0f);
			Touch("rightN", TouchPhase.Began);
			Assert.True(RunUntil(() => Hero.GetCurrentPlayerState() == PlayerState.Fall, 1f));
			// The camera must follow the fall below y 0.
			Assert.True(RunUntil(() => Hero.transform.position.y < -3f && Camera.main.transform.position.y < 0f, 2f));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void TheHeroSwitchesGunsShootsWithAFlashAndAnEmptyShotgunOnlyClicks()
		{
			// Shotgun is unlocked but empty, for the dry click later.
			StartLevel(2, () =>
			{
				PlayerPrefManager.SetInt("unlockShotgun", 1);
				PlayerPrefManager.SetInt("ammoShotgun", 0);
			});
			Assert.Equal(WeaponType.None, Weapons.GetActiveWeaponType());
			// With no weapon a shot makes no bullet.
			Shoot();
			Assert.Equal(0, Bullets);
			Tap("switch_NoneN");
			Assert.Equal(WeaponType.Revolver, Weapons.GetActiveWeaponType());
			Assert.True(Hero.gunTransform.Find("Revolver").GetComponent<Renderer>().enabled);
			int ammo = Weapons.revolver.ammunition;
			Host.KeyDown(KeyCode.Space);
			// Four held frames are enough for one revolver bullet and its muzzle flash.
			Host.Run(4);
			Assert.Equal(1, Bullets);
			Assert.True(Hero.flashRenderer.enabled);
			Host.KeyUp(KeyCode.Space);
			// The flash must be off 0.2 s after release.
			Host.RunSeconds(0.2f);
			Assert.False(Hero.flashRenderer.enabled);
			Bullet bullet = Object.FindObjectOfType<Bullet>();
			Assert.True(bullet.transform.position.x > HeroX + 3f && bullet.playerShotThis);
			Touch("shootN", TouchPhase.Began);
			Host.Run(4);
			Touch("shootN", TouchPhase.Ended);
			// The touch shot spends the second round: two down from where it started.
			Assert.Equal(ammo - 2, Weapons.revolver.ammunition);
			Press(KeyCode.LeftControl);
			// On this save the switch order runs None, Revolver, Shotgun and back to None.
			Assert.Equal(WeaponType.Shotgun, Weapons.GetActiveWeaponType());
			// The switch button's texture follows the active weapon.
			Assert.Single(Drawn("switch_ShotgunN"));
			Assert.Empty(Drawn("switch_RevolverN"));
			Shoot();
			Assert.DoesNotContain(Object.FindObjectsOfType<Bullet>(), b => b.weaponType == WeaponType.Shotgun);
			Assert.Equal(0, Weapons.shotgun.ammunition);
			Press(KeyCode.LeftControl);
			Assert.Equal(WeaponType.None, Weapons.GetActiveWeaponType());
			Click("pauseN");
			Click("Pause_Menu");
			// Leaving through the pause menu saves the revolver's ammo.
			Assert.Equal(ammo - 2, PlayerPrefManager.GetInt(PlayerVariable.AmmoRevolver));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void PunchesAndKicksOnTheTouchButtonsHitTheEnemyAhead()
		{
			StartLevel(2);
			// A kick enemy 1.8 units ahead, within reach of the fist.
			AI enemy = AISpawnManager.GetInstance().LoadAIPrefab(AI.AIType.MEELE_KICK, new Vector3(HeroX + 1.8f, 0.1f, 0f)).GetComponent<AI>();
			Host.Run(2);
			ComboController combo = Hero.GetComponent<ComboController>();
			// No gun, so no shoot button; the melee buttons are used.
			Assert.Empty(Drawn("shootN"));
			Tap("punchN");
			Assert.Equal(ComboState.Punch, combo.GetState());
			Assert.True(combo.meleeTrigger.activeSelf);
			// The enemy starts at 50 health, so one punch leaves 50 minus the melee damage.
			Assert.Equal(50f - Weapons.melee.weaponDamage, enemy.health);
			// The next punch is only taken once the combo is back to WaitForInput.
			Assert.True(RunUntil(() => combo.GetState() == ComboState.WaitForInput, 1f));
			Tap("punchN");
			Assert.Equal(50f - 2 * Weapons.melee.weaponDamage, enemy.health);
			Assert.True(RunUntil(() => combo.GetState() == ComboState.WaitForInput, 1f));
			Tap("kickN");
			Assert.Equal(ComboState.Kick_Normal, combo.GetState());
			Tap("kickN");
			// A second kick tap during a normal kick turns it into a lunge within 0.6 s.
			Assert.True(RunUntil(() => combo.GetState() == ComboState.Kick_Lunge, 0.6f));
			Assert.True(combo.lungeKickTrigger.activeSelf && combo.lungeKickTrail.activeSelf);
			Assert.True(RunUntil(() => combo.GetState() == ComboState.WaitForInput, 1f));
			Assert.True(enemy.health < 50f - Weapons.melee.weaponDamage);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void AfterAPunchEndsTheFistNoLongerHitsAnEnemyWalkingUp()
		{
			StartLevel(2);
			ComboController combo = Hero.GetComponent<ComboController>();
			Tap("punchN");
			Assert.True(RunUntil(() => combo.GetState() == ComboState.WaitForInput, 1f));
			AI enemy = AISpawnManager.GetInstance().LoadAIPrefab(AI.AIType.MEELE_KICK, new Vector3(HeroX + 1.8f, 0.1f, 0f)).GetComponent<AI>();
			Host.Run(2);
			// When the punch ends its trigger is off, so an enemy walking up takes no damage.
			Assert.False(combo.meleeTrigger.activeSelf);
			Assert.Equal(50f, enemy.health);
		}

		[Fact]
		public void BackupComesWhenChargedStaysAWhileAndIsRefusedBefore()
		{
			StartLevel(2);
			// Before the backup is charged, LeftShift spawns nothing and the icon shows disabled.
			Press(KeyCode.LeftShift);
			Assert.Empty(Object.FindObjectsOfType<AI>());
			Assert.Single(Drawn("veeruDisable"));
			Host.RunSeconds(15f);
			// After 15 s the charged button is drawn; tapping it spawns the partner, tagged as the
			// player's side.
			Assert.Single(Drawn("VeeruhealthBG"));
			Tap("VeeruhealthBG");
			AI partner = Object.FindObjectsOfType<AI>().Single(a => a.name == "AI_Veeru(Clone)");
			Assert.Equal("Player", partner.tag);
			Assert.True(RunUntil(() => Player.isBackupActive, 3f));
			Assert.Single(Drawn("veeruDisable"));
			// Backup stays active at most 10.5 s, then the partner is gone within 10 s more.
			Assert.True(RunUntil(() => Player.isBackupGone, 10.5f));
			Assert.False(Player.isBackupActive);
			Assert.True(RunUntil(() => !partner, 10f));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void CoinsHealthAndAmmoArePickedUpWithTheirPopups()
		{
			StartLevel(2);
			GameObject coins = Pickup(2f);
			Host.KeyDown(KeyCode.RightArrow);
			// Walking right into the coins turns them off within a second.
			Assert.True(RunUntil(() => !coins.activeSelf, 1f));
			Host.KeyUp(KeyCode.RightArrow);
			Assert.Equal(40, Player.levelCoins);
			BoomText popup = Camera.main.GetComponentsInChildren<BoomText>().Single();
			// The popup shows the 40 coins and is gone with the pickup within 0.6 s.
			Assert.Equal("40", popup.GetComponent<TextMesh>().text);
			Assert.Equal("CoinsPopup(Clone)", popup.name);
			Host.RunSeconds(0.6f);
			Assert.True(!popup && !coins);
			// 60 damage leaves 40 health, so the kit gives 40 plus medikitValue.
			Player.ApplyDamage(60f, false);
			GameObject kit = Pickup(-1f, "HealthKit"), full = Pickup(3f, "FullHealth");
			Host.Run(2);
			Assert.True(RunUntil(() => !kit.activeSelf, 1f));
			Assert.Equal(40f + Player.medikitValue, Player.playerHealth);
			Assert.Single(Camera.main.GetComponentsInChildren<BoomText>(), b => b.name == "HealthPopup(Clone)");
			Host.KeyDown(KeyCode.RightArrow);
			Assert.True(RunUntil(() => !full.activeSelf, 1f));
			Host.KeyUp(KeyCode.RightArrow);
			// The full-health pickup brings health back to 100 whatever it was.
			Assert.Equal(100f, Player.playerHealth);
			GameObject ammo = Pickup(2f);
			Host.Step();
			// The ammo tag is set after the pickup's first frame.
			ammo.tag = "AmmoRevolver";
			int rounds = Weapons.revolver.ammunition;
			Host.KeyDown(KeyCode.RightArrow);
			Assert.True(RunUntil(() => !ammo.activeSelf, 1f));
			// The 12 rounds are the pickup's collectableAmmo, added to the gun and saved.
			Assert.Equal(rounds + 12, Weapons.revolver.ammunition);
			Assert.Equal(rounds + 12, PlayerPrefManager.GetInt("ammoRevolver"));
			Assert.Equal("12", Camera.main.GetComponentsInChildren<BoomText>().Single(b => b.name == "AmmoPopup(Clone)").GetComponent<TextMesh>().text);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void TheHudShowsHealthCoinsScoreAmmoDynamiteTrackImpactAndPauses()
		{
			StartLevel(2, () => PlayerPrefManager.SetInt(PlayerVariable.DynamiteCount, 3));
			Assert.Single(Drawn("JayHPBar"));
			// The full bar width and the track pointer's x are taken before anything changes.
			float full = Drawn("hud-fill").Single().rect.width, track = Drawn("pointer").Single().rect.x;
			Assert.Contains(GUI.FrameDraws, d => d.text == "SCORE :0");
			// No gun yet, so no ammo count is drawn; LeftControl below brings out the revolver.
			Assert.Empty(Drawn("ammoCount"));
			Player.AddScore(20);
			Player.levelCoins = 15;
			Player.ApplyDamage(50f, false);
			Press(KeyCode.LeftControl);
			Host.KeyDown(KeyCode.RightArrow);
			Host.RunSeconds(0.5f);
			// 50 damage out of 100 halves the bar: a 200-wide fill draws 100 wide.
			Assert.Equal(full / 2f, Drawn("hud-fill").Single().rect.width, 0);
			// The impact overlay fades, alpha below 1, and is gone after two more seconds.
			Assert.True(Drawn("impact_FX").Single().color.a < 1f);
			// The pointer moves right as the hero walks right.
			Assert.True(Drawn("pointer").Single().rect.x > track);
			Assert.Contains(GUI.FrameDraws, d => d.text == "SCORE :20");
			Assert.Contains(GUI.FrameDraws, d => d.text == "15");
			Assert.Contains(GUI.FrameDraws, d => d.text == "3");
			Assert.Contains(GUI.FrameDraws, d => d.text == Weapons.revolver.ammunition.ToString());
			Host.RunSeconds(2f);
			Assert.Empty(Drawn("impact_FX"));
			Click("pauseN");
			Assert.Equal(GameManager.GameState.PAUSE, Game.GetGameState());
			// Pause stops time and hides the HUD.
			Assert.Equal(0f, Time.timeScale);
			Assert.Empty(Drawn("JayHPBar"));
			Assert.True(GameObject.Find("Pause") != null && GameObject.Find("GameOver") == null);
			Click("Pause_Resume");
			Assert.Equal(GameManager.GameState.IN_GAME, Game.GetGameState());
			Assert.Equal(1f, Time.timeScale);
			// After this, the restart builds Veeru's player with its own HP bar and full health.
			Game.LoadCharacter("Veeru");
			Click("pauseN");
			Click("Pause_Restart");
			Host.Run(2);
			Assert.Equal("Player_Veeru(Clone)", Player.playerObject.name);
			Assert.Single(Drawn("VeeruHPBar"));
			Assert.Equal(100f, Player.playerHealth);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void RapidFireShootsEveryFireRateWhileHeldUntilTheClipIsEmptyOthersOncePerPressAndRunningShotsWait()
		{
			StartLevel(2, () =>
			{
				PlayerPrefManager.SetInt("unlockSMG", 1);
				PlayerPrefManager.SetInt("ammoSMG", 12);
			});
			Press(KeyCode.LeftControl);
			// One press of the held revolver spends one round, even with the key down a full
			// second.
			int rounds = Weapons.revolver.ammunition;
			Host.KeyDown(KeyCode.Space);
			Host.RunSeconds(1f);
			Host.KeyUp(KeyCode.Space);
			Assert.Equal(rounds - 1, Weapons.revolver.ammunition);
			// The 1.6 s wait lets the revolver fire again.
			Host.RunSeconds(1.6f);
			Host.KeyDown(KeyCode.RightArrow);
			Assert.True(RunUntil(() => Hero.IsMoving, 1f));
			Host.KeyDown(KeyCode.Space);
			Host.RunSeconds(0.25f);
			// A shot taken while running is held back: still unfired 0.25 s after the press, gone
			// by 0.35 s.
			Assert.Equal(rounds - 1, Weapons.revolver.ammunition);
			Host.RunSeconds(0.1f);
			Assert.Equal(rounds - 2, Weapons.revolver.ammunition);
			Host.KeyUp(KeyCode.Space);
			Host.KeyUp(KeyCode.RightArrow);
			Host.RunSeconds(1f);
			Press(KeyCode.LeftControl);
			Assert.Equal(WeaponType.SMG, Weapons.GetActiveWeaponType());
			Host.KeyDown(KeyCode.Space);
			Host.RunSeconds(1f);
			int spent = 12 - Weapons.subMachineGun.ammunition;
			// Rounds spent in one held second run from 0.8 s to a full second of fire rate: at a
			// 0.1 s rate, 8 to 11.
			Assert.InRange(spent, (int)(0.8f / Weapons.subMachineGun.fireRate), (int)(1f / Weapons.subMachineGun.fireRate) + 1);
			Host.RunSeconds(1f);
			Assert.Equal(0, Weapons.subMachineGun.ammunition);
			// Once the clip is empty shooting stops, though the key is still held.
			Assert.False(Hero.IsShooting);
			Host.KeyUp(KeyCode.Space);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void AShotgunShotIsABurstOfTwoPelletsButOneOnTheLastRound()
		{
			StartLevel(2, () =>
			{
				PlayerPrefManager.SetInt("unlockShotgun", 1);
				PlayerPrefManager.SetInt("ammoShotgun", 3);
			});
			// Two switches reach the shotgun on this save.
			Press(KeyCode.LeftControl);
			Press(KeyCode.LeftControl);
			Host.KeyDown(KeyCode.Space);
			Assert.True(RunUntil(() => Weapons.shotgun.ammunition == 2, 0.3f));
			Host.Step();
			Assert.Equal(2, Weapons.shotgun.ammunition);
			// A round goes, a frame later still only one, then the second within 0.1 s: two
			// pellets, 3 down to 1.
			Assert.True(RunUntil(() => Weapons.shotgun.ammunition == 1, 0.1f));
			Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Count(b => b.weaponType == WeaponType.Shotgun));
			Host.KeyUp(KeyCode.Space);
			// The wait lets the shotgun fire again; the last round gives one pellet.
			Host.RunSeconds(2.5f);
			Shoot();
			Host.RunSeconds(0.1f);
			Assert.Equal(0, Weapons.shotgun.ammunition);
			Assert.Single(Object.FindObjectsOfType<Bullet>(), b => b.weaponType == WeaponType.Shotgun);
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void KickTapsWithinHalfASecondMakeANormalKickALungeOrASpin()
		{
			StartLevel(2);
			ComboController combo = Hero.GetComponent<ComboController>();
			foreach(int taps in new[] { 1, 2, 3 })
			{
				for(int i = 0; i < taps; i++)
					Tap("kickN");
				Assert.Equal(ComboState.Kick_Normal, combo.GetState());
				// Every kick starts normal and stays normal past 0.25 s, then changes by 0.55 s.
				Host.RunSeconds(0.25f);
				Assert.Equal(ComboState.Kick_Normal, combo.GetState());
				Assert.True(RunUntil(() => combo.GetState() != ComboState.Kick_Normal, 0.3f));
				// The tap count picks the ending: one goes back to waiting, two lunge, three spin.
				ComboState finish = new[] { ComboState.WaitForInput, ComboState.Kick_Lunge, ComboState.Kick_360 }[taps - 1];
				Assert.Equal(finish, combo.GetState());
				Assert.Equal(taps == 3, combo.spinKickTrigger.activeSelf && combo.spinKickTrail.activeSelf);
				if(taps == 3)
				{
					// A fourth tap during the spin is ignored.
					Tap("kickN");
					Assert.Equal(finish, combo.GetState());
				}
				Assert.True(RunUntil(() => combo.GetState() == ComboState.WaitForInput, 1f));
				// The 0.6 s idle keeps each round's taps apart from the last.
				Host.RunSeconds(0.6f);
			}
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void HealthStaysWithinZeroAndMaxAndDeathEndsInGameOverAfterTwoSeconds()
		{
			StartLevel(2);
			// Healing at full health stays at the maximum.
			Player.ConsumeHealth(50);
			Assert.Equal(Player.maxHealth, Player.playerHealth);
			GameObject shot = Object.Instantiate(Resources.Load(Example.Scenes.BulletPath), Hero.transform.position + Vector3.up, Quaternion.identity) as GameObject;
			shot.GetComponent<Bullet>().playerShotThis = false;
			shot.GetComponent<Bullet>().damage = 30f;
			Host.Run(2);
			// An enemy bullet's 30 damage takes 100 to 70 and the bullet is destroyed.
			Assert.True(!shot && Player.playerHealth == 70f);
			// Overkill clamps health to 0 and kills the hero.
			Player.ApplyDamage(500f, true);
			Assert.Equal(0f, Player.playerHealth);
			Assert.Equal(PlayerState.DEAD, Hero.GetCurrentPlayerState());
			Assert.False(Hero.GetComponent<InputController>().ShowControls);
			Host.RunSeconds(1.8f);
			Assert.Equal(GameManager.GameState.IN_GAME, Game.GetGameState());
			// Game over comes between 1.8 and 2.1 s after death.
			Host.RunSeconds(0.3f);
			Assert.Equal(GameManager.GameState.GAME_OVER, Game.GetGameState());
			Click("GameOver_Restart");
			Assert.Equal(GameManager.GameState.IN_GAME, Game.GetGameState());
			Assert.Equal(100f, Player.playerHealth);
			Press(KeyCode.UpArrow);
			Player.ApplyDamage(100f, false);
			// Killed mid-jump, the hero keeps the jump state and dies on landing.
			Assert.Equal(PlayerState.Jump, Hero.GetCurrentPlayerState());
			Assert.True(RunUntil(() => Hero.GetCurrentPlayerState() == PlayerState.DEAD, 2f));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void TheLevelEndStopsTheEnemiesAndLaterEndsAreIgnoredAFallEndsTheGame()
		{
			StartLevel(2);
			AISpawnManager spawner = AISpawnManager.GetInstance();
			// An enemy far away, added to the spawner's list.
			spawner.SpawnedEnemies.Add(spawner.LoadAIPrefab(AI.AIType.MEELE_KICK, new Vector3(50f, 0.1f, 0f)));
			Hero.transform.position = new Vector3(Example.Scenes.LevelEndX(2) - 1f, 0f, 0f);
			Host.Run(3);
			// At the level end the hero keeps walking and the controls hide.
			Assert.True(Game.isReachedLevelEnd && Hero.IsMoving);
			Assert.False(Hero.GetComponent<InputController>().ShowControls);
			Host.RunSeconds(1f);
			// Within a second of the end, no enemy is left.
			Assert.Null(Object.FindObjectOfType<AI>());
			Hero.transform.position = new Vector3(HeroX, -8f, 0f);
			Host.RunSeconds(1f);
			// A fall after the level end completes the level, with no game over, even 2.5 s on.
			Assert.Equal(GameManager.GameState.LEVEL_COMPLETE, Game.GetGameState());
			Host.RunSeconds(2.5f);
			Assert.Equal(GameManager.GameState.LEVEL_COMPLETE, Game.GetGameState());
			StartLevel(3);
			// Level 3 ends in a boss fight trigger, not a level end.
			Assert.Null(GameObject.Find("LevelEndTrigger"));
			Assert.NotNull(GameObject.Find("BossFightTrigger"));
			StartLevel(2);
			Hero.transform.position = new Vector3(20f, -9f, 0f);
			Host.Run(2);
			// A fall in level 2 hides the mesh, stops the camera and ends in game over within 2.1
			// s.
			Assert.False(Hero.GetComponentInChildren<SkinnedMeshRenderer>().enabled);
			Assert.False(Camera.main.GetComponent<CameraFollow>().moveCamera);
			Assert.True(RunUntil(() => Game.GetGameState() == GameManager.GameState.GAME_OVER, 2.1f));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void ALevelKeepsItsBestScoreAddsItsCoinsToMoneyAndOpensTheNextBonusLevel()
		{
			foreach(int score in new[] { 50, 20 })
			{
				// Each run sets money 100 and level-one and total scores of 70.
				StartLevel(2, () =>
				{
					PlayerPrefManager.SetInt(PlayerVariable.Money, 100);
					PlayerPrefManager.SetInt(PlayerVariable.LevelScore + 0, 70);
					PlayerPrefManager.SetInt(PlayerVariable.TotalScore, 70);
				});
				Player.AddScore(score);
				Player.levelCoins = 30;
				Player.ApplyDamage(score == 20 ? 0f : 10f, false);
				Game.SetGameState(GameManager.GameState.LEVEL_COMPLETE);
				// Money is 100 plus the 30 level coins.
				Assert.Equal(130, PlayerPrefManager.GetInt(PlayerVariable.Money));
				Assert.Equal(score, Player.GetScore(1));
				Assert.Equal(70 + score, Player.GetTotalScore());
				Assert.Equal(1, PlayerPrefManager.GetInt(PlayerVariable.BonusUnlocks));
				// Only the run with no damage counts a full-health level.
				Assert.Equal(score == 20 ? 1 : 0, PlayerPrefManager.GetInt(PlayerVariable.Ach_LevelsCompletedWithFullHealth));
				Assert.Equal("30", Text("LevelComplete/coinsText"));
			}
			// The second run's 20 drops to 10; completing again keeps the best 20 and a total of
			// 70 plus 20.
			Player.AddScore(-10);
			Game.SetGameState(GameManager.GameState.LEVEL_COMPLETE);
			Assert.Equal(20, Player.GetScore(1));
			Assert.Equal(90, Player.GetTotalScore());
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void DynamiteLeavesTheHandMidThrowBlastsTheEnemyAndNoneIsThrownWithoutAny()
		{
			StartLevel(2, () => PlayerPrefManager.SetInt(PlayerVariable.DynamiteCount, 1));
			// An enemy 6 units ahead, in the dynamite's reach.
			AI enemy = AISpawnManager.GetInstance().LoadAIPrefab(AI.AIType.MEELE_KICK, new Vector3(HeroX + 6f, 0.1f, 0f)).GetComponent<AI>();
			// With no gun out, LeftAlt throws nothing.
			Press(KeyCode.LeftAlt);
			Assert.NotEqual(PlayerState.Throw, Hero.GetCurrentPlayerState());
			Press(KeyCode.LeftControl);
			Press(KeyCode.LeftAlt);
			Assert.Equal(PlayerState.Throw, Hero.GetCurrentPlayerState());
			Assert.True(RunUntil(() => Object.FindObjectOfType<Dynamite>() != null, 0.3f));
			// The one stick is spent as it leaves the hand.
			Assert.Equal(0, Weapons.dynamiteCount);
			Dynamite bomb = Object.FindObjectOfType<Dynamite>();
			Assert.True(RunUntil(() => bomb.transform.Find("Explosion(Clone)") != null, 1f));
			Assert.Equal(AI.AIState.DEAD, enemy.GetAIState());
			Assert.True(RunUntil(() => Hero.GetCurrentPlayerState() == PlayerState.Idle, 1f));
			// With none left, neither the button nor the key throws.
			Tap("throwN");
			Press(KeyCode.LeftAlt);
			Assert.NotEqual(PlayerState.Throw, Hero.GetCurrentPlayerState());
			Host.RunSeconds(1f);
			Assert.Null(Object.FindObjectOfType<Dynamite>());
			Click("pauseN");
			Click("Pause_Menu");
			Assert.Equal(0, PlayerPrefManager.GetInt(PlayerVariable.DynamiteCount));
			Assert.Empty(Host.Exceptions);
		}
	}
}

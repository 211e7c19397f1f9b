using System.Collections.Generic;
using System.Linq;
using Example;

namespace Game.Tests
{
	// The boss fights that end levels 3, 6, 9 and 12 -- the intro, the fight, the backup
	// waves, the defeat -- and the rules the fight rests on.
	public class BossTests
	{
		static BossFightManager Fight
		{
			get { return BossFightManager.GetInstance(); }
		}

		static Transform Hero
		{
			get { return PlayerManager.GetInstance().playerObject.transform; }
		}

		// The level started from the map, the hero set down short of the fight and walking right
		// until the intro reaches `until`.
		static BossAI Start(int level, BossSequenceState until = BossSequenceState.Done)
		{
			StartLevel(level);
			Hero.position = new Vector3(Scenes.LevelEndX(level) - 6f, 0.05f, 0f);
			Host.KeyDown(KeyCode.RightArrow);
			RunUntil(() => Fight.GetSequenceState() == until, 14f);
			Host.KeyUp(KeyCode.RightArrow);
			Assert.Equal(until, Fight.GetSequenceState());
			return Object.FindObjectOfType<BossAI>();
		}

		static string Clip(BossAI boss)
		{
			foreach(AnimationState s in boss.transform.Find("Base").GetComponent<Animation>())
				if(s.enabled)
					return s.name;
			return "";
		}

		// The boss's health bar: its fill, drawn after its empty frame.
		static GUI.DrawCall BarFill()
		{
			return GUI.FrameDraws.SkipWhile(d => d.texture != "hudEmpty").FirstOrDefault(d => d.texture == "hud-fill");
		}

		[Fact]
		public void Level3IntroFightAndGabbarRunningAwayEndInLevelCompleteAndTheMapShowsTheScore()
		{
			PlayerPrefManager.SetInt(PlayerVariable.LastUnlockedLevel, 2);
			BossAI gabbar = Start(3, BossSequenceState.BossAnimation);
			Camera cam = Camera.main;
			Assert.Equal(BossAI.BossAIType.GABBAR, gabbar.bossType);
			Assert.Equal(4.5f, cam.orthographicSize, 2);
			Assert.Equal("AI_StampingFeet", Clip(gabbar));
			Assert.False(Hero.GetComponent<InputController>().ShowControls);
			Assert.Null(BarFill());
			float health = PlayerManager.GetInstance().playerHealth;

			// The taunt's stray stomp event hurts nobody; the camera zooms back, the hero walks in.
			RunUntil(() => Fight.GetSequenceState() == BossSequenceState.Done, 10f);
			float done = Time.time;
			Host.Step();
			Assert.Equal(health, PlayerManager.GetInstance().playerHealth);
			Assert.Equal(5f, cam.orthographicSize, 2);
			Assert.True(Hero.GetComponent<InputController>().ShowControls);
			Assert.False(gabbar.transform.Find("Base/belt_geo").gameObject.activeSelf);
			float half = cam.orthographicSize * cam.aspect;
			Assert.Equal(cam.transform.position.x - half, Fight.wall1.position.x, 1);
			Assert.Equal(cam.transform.position.x + half, Fight.wall2.position.x, 1);
			Assert.True(Fight.wall1.gameObject.activeSelf && Fight.wall2.gameObject.activeSelf);
			Assert.NotNull(BarFill());

			// Revolver out, close in, shoot and kick until he gives up.
			Press(KeyCode.LeftControl);
			for(int i = 0; i < 900 && gabbar.health > 0; i++)
			{
				if(gabbar.transform.position.x - Hero.position.x > 1.8f)
					Host.KeyDown(KeyCode.RightArrow);
				else
					Host.KeyUp(KeyCode.RightArrow);
				if(i % 10 == 0)
					Host.KeyDown(KeyCode.Space);
				Host.Step();
				Host.KeyUp(KeyCode.Space);
			}
			Assert.True(gabbar.health <= 0);
			Host.KeyUp(KeyCode.RightArrow);
			float x = gabbar.transform.position.x;
			Host.RunSeconds(0.5f);
			Assert.Equal("AI_RunAway", Clip(gabbar));
			Assert.True(gabbar.transform.position.x > x);
			Assert.False(Fight.wall2.gameObject.activeSelf);
			Assert.False(Hero.GetComponent<InputController>().ShowControls);

			Host.RunSeconds(2f);
			Assert.Equal(State.LEVEL_COMPLETE, GameManager.GetInstance().GetGameState());
			int score = PlayerManager.GetInstance().levelScore;
			Assert.True(score >= 250);
			Assert.Equal(score, PlayerManager.GetInstance().GetScore(2));
			Assert.Equal(0.2f, AchievementsManager.GetInstance().GetAchievedPercent((int)ACHIEVEMENTS_LIST.MASTER), 3);
			Assert.Equal(0f, AchievementsManager.GetInstance().GetAchievedPercent((int)ACHIEVEMENTS_LIST.WINNER));
			// A defeated boss calls no backup.
			Host.RunSeconds(done + 15.5f - Time.time);
			Assert.Empty(Object.FindObjectsOfType<AI>());

			Click("LevelComplete_Next");
			Assert.Equal(State.LEVEL_SELECTION, GameManager.GetInstance().GetGameState());
			Assert.Equal(score.ToString(), Text("BG/ScoreLabel/score2"));
			Assert.Equal(score.ToString(), Text("LevelSelection/scoreText"));
			Assert.Empty(Host.Exceptions);
		}

		[Fact]
		public void FireHeldAsTheIntroHidesTheControlsStopsThereAndNotAfter()
		{
			StartLevel(3, () => { PlayerPrefManager.SetInt(PlayerVariable.UnlockSMG, 1); PlayerPrefManager.SetInt(PlayerVariable.AmmoSMG, 900); });
			WeaponManager weapons = WeaponManager.GetInstance();
			Press(KeyCode.LeftControl);
			Press(KeyCode.LeftControl);
			Assert.Equal(WeaponType.SMG, weapons.GetActiveWeaponType());
			Hero.position = new Vector3(Scenes.LevelEndX(3) - 6f, 0.05f, 0f);
			Host.KeyDown(KeyCode.Space);
			Host.KeyDown(KeyCode.RightArrow);
			Assert.True(RunUntil(() => !Hero.GetComponent<InputController>().ShowControls, 14f));
			// Let go while the controls are hidden.
			Host.KeyUp(KeyCode.Space);
			Host.KeyUp(KeyCode.RightArrow);
			int ammo = weapons.subMachineGun.ammunition;
			Assert.True(ammo < 900);
			Assert.True(RunUntil(() => Fight.GetSequenceState() == BossSequenceState.Done, 14f));
			Host.RunSeconds(1f);
			Assert.Equal(ammo, weapons.subMachineGun.ammunition);
		}

		// Kalia's first move once the hero has walked in and stands `distance` from him: melee
		// within 2.6, shooting within 5, any of run, shoot or stomp within 9, else running at him.
		static string FirstMove(float distance)
		{
			TestGame.Fresh();
			PlayerPrefManager.SetInt(PlayerVariable.IsTutorialComplete, 1);
			BossAI kalia = Start(9, BossSequenceState.PlayerMoveIn);
			kalia.transform.position = new Vector3(Scenes.LevelEndX(9) + 3f + distance, 0.05f, 0f);
			RunUntil(() => Fight.GetSequenceState() == BossSequenceState.Done, 7f);
			RunUntil(() => Clip(kalia) != "" && Clip(kalia) != "AI_Idle", 2f);
			return Clip(kalia);
		}

		[Fact]
		public void TheBossPicksItsMoveByTheHerosRange()
		{
			Assert.Equal("AI_Meele", FirstMove(1.5f));
			Assert.Equal("AI_ShotGunShoot", FirstMove(4f));
			Assert.Contains(FirstMove(7f), new[] { "AI_Run", "AI_ShotGunShoot", "AI_StampingFeet" });
			Assert.Equal("AI_Run", FirstMove(9.8f));
		}

		[Fact]
		public void FifteenSecondsInTheBossCallsFiveBackupsFromBeyondTheWallsAndFightsOnOnceTheyAreGone()
		{
			BossAI samba = Start(6);
			PlayerManager.GetInstance().playerHealth = 100000f;
			Host.RunSeconds(14.5f);
			Assert.Empty(Object.FindObjectsOfType<AI>());

			// He runs to the right wall and waits there while the wave comes in from both sides.
			HashSet<AI> seen = new HashSet<AI>();
			for(int i = 0; i < 360; i++)
			{
				Host.Step();
				foreach(AI ai in Object.FindObjectsOfType<AI>().Where(a => seen.Add(a)))
				{
					float x = ai.transform.position.x;
					Assert.True(x < Fight.wall1.position.x || x > Fight.wall2.position.x);
					Assert.Contains(ai.aiType, Object.FindObjectOfType<AISpawnManager>().enemiesList);
				}
			}
			Assert.Equal(5, seen.Count);
			Assert.Equal("AI_Idle", Clip(samba));
			Assert.InRange(samba.transform.position.x, Fight.wall2.position.x - 1.2f, Fight.wall2.position.x - 0.9f);

			foreach(AI ai in Object.FindObjectsOfType<AI>())
				Object.Destroy(ai.gameObject);
			RunUntil(() => Clip(samba) != "AI_Idle", 2f);
			Assert.Equal("AI_Run", Clip(samba));
			float x0 = samba.transform.position.x;
			Host.RunSeconds(1f);
			Assert.True(samba.transform.position.x < x0 - 2f);
		}

		[Fact]
		public void TheHealthBarShrinksWithTheBossHealthToHisDefeat()
		{
			BossAI kalia = Start(9);
			Host.Step();
			float full = BarFill().rect.width;
			Assert.Equal(Screen.width * 360f / 1024f, full, 1);

			// A kick at close range takes 50 of Kalia's 200.
			PlayerManager.GetInstance().playerHealth = 100000f;
			Press(KeyCode.LeftControl);
			Hero.position = new Vector3(kalia.transform.position.x - 1.5f, Hero.position.y, 0f);
			Host.KeyDown(KeyCode.Space);
			Host.Step();
			Host.KeyUp(KeyCode.Space);
			RunUntil(() => kalia.health < 200f, 1f);
			Assert.Equal(150f, kalia.health);
			Host.RunSeconds(0.5f);
			Assert.Equal(full * 0.75f, BarFill().rect.width, 1);

			// Three more kicks: Kalia dies, counted once toward chapter 3 and once as a defeat.
			for(int i = 0; i < 150 && kalia.health > 0; i++)
			{
				if(i % 20 == 0)
					Host.KeyDown(KeyCode.Space);
				Host.Step();
				Host.KeyUp(KeyCode.Space);
			}
			Assert.Equal("AI_Death", Clip(kalia));
			Host.RunSeconds(2f);
			Assert.Equal(State.LEVEL_COMPLETE, GameManager.GetInstance().GetGameState());
			Assert.Equal(1f / 3f, AchievementsManager.GetInstance().GetAchievedPercent((int)ACHIEVEMENTS_LIST.HERO), 3);
			Assert.Equal(0.2f, AchievementsManager.GetInstance().GetAchievedPercent((int)ACHIEVEMENTS_LIST.CHAMPION), 3);
			Assert.Equal(700, PlayerManager.GetInstance().levelScore);
		}
	}
}

/*
 * Tests the level, achievement and weapon managers in isolation. Each constructor resets the game
 * with TestGame.Fresh, and xUnit builds a new instance per test, so each test starts from the same
 * save. A session is a manager component added to a new GameObject and given a frame; ending it
 * saves and destroys it, and the next session reads what was saved.
 */
using System.Linq;
using A = ACHIEVEMENTS_LIST;

namespace Game.Tests
{
	// Chapters and levels: what a selection means, what it saves, what a level costs to unlock.
	public class LevelRuleTests
	{
		readonly LevelManager levels;

		public LevelRuleTests()
		{
			TestGame.Fresh();
			OpenMap();
			levels = LevelManager.GetInstance();
		}

		/// <summary>
		/// Chapter, level and selected level in one array, so one assert checks all three.
		/// </summary>
		int[] Selection()
		{
			return new[] { levels.GetChapterNum(), levels.GetLevelNum(), levels.GetSelectedLevel() };
		}

		[Fact]
		public void BonusLevelIsTwoPerChapterShiftedByOneAndNotSaved()
		{
			levels.SetSelectedLevel(7);
			GameManager.GetInstance().SetGameState(GameManager.GameState.LEVEL_SELECTION);
			// Bonus level 4 selects chapter 3, level 0. LastPlayedLevel stays at the 7 set before,
			// and the game state is left alone.
			levels.SetSelectedLevel(4, true);
			Assert.Equal(new[] { 3, 0, 4 }, Selection());
			Assert.True(levels.isBonusLevel);
			Assert.Equal(7, PlayerPrefManager.GetInt(PlayerVariable.LastPlayedLevel));
			Assert.Equal(GameManager.GameState.LEVEL_SELECTION, GameManager.GetInstance().GetGameState());
		}
	}

	// Achievements: counting, unlocking, the popup, saving and redeeming.
	public class AchievementRuleTests
	{
		public AchievementRuleTests()
		{
			TestGame.Fresh();
		}

		static AchievementsManager NewSession()
		{
			AchievementsManager achievements = new GameObject("AchievementsManager").AddComponent<AchievementsManager>();
			// The frame lets the new component's Start run before use.
			Host.Step();
			return achievements;
		}

		static void EndSession(AchievementsManager achievements)
		{
			achievements.SaveAchievedDetails();
			// Destroyed at once, so the next session makes a new manager that reads the saved
			// state.
			Object.DestroyImmediate(achievements.gameObject);
		}

		static bool PopupShown(string title)
		{
			// Needs both the heading and the title drawn in this frame.
			return GUI.FrameDraws.Any(d => d.text == "ACHIEVEMENT UNLOCKED") && GUI.FrameDraws.Any(d => d.text == title);
		}

		[Fact]
		public void CountsAddUnlessReplaced()
		{
			AchievementsManager achievements = NewSession();
			achievements.SetAchievedCount(A.ACE, 100);
			// Counts add, 100 plus 50 making 150, half the target of 300; a replace with 30 gives
			// 30 out of 300, 0.1.
			achievements.SetAchievedCount(A.ACE, 50);
			Assert.Equal(0.5f, achievements.GetAchievedPercent((int)A.ACE));
			achievements.SetAchievedCount(A.ACE, 30, true);
			Assert.Equal(0.1f, achievements.GetAchievedPercent((int)A.ACE));
		}

		[Fact]
		public void ChapterAndFullHealthAchievementsCountEachLevelOnce()
		{
			AchievementsManager achievements = NewSession();
			foreach(A a in new[] { A.SAVIOUR, A.CHALLENGER, A.HERO, A.DAREDEVIL, A.OUTSTANDING })
			{
				float target = a == A.OUTSTANDING ? 11 : 3;
				int level = a == A.OUTSTANDING ? 0 : 3 * (int)a;
				// The same level twice counts once, a new level adds one; the target is 11 for
				// OUTSTANDING and 3 for the others.
				achievements.SetAchievedCount(a, level);
				achievements.SetAchievedCount(a, level);
				Assert.Equal(1 / target, achievements.GetAchievedPercent((int)a));
				achievements.SetAchievedCount(a, level + 1);
				Assert.Equal(2 / target, achievements.GetAchievedPercent((int)a));
			}
		}

		[Fact]
		public void UnlocksAtItsTargetAndThenStopsCounting()
		{
			AchievementsManager achievements = NewSession();
			achievements.SetAchievedCount(A.WINNER, 4);
			Assert.False(achievements.IsAchievementUnLocked((int)A.WINNER));
			// The fifth count unlocks WINNER; counts after that keep it at 1.
			achievements.SetAchievedCount(A.WINNER, 1);
			Assert.True(achievements.IsAchievementUnLocked((int)A.WINNER));
			achievements.SetAchievedCount(A.WINNER, 3);
			Assert.Equal(1f, achievements.GetAchievedPercent((int)A.WINNER));
			Assert.False(achievements.IsAchievementUnLocked((int)A.CHAMPION));
		}

		[Fact]
		public void PopupShowsOnlyTheFirstTimeTheTargetIsReached()
		{
			AchievementsManager achievements = NewSession();
			achievements.SetAchievedCount(A.GOLD_DIGGER, 300, true);
			// The popup is drawn the frame after the target is reached, gone after 6 s, and not
			// shown again for a higher count.
			Host.Step();
			Assert.True(PopupShown("GOLD_DIGGER"));
			Host.RunSeconds(6);
			Assert.False(PopupShown("GOLD_DIGGER"));
			achievements.SetAchievedCount(A.GOLD_DIGGER, 301, true);
			Host.Step();
			Assert.False(PopupShown("GOLD_DIGGER"));
		}

		[Fact]
		public void SavedProgressIsWhatTheNextSessionReads()
		{
			AchievementsManager achievements = NewSession();
			for(int i = (int)A.WINNER; i < (int)A.AMATEUR; i++)
				achievements.SetAchievedCount((A)i, i);
			foreach(A score in new[] { A.AMATEUR, A.SLICK, A.GENIUS })
				achievements.SetAchievedCount(score, 12000, true);
			achievements.SetAchievedCount(A.SKILLFULL, 6, true);
			achievements.SetAchievedCount(A.HERO, 7);
			achievements.SetAchievedCount(A.OUTSTANDING, 2);
			float[] saved = Enumerable.Range(0, 20).Select(achievements.GetAchievedPercent).ToArray();
			EndSession(achievements);
			// Saving sets the total score to 12000 and the last unlocked level to SKILLFULL's 6.
			Assert.Equal(12000, PlayerManager.GetInstance().GetTotalScore());
			Assert.Equal(6, PlayerPrefManager.GetInt(PlayerVariable.LastUnlockedLevel));

			achievements = NewSession();
			Assert.Equal(saved, Enumerable.Range(0, 20).Select(achievements.GetAchievedPercent));
			Assert.True(achievements.IsAchievementUnLocked((int)A.AMATEUR));
			// Levels already counted stay counted across sessions, so repeats change nothing.
			achievements.SetAchievedCount(A.HERO, 7);
			achievements.SetAchievedCount(A.OUTSTANDING, 2);
			Assert.Equal(saved, Enumerable.Range(0, 20).Select(achievements.GetAchievedPercent));
		}

		[Fact]
		public void CoinsAreRedeemedOnceAcrossSessions()
		{
			PlayerManager.GetInstance().AddMoney(100);
			AchievementsManager achievements = NewSession();
			achievements.SetAchievedCount(A.WINNER, 5);
			achievements.RedeemCoins((int)A.WINNER);
			achievements.RedeemCoins((int)A.WINNER);
			// The 2000 reward is added once: 100 to 2100, with no change from the second redeem or
			// the next session.
			Assert.Equal(2100, PlayerPrefManager.GetInt(PlayerVariable.Money));
			EndSession(achievements);
			NewSession().RedeemCoins((int)A.WINNER);
			Assert.Equal(2100, PlayerPrefManager.GetInt(PlayerVariable.Money));
		}
	}

	// Weapons: unlocks, saved ammo, spending and taking ammo.
	public class WeaponRuleTests
	{
		public WeaponRuleTests()
		{
			TestGame.Fresh();
		}

		// The weapon manager as the menu scene holds it: each weapon set to its type.
		static WeaponManager NewSession()
		{
			WeaponManager weapons = new GameObject("WeaponManager").AddComponent<WeaponManager>();
			weapons.melee.weaponType = WeaponType.None;
			weapons.revolver.weaponType = WeaponType.Revolver;
			weapons.rifle.weaponType = WeaponType.Rifle;
			weapons.shotgun.weaponType = WeaponType.Shotgun;
			weapons.subMachineGun.weaponType = WeaponType.SMG;
			Host.Step();
			return weapons;
		}

		static int[] Ammo(WeaponManager w)
		{
			// Revolver, rifle, shotgun, SMG, in that order.
			return new[] { w.revolver.ammunition, w.rifle.ammunition, w.shotgun.ammunition, w.subMachineGun.ammunition };
		}

		[Fact]
		public void RevolverIsUnlockedWithAmmoOnceAndOtherGunsByTheirSavedFlags()
		{
			PlayerPrefManager.SetInt(PlayerVariable.UnlockRifle, 1);
			WeaponManager weapons = NewSession();
			weapons.GetUnlockStatus();
			Assert.Equal(new[] { true, true, false, false }, new[] { weapons.revolver.unlocked, weapons.rifle.unlocked, weapons.shotgun.unlocked, weapons.subMachineGun.unlocked });
			// The revolver is always unlocked and starts with 100 rounds, which a second session
			// does not add again.
			Assert.Equal(100, weapons.revolver.ammunition);
			Object.DestroyImmediate(weapons.gameObject);

			weapons = NewSession();
			weapons.GetUnlockStatus();
			Assert.True(weapons.revolver.unlocked);
			Assert.Equal(100, weapons.revolver.ammunition);
		}

		[Fact]
		public void AmmoAndDynamiteAreSavedAndLoadedByTheNextSession()
		{
			WeaponManager weapons = NewSession();
			weapons.SetAmmunition(weapons.revolver, 40);
			weapons.AddAmmunition(weapons.revolver, 10);
			weapons.AddAmmunition(weapons.rifle, 25);
			weapons.AddAmmunition(weapons.shotgun, 12);
			weapons.SetAmmunition(weapons.subMachineGun, 30);
			weapons.AddDynamite(3);
			// Set 40 plus 10 makes 50; adding to an empty rifle or shotgun gives the amount added.
			Assert.Equal(new[] { 50, 25, 12, 30 }, Ammo(weapons));
			Object.DestroyImmediate(weapons.gameObject);
			weapons = NewSession();
			Assert.Equal(new[] { 50, 25, 12, 30 }, Ammo(weapons));
			Assert.Equal(3, weapons.dynamiteCount);
		}

		[Fact]
		public void ActiveGunSpendsAndTakesAmmoAndMeleeTakesNone()
		{
			StartLevel(2);
			WeaponManager weapons = WeaponManager.GetInstance();
			// With melee active, adding ammo gives nothing.
			weapons.AddAmmunition();
			Assert.Equal(0, weapons.GetActiveWeapon().ammunition);
			weapons.SwitchWeapon();
			weapons.SetAmmunition(weapons.revolver, 1);
			weapons.InitBullet(new GameObject("Bullet", typeof(Rigidbody), typeof(Bullet)).GetComponent<Bullet>());
			// The bullet spends the last round; adding then gives the revolver 25, and those are
			// saved.
			Assert.True(weapons.IsClipEmpty());
			weapons.AddAmmunition();
			Assert.False(weapons.IsClipEmpty());
			Assert.Equal(25, PlayerPrefManager.GetInt(PlayerVariable.AmmoRevolver));
		}
	}
}

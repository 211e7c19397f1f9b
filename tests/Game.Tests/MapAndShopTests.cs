/*
 * Drives the level map, the bonus levels, the loadout and the store by clicks from a freshly reset
 * game, checking both what the scenes show and what ends up in the player prefs. Each test seeds
 * the prefs first and only then opens the map, since the screens show the values set beforehand. A
 * popup is answered through one helper that asserts its text and then clicks its OK. The map test
 * changes the screen size and restores it in a finally block, so a failed assertion cannot leave
 * the other tests on the smaller screen.
 */
using System;
using System.Linq;

namespace Game.Tests
{
	// Played from the start through the example's scenes: the level map, the bonus
	// levels, the loadout and the store.
	public class MapAndShopTests
	{
		public MapAndShopTests()
		{
			// xUnit builds a new instance for every test, so this reset runs before each one and
			// no test sees another's coins, scores or unlocks.
			TestGame.Fresh();
		}

		static GameManager Game
		{
			// Looked up on each use rather than kept in a field, so it reads whatever instance
			// GetInstance returns at that moment.
			get { return GameManager.GetInstance(); }
		}

		// A click answered by a popup with `text`, closed by its OK.
		static void ClickToPopup(string button, string text)
		{
			Click(button);
			// Fails here, before the OK click, when no popup with this text is shown.
			Assert.True(Popup(text));
			Click("OK");
		}

		static string Look(int level)
		{
			// The texture name on the level's button is how the tests tell its state:
			// level_unlock_N for open, level_lockNext_H for the next one to buy, level_lock_N for
			// locked.
			return GameObject.Find("level" + level).GetComponent<TextureComponent3D>().texture.name;
		}

		[Fact]
		public void MapShowsLocksScoresAndCoinsUnlocksForThePriceInCoinsDragsAndPicks()
		{
			// 600 coins, a score of 1200 for level 0 only, and a smaller screen than the 1280x720
			// restored in the finally block.
			PlayerPrefManager.SetInt(PlayerVariable.Money, 600);
			PlayerPrefManager.SetInt(PlayerVariable.LevelScore + 0, 1200);
			PlayerPrefManager.SetInt(PlayerVariable.TotalScore, 1200);
			Host.SetScreen(800, 480);
			try
			{
				OpenMap();
				Assert.Equal(new[] { "1200", "1200", "600" }, new[] { Text("BG/ScoreLabel/score0"), Text("LevelSelection/scoreText"), Text("LevelSelection/coinText") });
				Assert.Equal(new[] { "level_unlock_N", "level_lockNext_H", "level_lock_N" }, new[] { Look(0), Look(1), Look(2) });
				// A level that is still locked has no score label yet; once level 1 is unlocked
				// and visited, its label reads "0".
				Assert.Null(GameObject.Find("score1"));

				// Level 2 is two past the last unlocked level, so it is refused outright instead
				// of being offered for coins.
				ClickToPopup("level2", "Unlock previous level");
				// 599 is one coin short of the 600 the unlock popup names, so the purchase is
				// refused and LastUnlockedLevel stays 0.
				PlayerPrefManager.SetInt(PlayerVariable.Money, 599);
				Click("level1");
				Assert.True(Popup("600 COINS"));
				ClickToPopup("UNLOCK", "ENOUGH COINS");
				Assert.Equal(0, PlayerPrefManager.GetInt(PlayerVariable.LastUnlockedLevel));

				PlayerPrefManager.SetInt(PlayerVariable.Money, 600);
				Click("level1");
				// With exactly 600 the unlock goes through with no popup left open, leaving 0
				// coins and level 1 as the last unlocked level.
				Click("UNLOCK");
				Assert.False(Game.IsPopupShown());
				Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefManager.GetInt(PlayerVariable.LastUnlockedLevel), PlayerPrefManager.GetInt(PlayerVariable.Money) });
				Assert.Equal("level_unlock_N", Look(1));

				// A drag moves the map, and the button it ends on stays shut.
				Transform map = GameObject.Find("BG").transform;
				// The press starts over the map at world point (-4, 1.8); five moves of (-12, +8)
				// pixels drag it 60 left and 40 up, and the release lands on level0's button,
				// which must not open.
				Vector3 from = Camera.main.WorldToScreenPoint(new Vector3(-4f, 1.8f, 0f));
				Host.MouseMove(from);
				Host.MouseDown();
				Host.Step();
				for(int i = 1; i <= 5; i++)
				{
					Host.MouseMove(from + new Vector3(-12f * i, 8f * i, 0f));
					Host.Step();
				}
				Host.MouseMove(Camera.main.WorldToScreenPoint(GameObject.Find("level0").transform.position));
				Host.Step();
				Host.MouseUp();
				// A few frames let the drag settle before the map's position is read.
				Host.Run(3);
				Assert.True(map.position.x < 0f && map.position.y > 0f);
				Assert.Equal(State.LEVEL_SELECTION, Game.GetGameState());

				// An unlocked level opens the loadout, becomes the selected level and is saved as
				// the last one played.
				Click("level1");
				Assert.Equal(State.INVENTORY, Game.GetGameState());
				Assert.Equal(1, LevelManager.GetInstance().GetSelectedLevel());
				Assert.Equal(1, PlayerPrefManager.GetInt(PlayerVariable.LastPlayedLevel));
				Click("Back");
				Assert.Equal("0", Text("BG/ScoreLabel/score1"));
			}
			finally
			{
				Host.SetScreen(1280, 720);
			}
		}

		[Fact]
		public void BonusLevelOpensByStoryProgressOnceADay()
		{
			// One story unlock; one bonus type was played two hours ago and another 25 hours ago.
			// The test expects bonus0 to wait for tomorrow, bonus1 to open and bonus2 to need more
			// story.
			PlayerPrefManager.SetInt(PlayerVariable.BonusUnlocks, 1);
			PlayerPrefs.SetString(BonusLevelType.C2_BasantiCoins.ToString(), DateTime.Now.AddHours(-2).ToString());
			PlayerPrefs.SetString(BonusLevelType.C2_SaveResources.ToString(), DateTime.Now.AddHours(-25).ToString());
			OpenMap();

			ClickToPopup("bonus2", "story to unlock");
			ClickToPopup("bonus0", "Come back tomorrow");

			Click("bonus1");
			Assert.Equal(State.INVENTORY, Game.GetGameState());
			// A bonus level also goes through the loadout, marked as a bonus, with its index as
			// the selected level.
			Assert.True(LevelManager.GetInstance().isBonusLevel);
			Assert.Equal(1, LevelManager.GetInstance().GetSelectedLevel());
		}

		[Fact]
		public void LoadoutShowsSavedWeaponsLeadsToStoreAndAdRemovalAndStartsTheLevel()
		{
			PlayerPrefManager.SetInt(PlayerVariable.UnlockRevolver, 1);
			PlayerPrefManager.SetInt(PlayerVariable.AmmoRevolver, 30);
			PlayerPrefManager.SetInt(PlayerVariable.UnlockRifle, 1);
			PlayerPrefManager.SetInt(PlayerVariable.AmmoRifle, 40);
			// The SMG is given ammo but is not unlocked, so its panel shows 0 and keeps its lock.
			PlayerPrefManager.SetInt(PlayerVariable.AmmoSMG, 70);
			PlayerPrefManager.SetInt(PlayerVariable.DynamiteCount, 2);
			OpenMap();
			Click("level0");

			Assert.Equal(new[] { "30", "40", "0", "0", "2" }, new[] { "Revolver", "Rifle", "Shotgun", "SMG", "Dynamite" }.Select(w => Text("Inventory/Loadout/" + w + "Panel/AmmoText")));
			Assert.Null(GameObject.Find("RiflePanel/panelLock"));
			Assert.NotNull(GameObject.Find("SMGPanel/panelLock"));

			Click("Remove_ADS");
			Assert.Equal(State.IN_APP, Game.GetGameState());
			Click("Back");
			Click("store");
			Assert.Equal(State.STORE, Game.GetGameState());
			Click("Store_Back");
			Assert.Equal(State.INVENTORY, Game.GetGameState());

			// Only the melee weapon and the two unlocked guns are equipped, in that order, and
			// level index 0 loads the scene named "Level 1".
			Click("startGame");
			WeaponManager weapons = WeaponManager.GetInstance();
			Assert.Equal(new[] { weapons.melee, weapons.revolver, weapons.rifle }, weapons.playerEquips);
			Assert.Equal("Level 1", Application.loadedLevelName);
		}

		[Fact]
		public void StoreSellsWeaponsAndPacksForCoinsAndRefusesWhatCannotBeBought()
		{
			PlayerPrefManager.SetInt(PlayerVariable.Money, 1500);
			OpenMap();
			Click("level0");
			Click("store");

			// With 1500 coins, the second pack costs too much and item 1_1 must be bought before
			// it can be used.
			ClickToPopup("store_purchase2", "ENOUGH COINS");
			ClickToPopup("1_1", "PURCHASE THE WEAPON");
			Assert.Equal(1500, PlayerPrefManager.GetInt(PlayerVariable.Money));

			ClickToPopup("store_purchase1", "PURCHASE SUCCESSFULL");
			Click("1_1");
			Click("OK");
			Click("4_1");
			Click("OK");
			// Buying the first pack, item 1_1 and item 4_1 leaves 50 of the 1500 coins, too few
			// for item 4_1 a second time.
			Assert.Equal(new[] { "50", "Equipped", "3", "50" }, new[] { Text("Store/List/Item1/ammo"), Text("Store/List/Item1/buy/label"), Text("Store/List/Item4/ammo"), Text("Store/totalCoins/coinsText") });
			ClickToPopup("4_1", "ENOUGH COINS");

			Click("Store_Back");
			Assert.Equal(State.INVENTORY, Game.GetGameState());
			// The loadout reads the same ammo and dynamite the store just set.
			Assert.Equal(new[] { "50", "3" }, new[] { Text("Inventory/Loadout/RiflePanel/AmmoText"), Text("Inventory/Loadout/DynamitePanel/AmmoText") });
			Assert.Equal(50, PlayerPrefManager.GetInt(PlayerVariable.Money));
		}
	}
}

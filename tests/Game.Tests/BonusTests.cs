/*
 * Plays the bonus levels through a test host. Each test starts from TestGame.Fresh and enters a
 * level with StartBonusLevel, sometimes changing its settings through a callback. It then drives
 * the level with key presses, touches and runs of frames, and checks the player, the game state
 * and this frame's GUI draws. Hold and Whip are the input helpers that the play-through tests
 * combine into moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;

namespace Game.Tests
{
	// The bonus levels played from the map, then the rules they rest on.
	public class BonusTests
	{
		/// <summary>
		/// xUnit builds a new instance for each Fact, so every test begins from TestGame.Fresh.
		/// </summary>
		public BonusTests()
		{
			TestGame.Fresh();
		}

		/// <summary>
		/// These are read anew on each use, so they follow whatever singletons and player
		/// controller are current.
		/// </summary>
		static GameManager Game { get { return GameManager.GetInstance(); } }
		static PlayerManager Player { get { return PlayerManager.GetInstance(); } }
		static BasantiController Basanti { get { return Player.basantiControl; } }
		static float Timer { get { return BonusLevelManager.Instance.GetTimer(); } }

		/// <summary>
		/// Runs frames for the given seconds with the key down, then one frame with it up, so the
		/// next input starts from a released key.
		/// </summary>
		static void Hold(KeyCode key, float seconds)
		{
			Host.KeyDown(key);
			Host.RunSeconds(seconds);
			Host.KeyUp(key);
			Host.Step();
		}

		/// <summary>
		/// Space is down for a single frame, then 0.8 s of frames pass before the caller goes on.
		/// </summary>
		static void Whip()
		{
			Host.KeyDown(KeyCode.Space);
			Host.Step();
			Host.KeyUp(KeyCode.Space);
			Host.RunSeconds(0.8f);
		}

		[Fact]
		public void BasantiWhipsAndCollectsUntilTimeIsUpAndTheCoinsShowOnTheMap()
		{
			StartBonusLevel(BonusLevelType.C2_BasantiCoins, () => BonusLevelManager.Instance.levelTime = 30f);
			Assert.Equal(new object[] { "C2_BasantiCoins", "Player_Basanti(Clone)", State.IN_GAME },
				new object[] { Application.loadedLevelName, Player.playerObject.name, Game.GetGameState() });
			// The callback set a 30 s limit, so right after the start the timer reads between 29
			// and 30.
			Assert.InRange(Timer, 29f, 30f);

			// The coin between the crates, then a whip each way until time is up.
			Hold(KeyCode.RightArrow, 0.6f);
			// Ten coins are expected from the first 0.6 s walk to the right.
			Assert.Equal(10, Player.levelCoins);
			// A round takes 0.7 s of walking, 3.2 s of whipping and six single frames, about 3.9
			// s. Roughly eight rounds fill the rest of the 30 s, and the loop ends once the state
			// leaves IN_GAME.
			while(Game.GetGameState() == State.IN_GAME)
			{
				Hold(KeyCode.LeftArrow, 0.35f);
				Whip();
				Whip();
				Hold(KeyCode.RightArrow, 0.35f);
				Whip();
				Whip();
			}
			Assert.Equal(State.LEVEL_COMPLETE, Game.GetGameState());
			// The level ends as completed with at least one kill and the player still alive, and
			// no object of type AI is left in the scene.
			Assert.True(Player.GetKilledEnemies() > 0 && Player.playerHealth > 0);
			Assert.Empty(Object.FindObjectsOfType<AI>());
			int coins = Player.levelCoins;
			Assert.Equal(coins.ToString(), Text("LevelComplete/coinsText"));

			// After Next, the map shows the same coin count and the selected character is
			// Player_Jai again.
			Click("LevelComplete_Next");
			Assert.Equal(State.LEVEL_SELECTION, Game.GetGameState());
			Assert.Equal(coins.ToString(), Text("LevelSelection/coinText"));
			Assert.Equal("Player_Jai", Game.selectedChar.name);
		}

		[Fact]
		public void APlayedBonusLevelIsRefusedTheSameDay()
		{
			StartBonusLevel(BonusLevelType.C2_SaveResources);
			Assert.Equal(new object[] { "C2_SaveResources", "Player_Jai(Clone)", State.IN_GAME },
				new object[] { Application.loadedLevelName, Player.playerObject.name, Game.GetGameState() });

			// Two seconds in, the test pauses and goes back to the map. Asking for the same bonus
			// level again raises the refusal popup, and the menu scene stays loaded.
			Host.RunSeconds(2f);
			Click("pauseN");
			Click("Pause_Menu");
			Click("bonus1");
			Assert.True(Popup("Come back tomorrow"));
			Assert.Equal(Scenes.MenuScene, Application.loadedLevel);
		}

		[Fact]
		public void EachStageLetsInTheNextTypeAndQuickensTheSpawns()
		{
			StartBonusLevel(BonusLevelType.C3_BasantiGrenades);
			List<GameObject> spawned = BonusLevelAISpawner.GetInstance().SpawnedEnemies;
			Dictionary<AI, float> seen = new Dictionary<AI, float>();
			// Forty simulated seconds pass frame by frame. Each new spawn is timed by the first
			// frame on which it is the newest entry of SpawnedEnemies.
			for(float t = 0f; t < 40f; t += Host.FrameTime)
			{
				// Kept alive, so that the spawner goes on.
				Player.playerHealth = Player.maxHealth;
				Host.Step();
				if(spawned.Count > 0 && !seen.ContainsKey(spawned[spawned.Count - 1].GetComponent<AI>()))
					seen[spawned[spawned.Count - 1].GetComponent<AI>()] = t;
			}
			// Spawns before 29 s count as the first stage and spawns after 31 s as the second;
			// those between 29 and 31 s go into neither list.
			List<KeyValuePair<AI, float>> first = seen.Where(s => s.Value < 29f).ToList(), second = seen.Where(s => s.Value > 31f).ToList();
			// In the first stage a spawn comes every 5 s and each one is MEELE_KNIFE. In the
			// second, spawns come every 3 s from 33 s and include RANGE_BOTTLE. Times are rounded
			// to whole seconds.
			Assert.Equal(new[] { 5, 10, 15, 20, 25 }, first.Select(s => (int)Math.Round(s.Value)));
			Assert.All(first, s => Assert.Equal(AI.AIType.MEELE_KNIFE, s.Key.aiType));
			Assert.Equal(new[] { 33, 36, 39 }, second.Select(s => (int)Math.Round(s.Value)));
			Assert.Contains(AI.AIType.RANGE_BOTTLE, second.Select(s => s.Key.aiType));
			// MEELE_SWORD never appears in the whole 40 s.
			Assert.DoesNotContain(AI.AIType.MEELE_SWORD, seen.Keys.Select(ai => ai.aiType));
		}

		[Fact]
		public void TheGrounderGroundsHerOnPlatformsAndAJumpEndsOnLandingEvenAfterAFall()
		{
			StartBonusLevel(BonusLevelType.C2_BasantiCoins);
			Assert.True(Basanti.IsGrounded);
			// She starts grounded at a height of 0, to two decimals.
			Assert.Equal(0f, Basanti.transform.position.y, 2);

			Host.KeyDown(KeyCode.UpArrow);
			// Four frames of Up start a jump; 1.5 s later she is down again and Idle.
			Host.Run(4);
			Host.KeyUp(KeyCode.UpArrow);
			Assert.Equal(new object[] { false, CharState.Jump }, new object[] { Basanti.IsGrounded, Basanti.GetCurrentCharState() });
			Host.RunSeconds(1.5f);
			Assert.Equal(new object[] { true, CharState.Idle }, new object[] { Basanti.IsGrounded, Basanti.GetCurrentCharState() });

			// Onto the right crate (top at 1.2), then off its far side back to the ground.
			Host.KeyDown(KeyCode.RightArrow);
			Host.RunSeconds(1f);
			// One second of running right puts her at x 3.4 to 3.6 before the jump.
			Assert.InRange(Basanti.transform.position.x, 3.4f, 3.6f);
			// A two-frame jump, with Right held for 0.4 s more, lands her on the crate top at
			// height 1.2 with x between 4 and 6.
			Host.KeyDown(KeyCode.UpArrow);
			Host.Run(2);
			Host.KeyUp(KeyCode.UpArrow);
			Host.RunSeconds(0.4f);
			Host.KeyUp(KeyCode.RightArrow);
			Host.RunSeconds(1f);
			Assert.True(Basanti.IsGrounded);
			Assert.InRange(Basanti.transform.position.x, 4f, 6f);
			Assert.Equal(1.2f, Basanti.transform.position.y, 1);
			// Another 0.6 s to the right takes her off the far side and down to the ground at x
			// 6.5 to 7.5.
			Hold(KeyCode.RightArrow, 0.6f);
			Host.RunSeconds(1f);
			Assert.True(Basanti.IsGrounded);
			Assert.InRange(Basanti.transform.position.x, 6.5f, 7.5f);
			Assert.Equal(0f, Basanti.transform.position.y, 1);

			// That fall was no jump: the next jump still leaves the ground.
			Host.KeyDown(KeyCode.UpArrow);
			Host.Run(4);
			Host.KeyUp(KeyCode.UpArrow);
			Assert.Equal(new object[] { false, CharState.Jump }, new object[] { Basanti.IsGrounded, Basanti.GetCurrentCharState() });
			// A height above 0.3 shows that the jump lifted her off the ground.
			Assert.True(Basanti.transform.position.y > 0.3f);
		}

		[Fact]
		public void HerDeathEndsTheLevelEvenWhenTimeRunsOutMeanwhile()
		{
			// In a 3 s level she takes the coin at about 0.6 s and dies at about 2 s, before the
			// time is up.
			StartBonusLevel(BonusLevelType.C2_BasantiCoins, () => BonusLevelManager.Instance.levelTime = 3f);
			Hold(KeyCode.RightArrow, 0.6f);
			Assert.Equal(10, Player.levelCoins);
			Host.RunSeconds(1.4f);
			Player.ApplyDamage(Player.maxHealth, true);
			Host.Step();
			Assert.Equal(CharState.Dead, Basanti.GetCurrentCharState());
			// Her death hides her on-screen controls.
			Assert.False(Player.playerObject.GetComponent<BasantiInput>().ShowControls);

			// By 1.5 s later the timer has reached zero, yet the state is still IN_GAME. One more
			// second brings GAME_OVER, not LEVEL_COMPLETE.
			Host.RunSeconds(1.5f);
			Assert.True(Timer <= 0f);
			Assert.Equal(State.IN_GAME, Game.GetGameState());
			Host.RunSeconds(1f);
			Assert.Equal(State.GAME_OVER, Game.GetGameState());
			// Dead before the first enemy was due: none comes.
			Host.RunSeconds(10f);
			Assert.Equal(State.GAME_OVER, Game.GetGameState());
			Assert.Empty(Object.FindObjectsOfType<AI>());
			// The ten coins she took are not saved to Money.
			Assert.Equal(0, PlayerPrefManager.GetInt(PlayerVariable.Money));
		}

		[Fact]
		public void ATouchOnHerWhipButtonMakesHerAttack()
		{
			StartBonusLevel(BonusLevelType.C2_BasantiCoins);
			// The whip button's rect is read from this frame's GUI draws.
			Rect whip = GUI.FrameDraws.Single(d => d.texture == "whipN").rect;
			// GUI rects count y from the top and touch positions count from the bottom, hence
			// Screen.height minus the centre's y.
			Host.Touches(new Touch { fingerId = 1, position = new Vector2(whip.center.x, UnityEngine.Screen.height - whip.center.y), phase = TouchPhase.Began });
			Host.Step();
			Assert.True(Basanti.IsAttacking);
		}

		[Fact]
		public void HerOverlayDrawsHerHealthCoinsAndImpactAndItsPauseButtonPauses()
		{
			StartBonusLevel(BonusLevelType.C2_BasantiCoins);
			// Gives the width of the health fill as drawn this frame.
			Func<float> meter = () => GUI.FrameDraws.Single(d => d.texture == "hud-fill").rect.width;
			float full = meter();
			Player.levelCoins = 15;
			Player.ApplyDamage(50f, false);
			Host.Step();
			// 50 damage must halve the fill width, compared to whole units.
			Assert.Equal(full / 2f, meter(), 0);
			Assert.Contains(GUI.FrameDraws, d => d.text == "15");
			// The coin count 15 and the impact effect are drawn after the hit, and the pause
			// button then sets PAUSE.
			Assert.Contains(GUI.FrameDraws, d => d.texture == "impact_FX");
			Click("pauseN");
			Assert.Equal(State.PAUSE, Game.GetGameState());
		}
	}
}

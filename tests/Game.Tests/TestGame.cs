using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Example;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Starts each test from a clean world: no objects, no saved data, the game's statics as at
	// launch, quiet log. The steps below are shared by the tests (a global using static).
	public static class TestGame
	{
		public static void Fresh()
		{
			Debug.Quiet = true;
			UnityEngine.Random.seed = 7;
			// Unless a test's server is up, web requests go to a loopback port nothing answers, never
			// to the hosts the code names.
			if(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
			Host.Reset();
			Application.ExternalCallHandler = null;
			Application.isWebPlayer = false;
			PlayerPrefs.DeleteAll();
			GoogleIAB.ResetForTest();
			GameManager.clickedButton = string.Empty;
			ButtonComponent3D.getInputs = true;
			AdManger.isAdsEnabled = true;
			InAppPurchase.GetInstance().inAppStatus = InAppPurchase.InAppStatus.NONE;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			typeof(LevelManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(PlayerManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Scenes.RegisterAll();
		}

		// The menu's buttons come once its one-second intro has played.
		public static void OpenMenu()
		{
			Host.Start(Scenes.MenuScene);
			Assert.False(RunUntil(() => GameObject.Find("menuButton") == null, 0.9f));
			Assert.True(RunUntil(() => GameObject.Find("menuButton") == null, 0.3f));
		}

		// From the main menu's Play to the level map.
		public static void OpenMap()
		{
			OpenMenu();
			Click("MainMenu_Play");
			Assert.Equal(State.LEVEL_SELECTION, GameManager.GetInstance().GetGameState());
		}

		// Into a story level as the player gets there, from a clean world: the saved data (the
		// tutorial seen, the level open, then `saved`), the map's pick and the loadout's start;
		// returns once it has loaded.
		public static void StartLevel(int level, Action saved = null)
		{
			Fresh();
			PlayerPrefManager.SetInt(PlayerVariable.IsTutorialComplete, 1);
			PlayerPrefManager.SetInt(PlayerVariable.LastUnlockedLevel, level - 1);
			if(saved != null)
				saved();
			OpenMap();
			Click("level" + (level - 1));
			Click("startGame");
			Assert.True(RunUntil(() => GameManager.GetInstance().isLevelLoaded, 1f));
		}

		// A bonus level from the map, opened by the story so far (`onMap` runs on the map); a hero's
		// goes through the loadout.
		public static void StartBonusLevel(BonusLevelType bonus, Action onMap = null)
		{
			PlayerPrefManager.SetInt(PlayerVariable.BonusUnlocks, (int)bonus);
			OpenMap();
			if(onMap != null)
				onMap();
			Click("bonus" + (int)bonus);
			if((int)bonus % 2 == 1)
				Click("startGame");
			Assert.True(RunUntil(() => GameManager.GetInstance().isLevelLoaded, 1f));
		}

		// A click on the named button, then a few frames for the game to answer.
		public static void Click(string name)
		{
			Assert.True(Program.Click(name), name);
			Host.Run(3);
		}

		public static void Press(KeyCode key)
		{
			Host.KeyDown(key);
			Host.Step();
			Host.KeyUp(key);
			Host.Step();
		}

		// Runs frames until the condition holds; false when `seconds` pass first.
		public static bool RunUntil(Func<bool> done, float seconds)
		{
			for(float t = 0f; t < seconds && !done(); t += Host.FrameTime)
				Host.Step();
			return done();
		}

		// Runs frames with real time between them, for web requests to answer, until the condition
		// holds.
		public static void WaitFor(Func<bool> done)
		{
			for(int i = 0; i < 1000 && !done(); i++)
			{
				Host.Step();
				Thread.Sleep(2);
			}
			Assert.True(done());
		}

		public static string Text(string path)
		{
			return GameObject.Find(path).GetComponent<TextMesh>().text;
		}

		// A popup shows, with a label holding `text`.
		public static bool Popup(string text)
		{
			return GameManager.GetInstance().IsPopupShown() && GUI.FrameDraws.Any(d => d.kind == "Label" && d.text.Contains(text));
		}
	}
}

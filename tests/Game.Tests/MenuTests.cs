/*
 * Plays the menu scenes by clicks from a reset game: the splash, the main menu and each screen it
 * leads to, settings that persist into a new run, character selection, credits, achievements, the
 * level comic and the web build's tutorial. The later tests pin down rules the menu keeps: clicks
 * are dropped during the menu animation, the idle swaps only run while the menu shows, and a
 * reloaded menu scene hands its screens to the single kept GameManager. Log output is captured by
 * switching the console writer for the length of one action.
 */
using System;
using System.IO;
using System.Linq;
using Example;

namespace Game.Tests
{
	// The menu screens played from the start through the example's scenes, clicks going
	// through the 3D buttons' own raycast; then the rules the menu rests on.
	public class MenuTests
	{
		public MenuTests()
		{
			// Run before every test, as xUnit builds a new instance of the class per test.
			TestGame.Fresh();
		}

		static GameManager Game
		{
			get { return GameManager.GetInstance(); }
		}

		static bool Shown(string name)
		{
			// True when Find returns an object; the tests pair it with its opposite to check that
			// one screen replaced another.
			return GameObject.Find(name) != null;
		}

		// What the game logs while `act` runs.
		static string Logged(Action act)
		{
			// Console.Out and Debug.Quiet are restored in the finally block, so a throwing action
			// still leaves later tests quiet and writing to the real console.
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			Debug.Quiet = false;
			try
			{
				act();
			}
			finally
			{
				Debug.Quiet = true;
				Console.SetOut(console);
			}
			return log.ToString();
		}

		[Fact]
		public void SplashShowsEachLogoThenTheMainMenu()
		{
			Host.Start(Scenes.SplashScene);
			Host.Step();
			// Single checks that the frame draws exactly one texture; each logo stays for about
			// 3.5 seconds before the next.
			Assert.Equal("studio_logo", GUI.FrameDraws.Single().texture);
			Host.RunSeconds(3.5f);
			Assert.Equal("game_logo", GUI.FrameDraws.Single().texture);
			Host.RunSeconds(3.5f);
			Assert.Equal(Scenes.MenuScene, Application.loadedLevel);
			Assert.Equal(State.MAIN_MENU, Game.GetGameState());
			Assert.True(Shown("MainMenu") && !Shown("CharacterSelection") && !Shown("LevelSelection"));
		}

		[Fact]
		public void MainMenuOpensAndClosesItsMenuAndLeadsToEveryScreenAndLink()
		{
			OpenMenu();
			AnimationState open = GameObject.Find("menuButtonsOpen").transform.GetChild(0).animation["MainMenu_01_ButtonsOpen"];
			Click("Mainmenu_menu");
			Host.RunSeconds(1f);
			// The first click plays the open clip forward to its end, with speed 1 and time equal
			// to its length; the second plays it back to time 0 at speed -1.
			Assert.Equal(new[] { 1f, open.length }, new[] { open.speed, open.time });
			Click("Mainmenu_menu");
			Host.RunSeconds(1f);
			Assert.Equal(new[] { -1f, 0f }, new[] { open.speed, open.time });

			var ways = new[] { ("MainMenu_Play", State.LEVEL_SELECTION, "LevelSelection"), ("Mainmenu_charselect", State.CHAR_SELECT, "CharacterSelection"),
				("Mainmenu_credits", State.CREDITS, "Credits"), ("Mainmenu_store", State.STORE, "Store"), ("Mainmenu_achievements", State.ACHIEVEMENTS, "Achievements"),
				("Mainmenu_leaderboard", State.LEADERBOARD, "Leaderboard"), ("Mainmenu_gifts", State.GIFT, "Gifts") };
			foreach((string button, State state, string screen) in ways)
			{
				Click(button);
				Assert.Equal(state, Game.GetGameState());
				Assert.True(Shown(screen) && !Shown("MainMenu"), screen);
				// Each screen is dismissed by forcing the state back rather than through its own
				// close button, and two frames let the main menu return before the next click.
				Game.RemovePopup();
				Game.SetGameState(State.MAIN_MENU);
				Host.Run(2);
			}

			// The link buttons only log an OpenURL line, so the captured log is the one place to
			// check where they lead.
			string log = Logged(() =>
			{
				Click("Mainmenu_twitter");
				Click("Mainmenu_moregames");
			});
			Assert.Contains("OpenURL https://twitter.com/intent/tweet?source=webclient&text=Jai+%26+Veeru", log);
			Assert.Contains("OpenURL http://www.studio.example/", log);
		}

		[Fact]
		public void SettingsMuteMusicAndEffectsAndTheNextRunKeepsIt()
		{
			// PLAYERPREFS_FILE chooses the file the prefs are saved to. A copy taken after the
			// first run is what the reset game reads at start, and the finally block clears the
			// variable and deletes both files.
			string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), second = first + ".next";
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", first);
			try
			{
				OpenMenu();
				Click("Mainmenu_settings");
				Assert.True(Shown("musicBtn_on") && !Shown("musicBtn_off") && Shown("sfxBtn_on") && !Shown("sfxBtn_off"));
				// Clicking the "on" buttons mutes both music and effects, stops the music source
				// and swaps each button to its "off" look.
				Click("Settings_musicOn");
				Click("Settings_sfxOn");
				Assert.True(SoundManager._instance.isMute && SoundHandler._instance.isMute);
				Assert.False(SoundManager._instance.GetComponent<AudioSource>().isPlaying);
				Assert.True(Shown("musicBtn_off") && !Shown("musicBtn_on") && Shown("sfxBtn_off") && !Shown("sfxBtn_on"));
				Click("Back");
				Assert.False(Shown("Settings(Clone)"));

				// The next run reads the saved file.
				File.Copy(first, second);
				Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", second);
				Host.Reset();
				OpenMenu();
				Assert.True(SoundManager._instance.isMute && SoundHandler._instance.isMute);
				Click("Mainmenu_settings");
				Click("Settings_musicOff");
				// Unmuting music alone restarts its audio source.
				Assert.True(!SoundManager._instance.isMute && SoundManager._instance.GetComponent<AudioSource>().isPlaying && Shown("musicBtn_on"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
				File.Delete(first);
				File.Delete(second);
			}
		}

		[Fact]
		public void CharacterSelectionShowsOneHeroPicksVeeruAndReopensOnJai()
		{
			OpenMenu();
			Click("Mainmenu_charselect");
			// Jai is shown first, with only the right arrow; after moving right, only the left
			// arrow remains.
			Assert.True(Shown("UI_Jai") && !Shown("UI_Veeru") && !Shown("leftArrow") && Shown("rightArrow"));
			Click("CS_Right");
			Assert.True(!Shown("UI_Jai") && Shown("UI_Veeru") && Shown("leftArrow") && !Shown("rightArrow"));
			Click("CS_Select");
			Assert.Equal(State.MAIN_MENU, Game.GetGameState());
			Assert.Equal("Player_Veeru", Game.selectedChar.name);

			Click("Mainmenu_charselect");
			// The screen reopens on Jai even though Veeru is selected, and Back keeps that
			// selection.
			Assert.True(Shown("UI_Jai") && !Shown("UI_Veeru"));
			Click("Back");
			Assert.Equal(State.MAIN_MENU, Game.GetGameState());
			Assert.Equal("Player_Veeru", Game.selectedChar.name);
		}

		[Fact]
		public void CreditsLayTheBundledNamesOutAndCloseToTheMenu()
		{
			// No server answers: the bundled file.
			OpenMenu();
			Click("Mainmenu_credits");
			// The names arrive after a wait; with no server set, they come from the bundled file.
			WaitFor(() => Text("Credits/Container/names") != string.Empty);
			Assert.Equal("Game\n\nThe development team\n\n\n\nThanks\n\nOur players\n\n\n\n", Text("Credits/Container/names"));
			Click("Close_Credits");
			Assert.Equal(State.MAIN_MENU, Game.GetGameState());
			Assert.True(Shown("MainMenu") && !Shown("Credits"));
		}

		[Fact]
		public void AchievementsScreenShowsEachPercentAndRedeemsAnUnlockedOnesCoinsOnce()
		{
			// Chapter 1 status 3 reads as 100%, and two Samba defeats read as 40%, which is 2 of
			// 5. Only a complete achievement gets a redeem button.
			PlayerPrefManager.SetInt(PlayerVariable.Ach_Chapter1Status, 3);
			PlayerPrefManager.SetInt(PlayerVariable.Ach_SambaDefeatCount, 2);
			PlayerPrefManager.SetString(PlayerVariable.Ach_AchievementStatus, "10000000000000000000");
			OpenMenu();
			Click("Mainmenu_achievements");
			Assert.Equal("Complete Chapter - 1 \n Ramgarh Station", Text("List/Item0/desc"));
			Assert.Equal(new[] { "100%", "40%", "0%" }, new[] { Text("List/Item0/percent"), Text("List/Item4/percent"), Text("List/Item19/percent") });
			Assert.True(Shown("Item0/redeem") && !Shown("Item4/redeem"));

			Click("redeem_0");
			// Redeeming pays 500 coins and removes the button, so the same coins cannot be taken
			// twice.
			Assert.Equal(500, PlayerPrefManager.GetInt(PlayerVariable.Money));
			Assert.False(Shown("Item0/redeem"));
			Click("Back");
			Assert.Equal(State.MAIN_MENU, Game.GetGameState());
		}

		[Fact]
		public void ComicStopsAtAFreezeFrameUntilNextAndSkipEndsIt()
		{
			StartLevel(1);
			AnimationState take = GameObject.Find("Comic").animation["Take001"];
			Assert.False(Shown("nextBtn") || Shown("skipBtn"));
			// By 2.2 seconds the comic has stopped at a freeze frame: over the next second its
			// time does not move and its speed is 0.
			Host.RunSeconds(2.2f);
			float frozen = take.time;
			Host.RunSeconds(1f);
			Assert.Equal(new[] { 0f, frozen }, new[] { take.speed, take.time });
			Assert.True(frozen > 2f && Shown("nextBtn") && Shown("skipBtn"));

			Click("NextPanel");
			// Next resumes the clip at speed 1 and hides both buttons until the next freeze frame,
			// reached within 3.5 seconds.
			Assert.True(take.speed == 1f && !Shown("nextBtn") && !Shown("skipBtn"));
			Host.RunSeconds(3.5f);
			Assert.Equal(0f, take.speed);
			Click("SkipComic");
			Assert.False(Shown("Comic"));
			Assert.Equal(State.IN_GAME, Game.GetGameState());
		}

		[Fact]
		public void MenuTutorialTurnsItsTwoPagesAndOkPutsItAway()
		{
			// The menu as the web page hosts it, with the web build's tutorial.
			WebPage.Install();
			OpenMenu();
			// Joins the indices of the pages shown, so "1" means only page 1 is visible and "1,2"
			// would mean both are.
			Func<string> page = () => string.Join(",", new[] { 1, 2 }.Where(i => Shown("Pages/tutorial_page" + i)));
			Assert.True(page() == "1" && Shown("rightBtn") && !Shown("leftBtn") && !Shown("okBtn"));
			Click("rightBtn");
			Assert.True(page() == "2" && !Shown("rightBtn") && Shown("leftBtn") && Shown("okBtn"));
			Click("leftBtn");
			Assert.Equal("1", page());
			Click("rightBtn");
			Click("Tutorial_ok");
			Assert.False(Shown("TutorialPanel"));
			Assert.Equal(State.MAIN_MENU, Game.GetGameState());
			// Closing the tutorial with OK does not mark it as complete.
			Assert.Equal(0, PlayerPrefManager.GetInt(PlayerVariable.IsTutorialComplete));
		}

		/***** The rules *****/

		[Fact]
		public void MenuClicksDuringTheMenuAnimationAreDropped()
		{
			OpenMenu();
			// The first click starts the menu animation; one frame later the character selection
			// click is dropped, and no clicked button is recorded.
			Assert.True(Program.Click("Mainmenu_menu"));
			Host.Step();
			Click("Mainmenu_charselect");
			Assert.Equal(State.MAIN_MENU, Game.GetGameState());
			Assert.Equal(string.Empty, GameManager.clickedButton);
		}

		[Fact]
		public void MenuHeroesSwapTheirIdlesEveryThreeToFiveSecondsWhileTheMenuShows()
		{
			OpenMenu();
			Animation jai = GameObject.Find("Player_Jai/Jai").animation, veeru = GameObject.Find("Player_Veeru/Veeru").animation;
			Assert.True(jai.IsPlaying("Jai_UI") && veeru.IsPlaying("Veeru_UI"));
			// After 5.2 seconds on the main menu, each hero has changed to another idle.
			Host.RunSeconds(5.2f);
			Assert.True(jai.IsPlaying("Jai_Main_menu_Idle_B") && veeru.IsPlaying("Veerui_Main_menu_Idle_A"));
			Click("MainMenu_Play");
			// While level selection is open the idles stay as they are, even for 6 seconds; after
			// Back they change again within 5.2 seconds.
			Host.RunSeconds(6f);
			Assert.True(jai.IsPlaying("Jai_Main_menu_Idle_B") && veeru.IsPlaying("Veerui_Main_menu_Idle_A"));
			Click("Back");
			Host.RunSeconds(5.2f);
			Assert.True(jai.IsPlaying("Jai_UI") && veeru.IsPlaying("Veeru_UI"));
		}

		[Fact]
		public void MenuSceneLoadedAgainGivesItsScreensToTheKeptGameManager()
		{
			OpenMenu();
			Click("Mainmenu_charselect");
			GameObject before = GameObject.Find("CharacterSelection");
			// Reloading the scene must not start the ads again. The kept managers stay single, and
			// the state remains CHAR_SELECT with a newly built CharacterSelection screen.
			Assert.DoesNotContain("AdMob: init", Logged(() => { Application.LoadLevel(Scenes.MenuScene); Host.Run(3); }));
			Assert.Equal(State.CHAR_SELECT, Game.GetGameState());
			Assert.True(Shown("CharacterSelection") && GameObject.Find("CharacterSelection") != before && !Shown("MainMenu"));
			Assert.Single(Object.FindObjectsOfType<GameManager>());
			Assert.Single(Object.FindObjectsOfType<AchievementsManager>());
			Assert.Single(Object.FindObjectsOfType<WeaponManager>());
			Assert.Single(Object.FindObjectsOfType<WebLogin>());
			Click("Back");
			Assert.True(Shown("MainMenu") && !Shown("CharacterSelection"));
		}

		[Fact]
		public void ComicPlayedThroughEndsByItselfAfterItsLastFrame()
		{
			StartLevel(1);
			// Each of the comic's three stops is passed with Next after 3.2 seconds; 2.5 seconds
			// after the last one the comic has ended by itself.
			for(int i = 0; i < 3; i++)
			{
				Host.RunSeconds(3.2f);
				Click("NextPanel");
			}
			Host.RunSeconds(2.5f);
			Assert.True(Game.comicFinishedPlaying && !Shown("Comic"));
			Assert.Equal(State.IN_GAME, Game.GetGameState());
		}
	}
}

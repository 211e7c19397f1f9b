/*
 * Plays the online features through the menu scene against a game server started on loopback for
 * each test, with the logged-in user given through an environment variable that the installed web
 * page reads. Tests seed the server's store, log in by the menu's button, then wait for
 * asynchronous replies either with WaitFor or with frames spaced by real time. The server keeps a
 * session per user, so logging in again from a reset game hits the "in use" popup. Dispose stops
 * the server and clears both variables, so no test sees another's server or user.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using FacebookUtils;

namespace Game.Tests
{
	// Login, daily bonus, leaderboards, gifts, credits and data sync against the game server
	// stand-in started here on loopback, through the menu scene and the web page stand-in.
	public class OnlineTests : IDisposable
	{
		/// <summary>
		/// The user given to the web page, as an id, a name and an email separated by semicolons;
		/// the tests refer to it as 1001.
		/// </summary>
		const string ME = "1001;Asha Rao;asha@example.com";

		public OnlineTests()
		{
			TestGame.Fresh();
			// Start returns the server's address, which the game reads from GAME_SERVER_URL.
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.Start());
			Environment.SetEnvironmentVariable("FACEBOOK_USER", ME);
			WebPage.Install();
		}

		public void Dispose()
		{
			GameServer.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
			Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
		}

		static GameManager.GameState State
		{
			get { return GameManager.GetInstance().GetGameState(); }
		}

		// The player's record under the game id the game's own requests gave.
		static ServerPlayer Player(string fbid)
		{
			// Takes the first game other than ANY_GAME, the one created by the game's own
			// requests; First and the indexer throw when there is none or when the player is
			// missing.
			return GameServer.Store.games.First(g => g.Key != ServerStore.ANY_GAME).Value.players[fbid];
		}

		// What the store holds for the player before any game asks: every game starts with it.
		static ServerPlayer Seeded(string fbid)
		{
			// Seeding must happen before login, since each game copies these values when it is
			// first asked.
			return GameServer.Store.Player(ServerStore.ANY_GAME, fbid);
		}

		// Done once the friends are asked for, right after the authentication.
		static void LogIn()
		{
			OpenMenu();
			Click("Mainmenu_facebook");
			LoggedIn();
		}

		static void LoggedIn()
		{
			// The login counts as done once the page has been asked to run a query; two more
			// frames let the reply be handled.
			WaitFor(() => WebPage.Current.calls.Any(c => c.StartsWith("RunFQL")));
			Host.Run(2);
		}

		// The same user on another device: refused with the popup until its OK takes over.
		static void LogInElsewhere()
		{
			// Only the local game is reset; the server still holds the first device's session, so
			// the new session key does not match until OK takes over.
			TestGame.Fresh();
			WebPage.Install();
			OpenMenu();
			Click("Mainmenu_facebook");
			WaitFor(() => GameManager.GetInstance().IsPopupShown());
			Assert.Contains(GUI.FrameDraws, d => d.text != null && d.text.Contains("currently in use"));
			Assert.NotEqual(DataSync.sessionKey, Player("1001").session);
			Click("OK");
			LoggedIn();
		}

		// A hundred frames with real time between them, for late replies to come in.
		static void LetRepliesCome()
		{
			// Five milliseconds of sleep per frame give replies on other threads at least half a
			// second of real time to come in.
			for(int i = 0; i < 100; i++)
			{
				Host.Step();
				System.Threading.Thread.Sleep(5);
			}
		}

		static string[] Rows(Transform list, string field)
		{
			// Reads the given field from every row under the list, in child order; a row without
			// that field throws.
			return list.Cast<Transform>().Select(row => row.Find(field).GetComponent<TextMesh>().text).ToArray();
		}

		[Fact]
		public void Login_FromTheFacebookButton_OpensTheDailyClaim_ThenPostAndInviteReachThePage()
		{
			// The last argument makes 1002 a friend of 1001, so the list of playing friends holds
			// that user alone.
			GameServer.AddUser("1002", "Ben Cole", "", "1001");
			LogIn();
			Assert.Equal(GameManager.GameState.DAILY_CLAIM, State);
			Assert.Equal("Asha Rao", PlayerManager.GetInstance().fbName);
			Assert.Equal(DataSync.sessionKey, Player("1001").session);
			Assert.Equal("Ben Cole", WebLogin.fbLogin.playingFriends.Single().fbName);
			Click("DailyBonus_Claim");
			Click("Mainmenu_facebook");
			WebLogin.fbLogin.ShowInviteDialog();
			Assert.Contains(WebPage.Current.calls, c => c.StartsWith("PostFeed"));
			Assert.Contains(WebPage.Current.calls, c => c.StartsWith("sendInvite"));
		}

		[Fact]
		public void Login_ASecondSessionIsRefused_AndItsOkTakesOverWithoutASecondClaim()
		{
			LogIn();
			LogInElsewhere();
			Assert.Equal(DataSync.sessionKey, Player("1001").session);
			Assert.False(GameManager.GetInstance().IsPopupShown());
			Assert.Equal(GameManager.GameState.MAIN_MENU, State);
		}

		[Fact]
		public void NoUserOnThePage_TheLoginDoesNotAnswer_AndTheLeaderboardAsksForIt()
		{
			Environment.SetEnvironmentVariable("FACEBOOK_USER", null);
			OpenMenu();
			Click("Mainmenu_facebook");
			Host.Run(30);
			Assert.False(WebLogin.fbLogin.loggedIn);
			Click("Mainmenu_leaderboard");
			Assert.Contains(GUI.FrameDraws, d => d.text == "Login to show leaderboard");
		}

		[Fact]
		public void APurchaseThePageCompletes_PaysItsCoins_IsSaved_AndShowsSuccess()
		{
			LogIn();
			// The page reports a completed purchase of 1.99: it pays 12000 coins and saves the
			// ad-removal flag to the server.
			GameObject.Find("WebLogin").SendMessage("PurchaseSuccess", "completed~1.99");
			Host.Step();
			Assert.Equal(12000, PlayerPrefManager.GetInt(PlayerVariable.Money));
			Assert.True(Popup("PURCHASE SUCCESS"));
			WaitFor(() => Player("1001").data.ContainsKey("adRemovePurchased"));
		}

		[Fact]
		public void DailyBonus_MarksTheServersConsecutiveDay_AndPaysIt()
		{
			// The last claim was yesterday and two days are already counted, so the third slot
			// (index 2) is the active one and the claim pays 300.
			Seeded("1001").lastDay = ServerStore.Day(DateTime.Today.AddDays(-1));
			Seeded("1001").days = 2;
			LogIn();
			DailyBonus bonus = Object.FindObjectOfType<DailyBonus>();
			Assert.Same(bonus.activeTexture, bonus.claimContainer.GetChild(2).GetComponent<TextureComponent3D>().texture);
			Click("DailyBonus_Claim");
			Assert.Equal(300, PlayerPrefManager.GetInt(PlayerVariable.Money));
			Assert.Equal(GameManager.GameState.MAIN_MENU, State);
		}

		[Fact]
		public void Leaderboard_FriendsThenGlobalWithThePlayersRank_ScrollsPastFourRows_AndReopensAtTheTopOnTheFriendsTab()
		{
			GameServer.AddUser("1002", "Ben Cole", "", "1001");
			GameServer.AddUser("1003", "Cara Diaz", "", "1001");
			// Users 1001 to 1007 get these scores in order, and only 1002 and 1003 are friends.
			// The friends board ranks 500, 300 and 200, putting the player second; the global
			// board puts the player's 300 fifth of seven.
			int[] scores = { 300, 500, 200, 900, 800, 700, 100 };
			for(int i = 0; i < scores.Length; i++)
			{
				if(i > 2)
					GameServer.AddUser("100" + (i + 1), "Other " + i);
				Seeded("100" + (i + 1)).score = scores[i];
			}
			LogIn();
			Click("DailyBonus_Claim");
			Click("Mainmenu_leaderboard");
			Leaderboard board = Object.FindObjectOfType<Leaderboard>();
			Transform rows = board.tr_leaderboardContainer, me = board.transform.parent.Find("PlayerEntry");
			WaitFor(() => rows.childCount == 3);
			Assert.Equal(new[] { "Ben", "Asha", "Cara" }, Rows(rows, "TextPlayerName"));
			Assert.Equal("2", me.Find("TextPlayerRank").GetComponent<TextMesh>().text);

			Click("LB_Tab_Global");
			WaitFor(() => rows.childCount == 7 && me.Find("TextPlayerRank").GetComponent<TextMesh>().text == "5");
			Assert.Equal(new[] { "900", "800", "700", "500", "300", "200", "100" }, Rows(rows, "TextPlayerScore"));
			Assert.True(board.GetComponent<ScrollableList>().canScroll);
			// A 100-pixel drag from y 300 to 400 moves the rows up, which is only possible because
			// seven rows exceed the four that fit.
			Host.MouseMove(new Vector3(640, 300, 0));
			Host.MouseDown();
			Host.Step();
			Host.MouseMove(new Vector3(640, 400, 0));
			Host.Run(3);
			Host.MouseUp();
			Host.Step();
			Assert.True(rows.localPosition.y > 0f);

			Click("CloseLeaderboard");
			Click("Mainmenu_leaderboard");
			WaitFor(() => rows.childCount == 3);
			// Reopening resets the scroll to the top and shows the friends tab again.
			Assert.Equal(0f, rows.localPosition.y);
			Click("LB_Tab_Global");
			Assert.Same(board.tex_FriendsSecondary, board.re_button_Friends.material.mainTexture);
			Click("LB_Tab_Friends");
			Assert.Same(board.re_button_Friends.GetComponent<TextureComponent3D>().texture, board.re_button_Friends.material.mainTexture);

			// A second tap on the tab before its board came: the board is listed once.
			Assert.True(Example.Program.Click("LB_Tab_Global"));
			Host.Step();
			Click("LB_Tab_Global");
			WaitFor(() => rows.childCount == 7);
			LetRepliesCome();
			Assert.Equal(7, rows.childCount);
		}

		[Fact]
		public void Gifts_PendingShown_AcceptingPaysIt_AndTheChosenGiftIsSent()
		{
			GameServer.AddUser("1002", "Ben Cole", "", "1001");
			GameServer.SendGift("1002", "1001", (int)GiftType.Coins);
			LogIn();
			Click("DailyBonus_Claim");
			Click("Mainmenu_gifts");
			RequestsScreen gifts = Object.FindObjectOfType<RequestsScreen>();
			WaitFor(() => gifts.acceptContainer.childCount == 1);
			Assert.Equal(new[] { "Ben" }, Rows(gifts.acceptContainer, "TextPlayerName"));
			Click("accept_0");
			// The coin gift adds 50 to the 100 held after the day's claim, and accepting it
			// removes the gift from the server.
			Assert.Equal(100 + 50, PlayerPrefManager.GetInt(PlayerVariable.Money));
			WaitFor(() => GameServer.Store.gifts.Count == 0);

			Click("showSendRequest");
			Assert.Same(gifts.sendRenderer.GetComponent<TextureComponent3D>().texture, gifts.sendRenderer.material.mainTexture);
			// A second tap on the chosen gift leaves it shown as chosen, and it alone.
			Click("gift_Coin");
			Click("gift_Dynamite");
			Click("gift_Dynamite");
			Assert.Equal(new[] { false, false, false, false, true }, gifts.sendContainer.Cast<Transform>().Take(5).Select(g => g.GetComponent<TextureComponent3D>().isActive));
			Click("sendSelectedGift");
			WaitFor(() => GameServer.Store.gifts.Count == 1);
			ServerGift sent = GameServer.Store.gifts[0];
			Assert.Equal(new[] { "1001", "1002", "5" }, new[] { sent.from, sent.to, sent.type.ToString() });
		}

		[Fact]
		public void DataSync_ReadsTheSavedDataBackAtLogin_AndSavesTheAdFlag_AndAReplyWithoutDataChangesNothing()
		{
			// Saved data with the ad flag set is read back at login and turns ads off; saving then
			// writes back the same JSON.
			Seeded("1001").data = new JsonObject { ["level"] = 3, ["adRemovePurchased"] = 1 };
			LogIn();
			WaitFor(() => !AdManger.isAdsEnabled);
			GameManager.GetInstance().SaveGameData();
			WaitFor(() => Player("1001").data.ToJsonString() == "{\"level\":3,\"adRemovePurchased\":1}");

			// A read that gets no saved data back (the server gone) leaves everything as it was.
			GameServer.Stop();
			DataSync.Instance.ReadDataFromServer();
			LetRepliesCome();
			Assert.Empty(Host.Exceptions);
			Assert.False(AdManger.isAdsEnabled);
		}

		[Fact]
		public void AdRemoval_IsSubmitted_AndReadBackOnTheNextDevice()
		{
			LogIn();
			GameManager.GetInstance().RemoveAds();
			// The ad removal is stored on the server as field "1", which a login from a reset game
			// reads back.
			WaitFor(() => Player("1001").fields.ContainsKey("1"));
			LogInElsewhere();
			WaitFor(() => !AdManger.isAdsEnabled);
		}

		[Fact]
		public void Credits_FromTheServer()
		{
			// When the server has credits, they replace the bundled ones.
			GameServer.Store.credits = "{\"credits\":{\"entries\":[{\"heading\":\"Served\",\"names\":[\"Ann\"]}]}}";
			OpenMenu();
			Click("Mainmenu_credits");
			Credits credits = Object.FindObjectOfType<Credits>();
			WaitFor(() => credits.nameText.text.StartsWith("Served\n\nAnn\n"));
		}

		/***** The rules *****/

		[Fact]
		public void GiftRewards_ByType()
		{
			OpenMenu();
			WeaponManager weapons = WeaponManager.GetInstance();
			int[] before = { weapons.rifle.ammunition, weapons.shotgun.ammunition, weapons.subMachineGun.ammunition, weapons.dynamiteCount };
			for(int type = 1; type <= 5; type++)
			{
				// Gifts of types 1 to 5 are each added at index 0 and accepted there; between them
				// they pay 50 coins, 20 rifle ammo, 50 shotgun ammo, 300 SMG ammo and 3 dynamite.
				RequestsManager.Instance.giftList.Add(new GiftRequest(type + "~" + type + "~1002~Ben Cole"));
				RequestsManager.Instance.AcceptGift(0);
			}
			// Each accepted gift leaves the list, so none can be taken twice.
			Assert.Empty(RequestsManager.Instance.giftList);
			Assert.Equal(50, PlayerPrefManager.GetInt(PlayerVariable.Money));
			Assert.Equal(new[] { before[0] + 20, before[1] + 50, before[2] + 300, before[3] + 3 },
				new[] { "ammoRifle", "ammoShotgun", "ammoSMG", "dynamiteCount" }.Select(PlayerPrefManager.GetInt));
		}
	}
}

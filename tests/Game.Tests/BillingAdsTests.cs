using System.Linq;
using Status = InAppPurchase.InAppStatus;

namespace Game.Tests
{
	// Billing and ads played from the menu scene: the in-app screen's purchases (unpaid unless a
	// test pays), their popups, the banner and the interstitials, and the ad removal.
	public class BillingAdsTests
	{
		const string FAILED = "PURCHASE FAILED", SUCCESS = "PURCHASE SUCCESS", NO_INTERNET = "PLEASE CHECK FOR\nINTERNET CONNECTION";

		public BillingAdsTests()
		{
			TestGame.Fresh();
			NewRun();
		}

		// What a new start of the player forgets: billing's set-up and the scripts' statics.
		static void NewRun()
		{
			GoogleIAB.ResetForTest();
			AdManger.isAdsEnabled = true;
			ButtonComponent3D.getInputs = true;
			InAppPurchase.GetInstance().inAppStatus = Status.NONE;
			OpenMenu();
			Assert.Equal(GameManager.GameState.MAIN_MENU, Game.GetGameState());
		}

		static GameManager Game
		{
			get { return GameManager.GetInstance(); }
		}

		static int Money
		{
			get { return PlayerPrefManager.GetInt(PlayerVariable.Money); }
		}

		static void OpenInApp()
		{
			Click("Mainmenu_store");
			Click("store_InappScreen");
			Assert.Equal(GameManager.GameState.IN_APP, Game.GetGameState());
		}

		// The popup's text as drawn this frame; null without a popup.
		static string Popup()
		{
			if(!Game.IsPopupShown())
				return null;
			return GUI.FrameDraws.SkipWhile(d => d.texture != "popup").Skip(1).First(d => d.kind == "Label").text.Trim();
		}

		static void Buy(string button, bool paid)
		{
			if(paid)
				GoogleIAB.SetNextPurchasePaidForTest();
			Click(button);
			if(button == "RemoveAds_Buy" && Game.IsPopupShown())
				Click("BUY");
		}

		static bool Shown(string path)
		{
			GameObject screen = GameObject.Find(path.Split('/')[0]);
			Transform t = screen == null ? null : screen.transform.Find(path.Substring(path.IndexOf('/') + 1));
			return t != null && t.gameObject.activeInHierarchy;
		}

		// Each purchase asked on the screen is refused unpaid, and OK clears the popup.
		[Fact]
		public void PurchasesOnTheInAppScreenAreRefusedUnpaid()
		{
			OpenInApp();
			foreach(string button in new[] { "InApp_Purchase1", "InApp_Purchase3", "RemoveAds_Buy" })
			{
				Buy(button, false);
				Assert.Equal(FAILED, Popup());
				Click("OK");
				Assert.Null(Popup());
			}
			Assert.Equal(0, Money);
			Assert.True(AdManger.isAdsEnabled);
			Assert.Empty(Host.Exceptions);
		}

		// A paid purchase is consumed into coins, shown on the screen and saved.
		[Fact]
		public void PaidPurchaseAddsCoinsAndShowsSuccess()
		{
			OpenInApp();
			Buy("InApp_Purchase2", true);
			Assert.Equal(SUCCESS, Popup());
			Click("OK");
			Buy("InApp_Purchase2", true);
			Assert.Equal(24000, Money);
			Assert.Equal("24000", Object.FindObjectOfType<InAppScreen>().totalCoins.text);
			Assert.Empty(Host.Exceptions);
		}

		// Banner on the menu, hidden on the level map; interstitials as screens close; the
		// paid removal destroys the banner and hides the offers, in this run and the next.
		[Fact]
		public void AdsFollowTheScreensUntilRemoved()
		{
			int shown = AdMobAndroid.InterstitialsShown;
			Assert.True(AdMobAndroid.BannerVisible);
			Click("MainMenu_Play");
			Assert.False(AdMobAndroid.BannerVisible);
			Click("Back");
			Assert.True(AdMobAndroid.BannerVisible);
			Click("Mainmenu_credits");
			Click("Close_Credits");
			Assert.Equal(shown + 1, AdMobAndroid.InterstitialsShown);

			OpenInApp();
			Buy("RemoveAds_Buy", true);
			Assert.Equal(SUCCESS, Popup());
			Assert.False(AdManger.isAdsEnabled);
			Assert.False(AdMobAndroid.BannerExists);
			Assert.False(Shown("InApp/removeAdsOffer"));

			Host.Reset();
			NewRun();
			Assert.False(AdManger.isAdsEnabled);
			Assert.False(AdMobAndroid.BannerExists);
			Assert.Equal(shown + 1, AdMobAndroid.InterstitialsShown);
			Click("MainMenu_Play");
			Click("level0");
			Assert.False(Shown("Inventory/RemoveAds"));
			Game.SetGameState(GameManager.GameState.IN_APP);
			Host.Run(2);
			Assert.False(Shown("InApp/removeAdsOffer"));
			Assert.Empty(Host.Exceptions);
		}

		// Offline, no purchase is asked; the popup says why.
		[Fact]
		public void NoInternetShowsItsPopupAndBuysNothing()
		{
			OpenInApp();
			Application.internetReachability = NetworkReachability.NotReachable;
			Buy("InApp_Purchase1", false);
			Assert.Equal(NO_INTERNET, Popup());
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Click("OK");
			Buy("InApp_Purchase1", false);
			Assert.Equal(FAILED, Popup());
			Assert.Equal(0, Money);
		}

		// Without a login the ad removal first asks to log in or buy; logged in, it buys at once.
		[Fact]
		public void RemoveAdsWithoutLoginAsksToLogInOrBuy()
		{
			OpenInApp();
			Click("RemoveAds_Buy");
			Assert.StartsWith("THIS purchase won't be", Popup());
			Click("Login");
			Assert.Null(Popup());
			Assert.Equal(Status.NONE, InAppPurchase.GetInstance().inAppStatus);

			WebLogin.fbLogin.loggedIn = true;
			Click("RemoveAds_Buy");
			Assert.Equal(FAILED, Popup());
		}
	}
}

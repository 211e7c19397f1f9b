using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Starts each test from a clean world: no objects, no saved data, the game's statics as at
	// launch, quiet log.
	public static class TestGame
	{
		public static void Fresh()
		{
			Debug.Quiet = true;
			// Unless a test's server is up, web requests go to a loopback port nothing answers, never
			// to the hosts the code names.
			if(string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
				System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
			Host.Reset();
			PlayerPrefs.DeleteAll();
			GoogleIAB.ResetForTest();
			GameManager.clickedButton = string.Empty;
			ButtonComponent3D.getInputs = true;
			AdManger.isAdsEnabled = true;
			InAppPurchase.GetInstance().inAppStatus = InAppPurchase.InAppStatus.NONE;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			typeof(LevelManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			typeof(PlayerManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}
}

// Stand-in for the AdMob Android plug-in: keeps ad state and logs it; shows no ads.
using UnityEngine;

public enum AdMobAndroidAd
{
	Top_Left
}

public static class AdMobAndroid
{
	public static bool BannerExists { get; private set; }
	public static bool BannerVisible { get; private set; }
	public static int InterstitialsShown { get; private set; }

	static bool interstitialReady;

	public static void init(string publisherId)
	{
		Debug.Log("AdMob: init " + publisherId);
	}

	// The stand-in device has the baseline density.
	public static float getScreenDensity()
	{
		return 1f;
	}

	public static void createBanner(AdMobAndroidAd position, int x, int y)
	{
		BannerExists = true;
		BannerVisible = true;
		Debug.Log("AdMob: banner created at " + position + " (" + x + ", " + y + ") and shown");
	}

	public static void hideBanner(bool hide)
	{
		if(!BannerExists)
		{
			Debug.Log("AdMob: no banner to " + (hide ? "hide" : "show"));
			return;
		}
		BannerVisible = !hide;
		Debug.Log("AdMob: banner " + (hide ? "hidden" : "shown"));
	}

	public static void destroyBanner()
	{
		Debug.Log(BannerExists ? "AdMob: banner destroyed" : "AdMob: no banner to destroy");
		BannerExists = false;
		BannerVisible = false;
	}

	public static void requestInterstital(string unitId)
	{
		// The interstitial is ready at once in this stub, whereas the real plug-in loads it over
		// the network and reports ready only once loading succeeds.
		interstitialReady = true;
		Debug.Log("AdMob: interstitial requested (" + unitId + "), ready");
	}

	public static bool isInterstitalReady()
	{
		return interstitialReady;
	}

	public static void displayInterstital()
	{
		if(!interstitialReady)
		{
			Debug.Log("AdMob: no interstitial ready to display");
			return;
		}
		interstitialReady = false;
		InterstitialsShown++;
		Debug.Log("AdMob: interstitial displayed, not ready");
	}
}

/*
 * Keeps one persistent ad controller for banner and interstitial ads through the AdMobAndroid
 * plugin. Awake reads the saved "ADSDisabled" preference and the device's performance support into
 * static flags, and Start reads those flags before it initializes the plugin, so that order
 * matters. A server lookup keyed by the player's fbID can turn ads off. When the reply is "1",
 * RemoveADS clears the flag, saves it, reports the purchase back and destroys the banner. Every
 * show or hide call checks isAdsEnabled first.
 */
using UnityEngine;
using System.Collections;

	
public class AdManger : MonoBehaviour {
	
	public static float adsHeight;
	public static AdManger _instance;
	/// <summary>
	/// Shared by every caller. It becomes false when the saved preference is set or when RemoveADS
	/// runs, and nothing shown sets it back.
	/// </summary>
	public static bool isAdsEnabled = true;
	/// <summary>
	/// Set once in Awake from PerformanceOptimizer, and only interstitials check it.
	/// </summary>
	public static bool fullScreenAdsEnabled = true;
	private static bool netStatus = true;
	
	void Awake()
	{
		
		// The first instance survives scene loads, and any later copy destroys itself so that
		// _instance always names the one live object.
		if(_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
			// Any nonzero saved value means ads were removed in an earlier session.
			if(PlayerPrefs.GetInt("ADSDisabled",0) != 0)
			{
				isAdsEnabled = false;
				Debug.Log("ADS Disabled");
			}
			fullScreenAdsEnabled = PerformanceOptimizer.HiPerformanceSupported();
		}
		else if(_instance != this)
			Destroy(gameObject);
	}

	public static bool GetNetStatus(){ return netStatus;}		


	public void GetAdPurchase()
	{
		StartCoroutine(AdPurchaseRequest());
	}
	
	IEnumerator AdPurchaseRequest()
	{
		WWW adRequest = new WWW("http://203.0.113.10/CommonBoard/getScore.php?fid=1&gmid=sholay&format=2&fbid="+PlayerManager.GetInstance().fbID);
		
		yield return adRequest;
	
		// A request error or any body other than exactly "1" leaves the ad state unchanged.
		if(adRequest.error == null )
		{
			Debug.Log(adRequest.text);
			if(adRequest.text == "1")
			{
				RemoveADS();
			}
		}	
		
		
	}

	public void SetAdPurchase()
	{
		StartCoroutine(AdPurchaseUpdate());
	}

	IEnumerator AdPurchaseUpdate()
	{
		WWW adUpdate = new WWW("http://203.0.113.10/CommonBoard/scoreManager.php?action=submit&tableName=sholay&fid=1&fbid="+PlayerManager.GetInstance().fbID+"&value=1");
		
		yield return adUpdate;				
	}

	//Disable Ads
	
	public void RemoveADS()
	{
		// The flag is saved before SetAdPurchase re-submits value 1. When this is reached from
		// AdPurchaseRequest, the purchase is written to the server again.
		isAdsEnabled = false;
		PlayerPrefs.SetInt("ADSDisabled",1);
		SetAdPurchase();
		// The remove-ads button is only taken away while the in-app screen is the current game
		// state.
		if(GameManager.GetInstance().GetGameState() == GameManager.GameState.IN_APP)
		{
			GameManager.GetInstance().RemoveAdsButton();
		}
		AdMobAndroid.destroyBanner();
	}

	public static AdManger GetInstance (){
		return _instance;
	}
	
	
	
	
	// Use this for initialization
	void Start () {
		// When ads are disabled, the plugin is never initialized and no banner is created.
		if (isAdsEnabled)
		{
			AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
			
			if(fullScreenAdsEnabled)
			{
				AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID");
			}
			SetAds();	
		}
		
	}
	
	void GetInterstitialAds()
	{
		if(isAdsEnabled && fullScreenAdsEnabled)
		{
			// The next interstitial is preloaded only when none is waiting, so the call right
			// after a display fetches a replacement.
			if(!AdMobAndroid.isInterstitalReady())
			{
				//Interstital Ads
				AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_ID");
			}
		}
	}
	
	public void SetAds()
	{
		
		// Creates the banner at the top-left corner with zero offset for each width range, then
		// ShowAds makes it visible.
		float screenDensity = AdMobAndroid.getScreenDensity();
		// create a banner
		if(Screen.width > 800)
		{		
			AdMobAndroid.createBanner(AdMobAndroidAd.Top_Left,0,0);
		}
		else if(Screen.width > 480 && Screen.width < 800)
		{		
			AdMobAndroid.createBanner(AdMobAndroidAd.Top_Left,0,0);
		}
		else
		{
			AdMobAndroid.createBanner(AdMobAndroidAd.Top_Left,0,0);
		}
		ShowAds();
		
	}
	
	public void ShowInterstitialAds()
	{
		if(isAdsEnabled)
		{
			if(fullScreenAdsEnabled)
			{
				if(AdMobAndroid.isInterstitalReady())
				{			
					AdMobAndroid.displayInterstital() ;
				}
			}
			GetInterstitialAds();
		}
	}
	
	public void ShowAds()
	{
		if(isAdsEnabled)
		{
			// hideBanner(false) shows the banner and hideBanner(true) hides it.
			AdMobAndroid.hideBanner(false);
		}
	}
	
	public void HideAds()
	{
		if(isAdsEnabled)
		{
			AdMobAndroid.hideBanner(true);
		}
	}
}

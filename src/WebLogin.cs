/*
 * Bridges the Unity web player to the hosting page's JavaScript through Application.ExternalCall,
 * and receives the page's replies as strings in the public handlers below. Login runs
 * FacebookLogin, then LoginSuccess, which splits "id;name;email" into PlayerManager and starts
 * RegisterOrAuthenticate against the game server. On authOK, it kicks off pending requests, the
 * ad-purchase check, data sync and the friends query, then picks the daily-claim or main-menu
 * state. Otherwise a popup's OK button sets clickedButton to "ManualDisconnect", which Update
 * polls to retry with a takeover of the session. The class also handles friend lists, a friends
 * leaderboard, feed posts, gifts and purchases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FacebookUtils;

public class WebLogin : MonoBehaviour
{
	//Game DATA
	public bool 		loggedIn;
	public string 		status 			= string.Empty;
	/// <summary>
	/// Consecutive days from the server. Zero or more opens the daily claim, and a negative value
	/// goes straight to the main menu.
	/// </summary>
	public int 			claimAmount 	= 3;

	/// <summary>
	/// Stays null until FriendsFQLCallback runs, which FetchLeaderboard allows for.
	/// </summary>
	public List<FacebookFriend> playingFriends;
	public Dictionary<string,UserData> userDetails = new Dictionary<string,UserData>();
	
	// Instance
	public static WebLogin fbLogin = null;

	void Awake()
	{
		// The first instance persists across scenes, and later copies are destroyed so fbLogin
		// names one object.
		if (fbLogin == null)
		{
			fbLogin = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(GameManager.clickedButton == "ManualDisconnect")
		{
			// Cleared first so that the next frame does not start a second authentication.
			GameManager.clickedButton = string.Empty;
			StartCoroutine(RegisterOrAuthenticate(true));
			GameManager.GetInstance().RemovePopup();
		}
	}
	
	void OnGUI()
	{
		
	}
	 
    //Login
    public void FacebookLogin()
    {       
        Application.ExternalCall("Login",string.Empty);
    }

    public void LoginSuccess(string loginData)
    {
		DebugWeb("Login Success");
		loggedIn = true;
		SeperateData(loginData);
	}
	    
	void SeperateData(string loginData)
	{
		// Expects at least three ';'-separated fields and throws on fewer.
		string[] _dataSeperator = loginData.Split(';');
		PlayerManager.GetInstance().fbID 		= _dataSeperator[0];
		PlayerManager.GetInstance().fbName 	= _dataSeperator[1];
		PlayerManager.GetInstance().fbEmailID 	= _dataSeperator[2];
		
		StartCoroutine(RegisterOrAuthenticate());
	}
	
	public IEnumerator RegisterOrAuthenticate(bool newSession = false)
	{		
		Debug.Log( "Logging in" );
		WWW request;
		if(newSession)
		{
			// overwrite=1 is sent only on the manual-disconnect retry, so that request claims the
			// session held on another device.
			request = new WWW("https://game-server.example/CommonBoard/user_login_details.php?playerfbid="+PlayerManager.GetInstance().fbID+"&gmid=sholay&rakey="+DataSync.sessionKey+"&overwrite=1");
		}
		else
			request = new WWW("https://game-server.example/CommonBoard/user_login_details.php?playerfbid="+PlayerManager.GetInstance().fbID+"&gmid=sholay&rakey="+DataSync.sessionKey);
					
		yield return request;
		Debug.Log( "Logged in" );
		string resultJson=request.text;


		JSONObject authObj= new JSONObject(resultJson,false);

		// Anything without a true authOK, including replies that are not the expected JSON, shows
		// the session-in-use popup.
		if(authObj.GetField("authOK") != null && authObj.GetField("authOK").b == true)
		{
			DebugWeb("User Authenticated :\n" + request.text);
			loggedIn = true;
			
			// The numeric field is read as a float and truncated to an int.
			claimAmount = (int)authObj.GetField("CONSICUTIVE_DAYS").n;
			
			RequestsManager.Instance.CheckPendingRequests();
			AdManger.GetInstance().GetAdPurchase();
			DataSync.Instance.ReadDataFromServer();
			
			GetFriendsPlaying();
			if(claimAmount >= 0)
				GameManager.GetInstance().SetGameState(GameManager.GameState.DAILY_CLAIM);
			else
				GameManager.GetInstance().SetGameState(GameManager.GameState.MAIN_MENU);
		}
		else
		{
			//Logged in with same account on another device
			GameManager.GetInstance().ShowPopup("This ID is currently in use\non another device. Please\nclick OK to disconnect\nand start a new session",true,true,"OK","ManualDisconnect","OK","Popup_ok");
		}
	}

	public void GetFriendsPlaying()
	{
		string _FBQLStatement = "SELECT uid, name, pic_square FROM user WHERE is_app_user=1 AND uid IN (SELECT uid2 FROM friend WHERE uid1 = me())";
		Application.ExternalCall("RunFQL",_FBQLStatement,"PlayingFriends");
	}

	public void FriendsFQLCallback(string response)
	{
		// RemoveEmptyEntries keeps a trailing or doubled '|' from producing a broken friend, and
		// an empty reply leaves an empty list rather than null.
		string[]data=response.Split(new string[] {"|"},System.StringSplitOptions.RemoveEmptyEntries);		
		playingFriends = new List<FacebookFriend>();
		foreach(string item in data)
		{
			FacebookFriend _friend = new FacebookFriend(item);
			playingFriends.Add(_friend);
		}
	}
	
	//Friends leaderboard: the player's and each playing friend's score from the rank service, best
	//first, left in Leaderboard.publicData in the scores layout that Leaderboard reads
	public IEnumerator FetchLeaderboard()
	{
		List<FacebookFriend> players = new List<FacebookFriend>();
		// The player is ranked alongside friends, and one request per player is sent in sequence.
		players.Add(new FacebookFriend(PlayerManager.GetInstance().fbID, PlayerManager.GetInstance().fbName));
		if(playingFriends != null)
			players.AddRange(playingFriends);

		List<FacebookFriend> ranked = new List<FacebookFriend>();
		List<int> scores = new List<int>();
		foreach(FacebookFriend player in players)
		{
			WWW request = new WWW("http://scores.example/CommonBoard/playerRank.php?gmid=sholay&fbid=" + player.fbid + "&format=2");
			yield return request;

			int score = 0;
			// A failed request, a missing rankData or a STATUS containing "ERROR" counts as score
			// 0.
			if(request.error == null)
			{
				JSONObject rankData = new JSONObject(request.text).GetField("rankData");
				if(rankData != null && !rankData.GetField("STATUS").str.Contains("ERROR"))
					int.TryParse(rankData.GetField("SCORE").str, out score);
			}

			// Kept sorted, best first; equal scores keep their order.
			int index = 0;
			// Skips past every score greater than or equal to the new one, so ties keep arrival
			// order. With scores [50, 30], a new 30 goes to index 2.
			while(index < scores.Count && scores[index] >= score)
				index++;
			ranked.Insert(index, player);
			scores.Insert(index, score);
		}

		string entries = string.Empty;
		for(int i = 0; i < ranked.Count; i++)
		{
			if(i > 0)
				entries += ",";
			// Backslashes are escaped before quotes, so the backslashes added for quotes are not
			// doubled.
			entries += "{\"user\":{\"id\":\"" + ranked[i].fbid + "\",\"name\":\"" + ranked[i].fbName.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"},\"score\":" + scores[i] + "}";
		}
		Leaderboard.publicData = "{\"data\":[" + entries + "]}";
	}
	
	//Post to Facebook
	public void PostToFacebook(
		string title = "Play Sholay : Bullets of Justice",
		string message = "Jai & Veeru are out in Rampur to avenge Thakur's Loss against Gabbar. Come & join them in this epic battle",
		string link = "http://apps.facebook.com/sholay_boj/")
	{
		Application.ExternalCall("PostFeed",title,message,link);
	}
	
	//Invite Friends
	
	public void ShowInviteDialog()
	{	
		Application.ExternalCall("sendInvite",string.Empty);
	}
	
	//Main menu Facebook button: the feed dialog once logged in, the login before that
	public void ShowDialog()
	{
		if(loggedIn)
			PostToFacebook();
		else
			FacebookLogin();
	}
	
	public void DialogSuccess(string response)
	{
		DebugWeb(response);
	}
	
	//Gifts handlers
	
	public void GetPendingRequests()
	{
		Application.ExternalCall("GetPendingRequests",string.Empty);
		// Cleared at once. PendingRequestsCallback fills the list when the page replies.
		RequestsManager.Instance.giftList.Clear();
	}
	
	public void PendingRequestsCallback(string response)
	{
		string[]data=response.Split(new string[] {"|"},System.StringSplitOptions.RemoveEmptyEntries);
		// Cleared again so a repeated reply does not duplicate gifts.
		RequestsManager.Instance.giftList.Clear();
		
		foreach(string item in data)
		{
			RequestsManager.Instance.giftList.Add(new GiftRequest(item));
		}
		
		if (GameManager.GetInstance().GetGameState() == GameManager.GameState.GIFT) {
			
			RequestsScreen requestsScreen = GameObject.FindObjectOfType(typeof(RequestsScreen)) as RequestsScreen;
			
			if(requestsScreen != null)
				requestsScreen.SwitchTab(1);
		}
		else if(GameManager.GetInstance().GetGameState() == GameManager.GameState.MAIN_MENU)
		{
			// With gifts waiting, the "None" button is hidden. Without them, the "New" button is
			// hidden.
			if(RequestsManager.Instance.giftList.Count > 0)
				GameObject.Find("giftsBtn_None").gameObject.SetActiveRecursively(false);
			else
				GameObject.Find("giftsBtn_New").gameObject.SetActiveRecursively(false);
		}
	}
	

	
	public void SendItemRequest(GiftType giftType)
	{	
		DebugWeb("Sending : " +  giftType.ToString());
		Application.ExternalCall("SendGift", giftType.ToString(), (int)giftType);
	}
	
	public void AcceptRequest(string requestID)
	{
		Application.ExternalCall("AcceptRequest",requestID);
	}
	
	public void AcceptRequestCallback(string response)
	{
		RequestsManager.Instance.giftList.Clear();
		// Rebuilds the list so the accepted request no longer shows.
		RequestsManager.Instance.CheckPendingRequests();
	}
	
	//In App Purchase
	public void PurchaseItem(string item)
	{	
		Application.ExternalCall("PurchaseItem", item);
	}
	
	public void PurchaseSuccess(string response)
	{
		DebugWeb("Purchase status : " + response);
		// The reply has the form "status~price", and only "completed" acts. A known price adds
		// coins, for example "1.99" adds 12000. An unlisted price adds nothing, but the game still
		// saves and the success popup still shows.
		string[]_status=response.Split('~');

		if(_status[0] == "completed")
		{
			switch(_status[1])
			{
				case "0.99"	:PlayerManager.GetInstance().AddMoney(5000);
							break;

				case "1.99"	:PlayerManager.GetInstance().AddMoney(12000);
							break;

				case "2.99"	:PlayerManager.GetInstance().AddMoney(18000);
							break;
		
				case "3.99"	:PlayerManager.GetInstance().AddMoney(26000);
							break;							
				
			}
			
			GameManager.GetInstance().SaveGameData();
			InAppPurchase.GetInstance().inAppStatus = InAppPurchase.InAppStatus.SUCCESS;
			GameManager.GetInstance().ShowPopup("PURCHASE SUCCESS ",true,false,"OK","Popup_back","OK","Popup_ok");
		}
		
	}
	
	//For Editor Debugging
	public void ResetInstance()
	{
		// Running on quit clears the static, so a new session's Awake keeps its own instance.
		fbLogin = null;
	}	
	
	public static void DebugWeb(string message)
	{
		// Sends the message to the page's Debug function.
		Application.ExternalCall("Debug", message);
	}
	void OnApplicationQuit()
	{
		ResetInstance();
	}
}

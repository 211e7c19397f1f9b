/*
 * Shows a friends or a global leaderboard as rows made from a prefab under a scrolling container,
 * plus a separate player row with the player's own name, score and rank. Update reads the shared
 * static GameManager.clickedButton string to close the screen or switch tabs, and clears it so
 * each click acts once. Every load stops running coroutines, destroys old rows and resets the
 * scroll before fetching. The global tab makes two independent web requests, one for the player's
 * rank and one for the list. The friends tab waits for WebLogin.fbLogin.FetchLeaderboard to leave
 * its response in the static publicData. Each row then starts its own picture download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Leaderboard : MonoBehaviour 
{
	/// <summary>
	/// Parent of every row; its local y is the scroll offset, set back to 0 on each load, and rows
	/// sit 1.2 units apart below it.
	/// </summary>
	public Transform tr_leaderboardContainer;
	
	/// <summary>
	/// The player's own row, found as the sibling "PlayerEntry" in Start, so this object's parent
	/// must have that child.
	/// </summary>
	private Transform tr_playerEntry;
	private GameObject go_leaderboardEntry;
	/// <summary>
	/// Only the row most recently made; each loop reuses it within one pass.
	/// </summary>
	private GameObject go_lbEntryInstance;
	
	public Renderer re_button_Friends;
	public Renderer re_button_Global;
	public Texture2D tex_FriendsSecondary;
	public Texture2D tex_GlobalSecondary;
	
	/// <summary>
	/// 0 is friends and 1 is global; SwitchTab compares against it to skip re-texturing the
	/// buttons.
	/// </summary>
	private int selectedTab;
	
	/// <summary>
	/// Holds every row made, so EmptyLeaderBoard can destroy them all in one place.
	/// </summary>
	private List<GameObject> leaderboardEntries = new List<GameObject>();
	
	/// <summary>
	/// Friend leaderboard response is read from here; it is cleared after each load.
	/// </summary>
	public static string publicData = string.Empty;
	
	private void Start()
	{
		go_leaderboardEntry = Resources.Load("Prefabs/UI/LeaderBoardEntry") as GameObject;
		
		tr_playerEntry = transform.parent.FindChild("PlayerEntry");
	}
	
	private void OnEnable()
	{
		// The tab buttons show their original (friends) textures again on enable, so the friends tab
		// is the selected one.
		selectedTab = 0;
		
		// An empty fbID means no login id is known, so the popup is shown and nothing is loaded.
		if(PlayerManager.GetInstance().fbID != string.Empty)
		{
			LoadLeaderboard(false);
		}
		else
		{
			ShowPopup();
		}
	}
	
	private void Update()
	{
		// While a popup is up, clicks are left in clickedButton for the popup's handler instead of
		// being consumed here.
		if(GameManager.GetInstance().IsPopupShown())
		{
			return;
		}
		
		if(GameManager.clickedButton == "CloseLeaderboard")
		{
			GameManager.clickedButton = string.Empty;
			
			if(AdManger.GetInstance() != null)
			{
				AdManger.GetInstance().ShowInterstitialAds();
			}
			
			GameManager.GetInstance().SetGameState(GameManager.GameState.MAIN_MENU);
		}
		else if(GameManager.clickedButton == "LB_Tab_Friends")
		{
			GameManager.clickedButton = string.Empty;
			// SwitchTab only changes textures; the load below runs again even when the same tab is
			// clicked twice.
			SwitchTab(0);
			LoadLeaderboard(false);
		}
		else if(GameManager.clickedButton == "LB_Tab_Global")
		{
			GameManager.clickedButton = string.Empty;
			SwitchTab(1);
			LoadLeaderboard(true);
		}
	}
	
	private void GetPlayerData()
	{
		StartCoroutine(GetPlayerScore());
	}
	
	/// <summary>
	/// Asks for the player's rank by fbID and fills only the player row. When the request fails,
	/// nothing changes.
	/// </summary>
	IEnumerator GetPlayerScore()
	{
		WWW playerRequest = new WWW("http://scores.example/CommonBoard/playerRank.php?gmid=sholay" +
										"&fbid=" + PlayerManager.GetInstance().fbID
										+ "&format=2");
		yield return playerRequest;
		
		if(playerRequest.error == null)
		{
			Debug.Log("Data retrieved :\n" + playerRequest.text);
		
			JSONObject scoreObject = new JSONObject(playerRequest.text);
			JSONObject playerRank = scoreObject.GetField("rankData");
			
			// Only the first word of the name is shown, capped at 8 characters: "Christopher Lee"
			// gives "Christop".
			string[] fName = PlayerManager.GetInstance().fbName.Split(' ');
			
			Debug.Log("Name : " + PlayerManager.GetInstance().fbName);
			
			TextMesh textComponent = tr_playerEntry.transform.FindChild("TextPlayerName").GetComponent<TextMesh>();
			if(fName[0].Length > 8)
			{
				textComponent.text = fName[0].Substring(0,8);
			}
			else
			{
				textComponent.text = fName[0];
			}
			
			// A STATUS containing "ERROR" leaves the old score and rank text in place, but the
			// name and picture are still set.
			if(!playerRank.GetField("STATUS").str.Contains("ERROR"))
			{
				textComponent = tr_playerEntry.transform.FindChild("TextPlayerScore").GetComponent<TextMesh>();
				textComponent.text = playerRank.GetField("SCORE").str;
				
				textComponent = tr_playerEntry.transform.FindChild("TextPlayerRank").GetComponent<TextMesh>();
				textComponent.text = playerRank.GetField("RANK").str;
			}
			
			StartCoroutine(GetPlayerImage(PlayerManager.GetInstance().fbID, tr_playerEntry.transform.FindChild("ImagePlayer").renderer));
		}
	}
	
	private void ShowPopup()
	{
		GameManager.GetInstance().ShowPopup("Login to show leaderboard", true, true,
															"OK", "LoginFailOK", "OK", "Popup_ok");
	}
	
	public void LoadLeaderboard(bool isGlobal = true)
	{
		// Clearing first keeps rows from a previous tab or load from stacking under the new ones;
		// its requests still under way are dropped with them.
		StopAllCoroutines();
		EmptyLeaderBoard();
		// Each load starts the list at the top.
		tr_leaderboardContainer.localPosition = new Vector3(tr_leaderboardContainer.localPosition.x, 0, tr_leaderboardContainer.localPosition.z);
	
		if(isGlobal)
		{
			// The player row and the list load at the same time, each in its own coroutine, and
			// neither waits for the other.
			GetPlayerData();
			StartCoroutine(GetGlobalLeaderboard());
		}
		else
		{
			// The friends tab checks the login object's loggedIn flag, not the fbID that OnEnable
			// checks.
			if(WebLogin.fbLogin.loggedIn)
			{
				StartCoroutine(LoadFriendLeaderboard());
			}
			else
			{
				GameManager.GetInstance().ShowPopup("Login to view\nFriend leaderboard", true, true,
															"OK", "LoginFailOK", "OK", "Popup_ok");
			}
		}
	}
	
	// Fills the rows once the fetch has left its response in publicData.
	IEnumerator LoadFriendLeaderboard()
	{
		// Waiting on the nested coroutine makes sure publicData is read only after the fetch has
		// finished.
		yield return StartCoroutine(WebLogin.fbLogin.FetchLeaderboard());
		
		if(publicData != string.Empty)
		{
			PopulateFriendLeaderboard(publicData);
		}
		
		// Cleared even when it was empty, so the next friends load cannot reuse this response.
		publicData = string.Empty;
	}
	
	/// <summary>
	/// Fills rows from the "data" array of user.id, user.name and a numeric score. The rank shown
	/// is list position plus one, so the response order decides it. The row whose id equals fbID is
	/// copied into the player row.
	/// </summary>
	private void PopulateFriendLeaderboard(string responseData)
	{
		EmptyLeaderBoard();
	
		Debug.Log("Leaderboard Data : " + responseData);
		JSONObject jsonObj = new JSONObject(responseData);
		List<JSONObject> playerList = jsonObj.GetField("data").list;
		
		// Four rows or fewer fit without scrolling.
		if(playerList.Count <= 4)
		{
			GetComponent<ScrollableList>().canScroll = false;
		}
		else
		{
			GetComponent<ScrollableList>().canScroll = true;
		}
		
		// The scroll limit is the offset of the last row: 10 rows give 9 × 1.2 = 10.8.
		GetComponent<ScrollableList>().scrollEndPos = (playerList.Count - 1) * 1.2f;
		
		int count = 0;
		foreach(JSONObject entry in playerList)
		{
			go_lbEntryInstance = Instantiate(go_leaderboardEntry, tr_leaderboardContainer.position, Quaternion.identity) as GameObject;
			go_lbEntryInstance.transform.parent = tr_leaderboardContainer;
			// Row n sits at y = -1.2n, so row 0 is at 0 and row 3 is at -3.6.
			go_lbEntryInstance.transform.localPosition = new Vector3(0, count * -1.2f, 0.0f);
			
			leaderboardEntries.Add(go_lbEntryInstance);
			
			// An empty id starts no picture request, and that row keeps the prefab's image.
			string userInfo = entry.GetField("user").GetField("id").str;
			if(userInfo != string.Empty)
			{
				StartCoroutine(GetPlayerImage(userInfo, go_lbEntryInstance.transform.FindChild("ImagePlayer").renderer));
			}
			
			string[] fname = entry.GetField("user").GetField("name").str.Split(' ');
			TextMesh textComponent = go_lbEntryInstance.transform.FindChild("TextPlayerName").GetComponent<TextMesh>();
			if(fname[0].Length > 8)
			{
				textComponent.text = fname[0].Substring(0,8); // first part of First Name
			}
			else
			{
				textComponent.text = fname[0]; // first part of First Name
			}
			
			textComponent = go_lbEntryInstance.transform.FindChild("TextPlayerScore").GetComponent<TextMesh>();
			textComponent.text = entry.GetField("score").n.ToString();
			
			textComponent = go_lbEntryInstance.transform.FindChild("TextPlayerRank").GetComponent<TextMesh>();
			textComponent.text = (count + 1).ToString();
			
			if(userInfo == PlayerManager.GetInstance().fbID)
			{				
				textComponent = tr_playerEntry.transform.FindChild("TextPlayerName").GetComponent<TextMesh>();
				if(fname[0].Length > 8)
				{
					textComponent.text = fname[0].Substring(0,8); // first part of First Name
				}
				else
				{
					textComponent.text = fname[0]; // first part of First Name
				}
				
				textComponent = tr_playerEntry.transform.FindChild("TextPlayerScore").GetComponent<TextMesh>();
				textComponent.text = entry.GetField("score").n.ToString();
								
				textComponent = tr_playerEntry.transform.FindChild("TextPlayerRank").GetComponent<TextMesh>();
				textComponent.text = (count + 1).ToString();
			}
			
			count++;
		}
	}
	
	/// <summary>
	/// Fills rows from the "leaderboard" array. Here the rank comes from the server's "rank" field
	/// rather than from list order. Names are shown whole, not cut to 8 characters. Success is
	/// judged by a non-empty body rather than by the error field.
	/// </summary>
	IEnumerator GetGlobalLeaderboard()
	{
		WWW lbRequest = new WWW("http://scores.example/CommonBoard/leaderboard.php?gmid=sholay");
		yield return lbRequest;
		
		if(lbRequest.size > 0)
		{
			Debug.Log("Data retrieved :\n" + lbRequest.text);
		
			JSONObject lbObject = new JSONObject(lbRequest.text);
			JSONObject leaderboard = lbObject.GetField("leaderboard");
			
			if(leaderboard.list.Count <= 4)
			{
				GetComponent<ScrollableList>().canScroll = false;
			}
			else
			{
				GetComponent<ScrollableList>().canScroll = true;
			}
			
			GetComponent<ScrollableList>().scrollEndPos = (leaderboard.list.Count - 1) * 1.2f;
			
			int count = 0;
			foreach(JSONObject lbEntry in leaderboard.list)
			{
				Debug.Log(	"Entry - Name : " + lbEntry.GetField("fname") +
							" | Score : " + lbEntry.GetField("score") +
							" | Rank : " + lbEntry.GetField("rank"));
				
				go_lbEntryInstance = (GameObject)Instantiate(go_leaderboardEntry, tr_leaderboardContainer.position, Quaternion.identity);
				go_lbEntryInstance.transform.parent = tr_leaderboardContainer;
				go_lbEntryInstance.transform.localPosition = new Vector3(0, count * -1.2f, 0.0f);
				
				leaderboardEntries.Add(go_lbEntryInstance);
				
				string fbid = lbEntry.GetField("fbid").str;
				if(fbid != string.Empty)
				{
					StartCoroutine(GetPlayerImage(fbid, go_lbEntryInstance.transform.FindChild("ImagePlayer").renderer));
				}
				
				TextMesh textComponent =  go_lbEntryInstance.transform.FindChild("TextPlayerName").GetComponent<TextMesh>();
				textComponent.text = lbEntry.GetField("fname").str;
				
				textComponent =  go_lbEntryInstance.transform.FindChild("TextPlayerScore").GetComponent<TextMesh>();
				
				// An entry without a score shows "0" with "-" as its rank.
				if(lbEntry.GetField("score") != null)
				{
					textComponent.text = lbEntry.GetField("score").n.ToString();
					
					textComponent =  go_lbEntryInstance.transform.FindChild("TextPlayerRank").GetComponent<TextMesh>();
					textComponent.text = lbEntry.GetField("rank").n.ToString();
				}
				else
				{
					textComponent.text = "0";
					
					textComponent =  go_lbEntryInstance.transform.FindChild("TextPlayerRank").GetComponent<TextMesh>();
					textComponent.text = "-";
				}
				
				count++;
			}
		}
	}
	
	/// <summary>
	/// Downloads the profile picture for the id and puts it on the renderer's material. On error,
	/// the renderer keeps its current texture.
	/// </summary>
	IEnumerator GetPlayerImage(string fbid, Renderer targetRenderer)
	{
		WWW imgReq = new WWW("http://graph.facebook.com/" + fbid + "/picture/");
		
		yield return imgReq;
		
		if(imgReq.error == null)
		{
			Texture2D lb_Picture = imgReq.texture;
			
			targetRenderer.material.mainTexture = lb_Picture;
		}
	}
	
	private void SwitchTab(int tabIndex)
	{
		// Repeated clicks on the active tab leave the textures alone.
		if(tabIndex == selectedTab)
		{
			return;
		}
		
		selectedTab = tabIndex;
		
		if(tabIndex == 0)
		{
			// Tab 0 restores both buttons' original textures; tab 1 swaps both to their secondary
			// ones.
			// Clearing first lets LoadOriginalTexture's null check restore over the direct swap.
			re_button_Friends.material.mainTexture = null;
			re_button_Friends.GetComponent<TextureComponent3D>().LoadOriginalTexture();
			re_button_Global.material.mainTexture = null;
			re_button_Global.GetComponent<TextureComponent3D>().LoadOriginalTexture();
		}
		else if(tabIndex == 1)
		{
			re_button_Friends.material.mainTexture = tex_FriendsSecondary;
			re_button_Global.material.mainTexture = tex_GlobalSecondary;
		}
	}
	
	private void OnDisable()
	{
		EmptyLeaderBoard();
	}
	
	/// <summary>
	/// Destroy takes effect later in the frame, but the list is cleared at once, so rows added
	/// afterwards are never caught by this pass.
	/// </summary>
	private void EmptyLeaderBoard()
	{
		foreach(GameObject go in leaderboardEntries)
		{
			Destroy(go);
		}
		
		leaderboardEntries.Clear();
	}
}

/*
 * Keeps one instance across scene loads. The first instance creates a random session key on start,
 * and any later copy destroys itself. Coroutines send the ad-removal purchase flag to the server
 * as a JSON query value and read it back, removing ads when the stored flag is 1.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This class handles data sync between server and local device
/// </summary>

public class DataSync : MonoBehaviour {

	public static DataSync Instance;
	
	// Use this for initialization
	void Start () 
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(this.gameObject);
			GenerateSessionKey();
		}

		else
		{
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// Four random bytes become an int formatted as 10 hex digits, so 255 gives 00000000ff.
	/// </summary>
	public static string sessionKey = string.Empty;

	void GenerateSessionKey()
	{
		byte[] keyBytes = new byte[4];
		new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(keyBytes);
		sessionKey = System.BitConverter.ToInt32(keyBytes, 0).ToString("x10");
		Debug.Log("Session Key generated");
	}

	void StartPinging()
	{
	}

	void PingServer()
	{
	}

	void OnGUI()
	{
	}

	public void SaveGameData()
	{
		StartCoroutine("SaveDataToServer");
	}

	IEnumerator SaveDataToServer()
	{
		JSONObject sendObject = new JSONObject(JSONObject.Type.OBJECT);

		// Stored as 1 when ads were removed by purchase and 0 while they are still shown.
		sendObject.AddField("adRemovePurchased", AdManger.isAdsEnabled ? 0 : 1);
		
		WWW storeData = new WWW("http://game-server.example/CommonBoard/prefManager.php?gamestr=sholay" + "&fbid=" + PlayerManager.GetInstance().fbID + "&action=update&value=" + sendObject.print(false));

		// The coroutine waits here until the request finishes, and only then logs the reply.
		yield return storeData;
		
		Debug.Log("Save reply : " + storeData.text);
	}

	public void ReadDataFromServer()
	{
		StartCoroutine("GetServerData");
	}

	IEnumerator GetServerData()
	{
		WWW serverData = new WWW("http://game-server.example/CommonBoard/user_fbid_str_value.php?gamestr=sholay&fbids=" + PlayerManager.GetInstance().fbID);
		yield return serverData;
		
		if(serverData.text != null)
		{
			// The score entry is reached through the first item of the userscore list.
			JSONObject serverJSON = new JSONObject(serverData.text);
			
			Debug.Log("Game Data : " + serverJSON.print(false));
			
			JSONObject userScore = serverJSON.GetField("userscore");
			
			// A reply without the user's scores (a new user or an error page) has no data to read.
			JSONObject gameData = userScore != null && userScore.list.Count > 0 ? userScore.list[0].GetField("score") : null;


			if (gameData != null)
			{
				Debug.Log("Game Data : " + userScore.print(false));
				Debug.Log("Game Data : " + gameData.print(false));
				// What SaveDataToServer stores: 1 once the ads were bought away.
				JSONObject adRemovePurchased = gameData.GetField("adRemovePurchased");
				if (adRemovePurchased != null && adRemovePurchased.n == 1)
				{
					AdManger.GetInstance().RemoveADS();
				}
			}
		}
	}
}

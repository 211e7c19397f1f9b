namespace FacebookUtils
{
	public class FacebookUtils
	{
	}

	/// <summary>
	/// Both prefixes end in a slash, so request paths are appended to them directly.
	/// </summary>
	public class FacebookConstants{
		
		//MARK: All constants used in a central file.
		
		//graphURLPrefix to get data from facebook.
		//Provide access_token while making request to get user specific data.
		public const string graphURLPrefix = "https://graph.facebook.com/";
		
		//Server URL.
		//Make request after getting access_token for specific game/user.

		public const string serverURLPrefix = "http://game-server.example/CommonBoard/";
		
		//Game icon for feed.
		public const string gameIconURL = "http://game-server.example/sholay/linkImage.png";
	}
}

/*
 * Holds Facebook-related records built from delimiter-separated strings: friends as "id~name",
 * player game data as three "key~value" pairs joined by '$', and gift requests as four '~' fields.
 * The constructors split and index without checks, so malformed input throws.
 */
using UnityEngine;

namespace FacebookUtils
{
	public class FacebookFriend
	{
		public string fbid;
		public string fbName;

		public FacebookFriend(string id, string name)
		{
			fbid = id;
			fbName = name;
		}

		//Format : id~name
		public FacebookFriend(string idNameString)
		{
			// A name containing '~' keeps only the part before it, and input without '~' throws.
			string[] _parts = idNameString.Split('~');
			fbid 	= _parts[0];
			fbName 	= _parts[1];
		}
	}

	public class UserData
	{
		public string 	fName;
		public int 		score;
		public int 		coins;
		public int 		level;
		public Texture 	picture;

		//Format : key~score$key~coins$key~level
		public UserData(string Gamedata)
		{
			string[] _fields = Gamedata.Split('$');

			// Keys are never checked, so fields must arrive in score, coins, level order.
			// int.Parse throws on non-numeric values, and fName and picture are not set here.
			string[] _pair = _fields[0].Split('~');
			score = int.Parse(_pair[1]);

			_pair = _fields[1].Split('~');
			coins = int.Parse(_pair[1]);

			_pair = _fields[2].Split('~');
			level = int.Parse(_pair[1]);
		}
	}

	public class GiftRequest
	{
		public string 	id;
		public GiftType giftType;
		public string 	senderID;
		public string 	senderName;

		//Format : requestId~giftType~senderId~senderFullName
		public GiftRequest(string requestString)
		{
			string[] _parts = requestString.Split('~');
			id 			= _parts[0];
			// The number is cast to GiftType without a range check.
			giftType 	= (GiftType)int.Parse(_parts[1]);
			senderID 	= _parts[2];

			//Only the first name is kept
			string[] _nameParts = _parts[3].Split(' ');
			senderName 	= _nameParts[0];
		}
	}
}

using UnityEngine;

namespace Utils
{
	/// <summary>
	/// Saved player data over PlayerPrefs, under the keys in PlayerVariable. An unset int reads 0 and
	/// an unset string reads empty.
	/// </summary>
	public class PlayerPrefManager
	{
		public static int GetInt(string key)
		{
			return PlayerPrefs.GetInt(key, 0);
		}

		public static void SetInt(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static string GetString(string key)
		{
			return PlayerPrefs.GetString(key, string.Empty);
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(key, value);
		}
	}
}
